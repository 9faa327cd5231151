/*
 * Wraps one short in the SecureNumber base through SetLong and GetLong. It adds array helpers,
 * value equality, implicit conversions from sbyte and SecureByte, and increment and decrement
 * operators.
 */
using System;
using bririlin.unity.util;
using java.lang;
using java.util;

/// <summary>
/// 不正操作から値の転記ができる整数クラスです.<br>
/// short型が0~32767 / -32768~-1 が使用できます。
/// </summary>
namespace bririlin.unity.util {
public class SecureShort : SecureNumber {

	// コンストラクタで処理する.
	public SecureShort()
		: base() {
	}

	public SecureShort(short value)
		: base(value) {
	}
	
	public SecureShort(SecureShort src) {
		this.SetLong(src.GetLong());
	}

	internal SecureShort Set(short value) {
		this.SetLong(value);
		return this;
	}

	internal SecureShort Set(SecureShort value) {
		this.SetLong(value.GetLong());
		return this;
	}

	public short Get() {
		// GetLong is narrowed to short, so only the low 16 bits of the stored value survive.
		return (short)GetLong();
	}
	
	
	public static SecureShort[] Array(int n) {
		SecureShort[] ary = new SecureShort[n];
		for(int i = 0; i < ary.Length; i++) {
			ary[i] = new SecureShort();
		}
		return ary;
	}
	
	public static SecureShort[][] Array(int n1, int n2) {
		SecureShort[][] ary = JTool.MakeArray<SecureShort[][]>(n1, n2);
		for(int j = 0; j < ary.Length; j++) {
			for(int i = 0; i < ary[j].Length; i++) {
				ary[j][i] = new SecureShort();
			}
		}
		return ary;
	}
	
	public static void Arraycopy(SecureShort[] srcArray, int srcIndex, SecureShort[] dstArray, int dstIndex, int length) {
		for(int i = 0; i < dstArray.Length; i++) {
			if(dstArray[i] == null) dstArray[i] = new SecureShort();
		}
		for(int i = 0; i < length; i++) {
			dstArray[dstIndex + i].Set(srcArray[srcIndex + i]);
		}
	}
	
	public override bool Equals(System.Object obj) {
		// Value equality holds only against another SecureShort; any other object, even a
		// SecureInt with the same number, is compared by reference.
		if(obj is SecureShort) {
			return Get() == ((SecureShort)obj).Get();
		}
		return System.Object.ReferenceEquals(this, obj);
	}
	
	public override int GetHashCode() {
		return Get().GetHashCode();
	}
	
	public static implicit operator short(SecureShort s) {
		return s.Get();
	}
	
	public static implicit operator SecureShort(short s) {
		return new SecureShort(s);
	}
	
	public static implicit operator SecureShort(sbyte s) {
		// An sbyte always fits in a short, so the cast only widens.
		return new SecureShort((short)s);
	}
	
	public static implicit operator SecureShort(SecureByte s) {
		return new SecureShort((short)s.Get());
	}

	public static SecureShort operator ++(SecureShort z) {
		// The sum is computed as int and cast back, so 32767 incremented becomes -32768 in an
		// unchecked context; a new instance is returned and z itself is not modified.
		return new SecureShort((short)(z.Get() + 1));
	}
	
	public static SecureShort operator --(SecureShort z) {
		return new SecureShort((short)(z.Get() - 1));
	}
}

}
