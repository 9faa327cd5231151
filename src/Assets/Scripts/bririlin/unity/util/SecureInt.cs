/*
 * Wraps one int in the SecureNumber base via SetLong and GetLong. It adds array helpers, value
 * equality, and implicit widening conversions from smaller primitive and Secure types. It also
 * defines increment and decrement operators.
 */
using System;
using bririlin.unity.util;
using java.lang;
using java.util;

/// <summary>
/// 不正操作から値の転記ができる整数クラスです.<br>
/// Int型が0~Int.MAX_VALUE / -Int.MIN-VALUE~-1 が使用できます。
/// </summary>
namespace bririlin.unity.util {
public class SecureInt : SecureNumber {

	// コンストラクタで処理する.
	public SecureInt()
		: base() {
	}

	public SecureInt(int value)
		: base(value) {
	}
	
	public SecureInt(SecureInt src) {
		this.SetLong(src.GetLong());
	}

	/// <summary>
	/// Set is internal, so code outside the assembly changes a value by assigning a new instance
	/// through the implicit conversions below.
	/// </summary>
	internal SecureInt Set(int value) {
		this.SetLong(value);
		return this;
	}

	internal SecureInt Set(SecureInt value) {
		this.SetLong(value.GetLong());
		return this;
	}

	public int Get() {
		return (int)GetLong();
	}
	
	
	public static SecureInt[] Array(int n) {
		SecureInt[] ary = new SecureInt[n];
		for(int i = 0; i < ary.Length; i++) {
			ary[i] = new SecureInt();
		}
		return ary;
	}
	
	public static SecureInt[][] Array(int n1, int n2) {
		SecureInt[][] ary = JTool.MakeArray<SecureInt[][]>(n1, n2);
		for(int j = 0; j < ary.Length; j++) {
			for(int i = 0; i < ary[j].Length; i++) {
				ary[j][i] = new SecureInt();
			}
		}
		return ary;
	}
	
	public static void Arraycopy(SecureInt[] srcArray, int srcIndex, SecureInt[] dstArray, int dstIndex, int length) {
		for(int i = 0; i < dstArray.Length; i++) {
			if(dstArray[i] == null) dstArray[i] = new SecureInt();
		}
		for(int i = 0; i < length; i++) {
			dstArray[dstIndex + i].Set(srcArray[srcIndex + i]);
		}
	}
	
	public override bool Equals(object obj) {
		// Value equality applies only between two SecureInt objects; a SecureLong holding the same
		// number is compared by reference and is unequal.
		if(obj is SecureInt) {
			return Get() == ((SecureInt)obj).Get();
		}
		return System.Object.ReferenceEquals(this, obj);
	}
	
	public override int GetHashCode() {
		return Get().GetHashCode();
	}
	
	public static implicit operator int(SecureInt s) {
		return s.Get();
	}
	
	public static implicit operator SecureInt(int s) {
		return new SecureInt(s);
	}
	
	public static implicit operator SecureInt(short s) {
		return new SecureInt((int)s);
	}
	
	public static implicit operator SecureInt(sbyte s) {
		return new SecureInt((int)s);
	}
	
	public static implicit operator SecureInt(SecureShort s) {
		return new SecureInt((int)s.Get());
	}
	
	public static implicit operator SecureInt(SecureByte s) {
		return new SecureInt((int)s.Get());
	}
	
	public static SecureInt operator ++(SecureInt z) {
		// A new instance is returned and z is left unchanged, so other references to the old
		// object keep the old value; int.MaxValue plus 1 wraps to int.MinValue in an unchecked
		// context.
		return new SecureInt(z.Get() + 1);
	}
		
	public static SecureInt operator --(SecureInt z) {
		return new SecureInt(z.Get() - 1);
	}		
	
}

}
