/*
 * Wraps one long in the SecureNumber base, where GetLong already yields the full value without
 * narrowing. It offers array helpers, value equality and implicit widening from every smaller
 * primitive and Secure integer type.
 */
using System;
using bririlin.unity.util;
using java.lang;
using java.util;

/// <summary>
/// 不正操作から値の転記ができる整数クラスです.<br>
/// long型が0~Long.MAX_VALUE / -Long.MIN-VALUE~-1 が使用できます。
/// </summary>
namespace bririlin.unity.util {
public class SecureLong : SecureNumber {

	// コンストラクタで処理する.
	public SecureLong()
		: base() {
	}

	public SecureLong(long value)
		: base(value) {
	}
	
	public SecureLong(SecureLong src) {
		this.SetLong(src.GetLong());
	}

	internal SecureLong Set(long value) {
		this.SetLong(value);
		return this;
	}

	internal SecureLong Set(SecureLong value) {
		this.SetLong(value.GetLong());
		return this;
	}

	public long Get() {
		return GetLong();
	}
	
	
	public static SecureLong[] Array(int n) {
		SecureLong[] ary = new SecureLong[n];
		for(int i = 0; i < ary.Length; i++) {
			ary[i] = new SecureLong();
		}
		return ary;
	}
	
	public static SecureLong[][] Array(int n1, int n2) {
		SecureLong[][] ary = JTool.MakeArray<SecureLong[][]>(n1, n2);
		for(int j = 0; j < ary.Length; j++) {
			for(int i = 0; i < ary[j].Length; i++) {
				ary[j][i] = new SecureLong();
			}
		}
		return ary;
	}
	
	public static void Arraycopy(SecureLong[] srcArray, int srcIndex, SecureLong[] dstArray, int dstIndex, int length) {
		// Null destination slots across the entire array are replaced by zero-valued instances
		// before copying, and each copied slot keeps its own object while receiving the source
		// value.
		for(int i = 0; i < dstArray.Length; i++) {
			if(dstArray[i] == null) dstArray[i] = new SecureLong();
		}
		for(int i = 0; i < length; i++) {
			dstArray[dstIndex + i].Set(srcArray[srcIndex + i]);
		}
	}
	
	public override bool Equals(object obj) {
		if(obj is SecureLong) {
			return Get() == ((SecureLong)obj).Get();
		}
		return System.Object.ReferenceEquals(this, obj);
	}
	
	public override int GetHashCode() {
		return Get().GetHashCode();
	}
	
	public static implicit operator long(SecureLong s) {
		return s.Get();
	}
	
	public static implicit operator SecureLong(long s) {
		return new SecureLong(s);
	}
	
	/// <summary>
	/// Each widening conversion builds a fresh SecureLong from the smaller value, so 5 as an int or
	/// as a SecureInt both end up as a new instance holding 5L.
	/// </summary>
	public static implicit operator SecureLong(int s) {
		return new SecureLong((long)s);
	}
	
	public static implicit operator SecureLong(short s) {
		return new SecureLong((long)s);
	}
	
	public static implicit operator SecureLong(sbyte s) {
		return new SecureLong((long)s);
	}
	
	public static implicit operator SecureLong(SecureInt s) {
		return new SecureLong((long)s.Get());
	}
	
	public static implicit operator SecureLong(SecureShort s) {
		return new SecureLong((long)s.Get());
	}
	
	public static implicit operator SecureLong(SecureByte s) {
		return new SecureLong((long)s.Get());
	}

	public static SecureLong operator ++(SecureLong z) {
		// Returns a new object rather than changing z, so z++ rebinds the variable while any other
		// holder of the old instance still sees the earlier value.
		return new SecureLong(z.Get() + 1);
	}
		
	public static SecureLong operator --(SecureLong z) {
		return new SecureLong(z.Get() - 1);
	}

}

}
