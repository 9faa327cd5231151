/*
 * Wraps one char in the SecureNumber base, storing it through SetLong and reading it back through
 * GetLong, with array helpers, value equality and implicit conversions to and from char.
 */
using System;
using bririlin.unity.util;
using java.lang;
using java.util;

/// <summary>
/// 不正操作から値の転記ができる文字クラスです.<br>
/// char型が0~65535 が使用できます。
/// </summary>
namespace bririlin.unity.util {
public class SecureChar : SecureNumber {

	// コンストラクタで処理する.
	public SecureChar()
		: base() {
	}

	public SecureChar(char value)
		: base(value) {
	}
	
	public SecureChar(SecureChar src) {
		this.SetLong(src.GetLong());
	}

	internal SecureChar Set(char value) {
		this.SetLong((int)value);
		return this;
	}

	internal SecureChar Set(SecureChar value) {
		this.SetLong(value.GetLong());
		return this;
	}

	public char Get() {
		// The long from GetLong is narrowed to char, keeping only its low 16 bits.
		return (char)GetLong();
	}
	
	
	public static SecureChar[] Array(int n) {
		SecureChar[] ary = new SecureChar[n];
		for(int i = 0; i < ary.Length; i++) {
			ary[i] = new SecureChar();
		}
		return ary;
	}
	
	public static SecureChar[][] Array(int n1, int n2) {
		SecureChar[][] ary = JTool.MakeArray<SecureChar[][]>(n1, n2);
		for(int j = 0; j < ary.Length; j++) {
			for(int i = 0; i < ary[j].Length; i++) {
				ary[j][i] = new SecureChar();
			}
		}
		return ary;
	}
	
	public static void Arraycopy(SecureChar[] srcArray, int srcIndex, SecureChar[] dstArray, int dstIndex, int length) {
		// Every null slot in the whole destination array, not only the copied range, is filled
		// first so Set below has an instance to write into; values are copied, never references.
		for(int i = 0; i < dstArray.Length; i++) {
			if(dstArray[i] == null) dstArray[i] = new SecureChar();
		}
		for(int i = 0; i < length; i++) {
			dstArray[dstIndex + i].Set(srcArray[srcIndex + i]);
		}
	}
	
	public override bool Equals(object obj) {
		// Only another SecureChar compares by value; anything else, including a boxed char, falls
		// back to reference equality.
		if(obj is SecureChar) {
			return Get() == ((SecureChar)obj).Get();
		}
		return System.Object.ReferenceEquals(this, obj);
	}
	
	public override int GetHashCode() {
		return Get().GetHashCode();
	}
	
	public static implicit operator char(SecureChar s) {
		return s.Get();
	}
	
	public static implicit operator SecureChar(char s) {
		return new SecureChar(s);
	}
}

}
