/*
 * Keeps a string as a plain copy plus an array of characters XOR-masked with a random per-instance
 * mask, and exposes Java-style string operations on it. Set draws the mask, stores both forms and
 * caches a hash. Get unmasks into a reused buffer and builds a new string; if it differs from the
 * plain copy, Get increments the base-class counter hacking_ and adopts the unmasked text. Every
 * transforming method goes through Get and returns a new SecureString with its own mask, leaving
 * the original unchanged.
 */
using System;
using System.Text;
using SystemString = System.String;
using bririlin.unity.util;
using java.io;
using java.lang;
using java.util;

/// <summary>
/// 不正操作から値の転記ができる文字列クラスです.<br>
/// Char[]が0~65535 / 改造可能です。
/// </summary>
namespace bririlin.unity.util {

public class SecureString : SecureNumber {
	// データ
	private string original_;
	private char[] value_;
	// 変換後
	private char[] buffer_;
	// ハッシュコードをキャッシュしておく
	private int hashCode_;

	// コンストラクタで処理する.
	public SecureString()
		: base() {
		Set(string.Empty);
	}

	public SecureString(SystemString value)
		: base() {
		Set(value);
	}

	public SecureString(char[] value)
		: base() {
		Set(new string(value));
	}

	public SecureString(char[] value, int offset, int count) {
		Set(new string(value, offset, count));
	}

	public SecureString(byte[] bytes, int offset, int count, string enc) {
		Set(JString.New(bytes, offset, count, enc));
	}

	public SecureString(byte[] bytes, string enc) {
		Set(JString.New(bytes, enc));
	}

	public SecureString(byte[] bytes, int offset, int count) {
		Set(JString.New(bytes, offset, count));
	}

	public SecureString(byte[] bytes) {
		Set(JString.New(bytes));
	}
	
	public SecureString(StringBuilder buffer) {
		Set(buffer.ToString());
	}
	
	public SecureString(SecureString src) {
		Set(src.Get());
	}
	
	public char this[int index] {
		get { return CharAt(index); }
	}
	
	internal SecureString Set(SystemString value) {
		// まだ作成していなかったら作成する.
		if(random_ == null) {
			random_ = new java.util.JRandom();
		}
		// ビットマスク作成
		bitmask_ = 2 | 32 | random_.NextInt();

		original_ = value;
		// A null value is not accepted; ValueOf(string) and the implicit conversion return null
		// for null before reaching Set.
		value_ = original_.ToCharArray();
		
		// Masking in place works because Generate reads each character before writing the same
		// index.
		Generate(value_, value_);
		
		// 独自ハッシュコードを値の設定時に一回だけ作ることにした
		hashCode_ = 0;
		for (int i = 0; i < value_.Length; i++) {
			// value_ is already masked, so Generate unmasks each character again and the hash is
			// the XOR of the plain characters. "AB" gives 0x41 ^ 0x42 = 0x03, the same as "BA",
			// and the result does not depend on the mask.
			hashCode_ ^= Generate(value_[i]);
		}
		
		return this;
	}
	
	internal SecureString Set(SecureString value) {
		Set(value.Get());
		return this;
	}

	/// <summary>
	/// 値を返します。
	/// </summary>
	public string Get() {
		if(buffer_ == null || buffer_.Length != value_.Length) {
			buffer_ = new char[value_.Length];
		}
		Generate(value_, buffer_);
		var result = new SystemString(buffer_);
		// The check only runs here; CharAt, the indexer, GetChars and Length read value_ directly
		// and never touch hacking_.
		if (!result.Equals(original_)) {
			hacking_++;
			original_ = result;
		}
		
		return result;
	}
	
	private void Generate(char[] from, char[] to) {
		for(int i = 0; i < from.Length; i++) {
			to[i] = Generate(from[i]);
		}
	}
	
	private char Generate(char value) {
		// Equal to value XOR bitmask_ cut to 16 bits, so masking and unmasking are the same
		// operation.
		return (char)(~(value | ~bitmask_) | (value & ~bitmask_));
	}
	
	public override SystemString ToString() {
		return Get();
	}
	
	/// <summary>
	/// Slots start as empty strings, never null.
	/// </summary>
	public static SecureString[] Array(int n) {
		SecureString[] ary = new SecureString[n];
		for(int i = 0; i < ary.Length; i++) {
			ary[i] = new SecureString();
		}
		return ary;
	}
	
	public static SecureString[][] Array(int n1, int n2) {
		SecureString[][] ary = JTool.MakeArray<SecureString[][]>(n1, n2);
		for(int j = 0; j < ary.Length; j++) {
			for(int i = 0; i < ary[j].Length; i++) {
				ary[j][i] = new SecureString();
			}
		}
		return ary;
	}
	
	public static void Arraycopy(SecureString[] srcArray, int srcIndex, SecureString[] dstArray, int dstIndex, int length) {
		// Unlike the numeric Arraycopy helpers, the destination is not prefilled; each non-null
		// source gets a new copy, while null sources become null.
		for(int i = 0; i < length; i++) {
			if (srcArray[srcIndex + i] == null) dstArray[dstIndex + i] = null;
			else dstArray[dstIndex + i] = new SecureString(srcArray[srcIndex + i]);
		}
	}
	
	/// <summary>
	/// Returns the length of this SecureString.<br>
	/// このSecureStringの長さを返します。
	/// </summary>
	/// <returns></returns>
	public int Length() {
		return value_.Length;
	}

	public char CharAt(int index) {
		return Generate(value_[index]);
	}

	public void GetChars(int srcBegin, int srcEnd, char[] dst, int dstBegin) {
		// srcEnd is exclusive: begin 1 and end 4 copy three characters into dst starting at
		// dstBegin.
		int count = srcEnd - srcBegin;
		for(int i = 0; i < count; i++) {
			dst[dstBegin + i] = Generate(value_[srcBegin + i]);
		}
	}
	
	public byte[] GetBytes(string enc) {
		return StringEx.GetBytes(Get(), enc);
	}

	public byte[] GetBytes() {
		return StringEx.GetBytes(Get());
	}

	public bool Equals(SystemString anObject) {
		// Overload resolution picks this when the argument's static type is string, so content is
		// compared; through Equals(object) a plain string is compared by reference instead.
		return Get().Equals(anObject);
	}

	public bool Equals(SecureString anObject) {
		return Get().Equals(anObject.Get());
	}

	public int CompareTo(SystemString anotherString) {
		return Get().CompareTo(anotherString);
	}

	public bool RegionMatches(bool ignoreCase, int toffset, SystemString other, int ooffset, int len) {
		// Comparison uses the current culture, with or without case, on len characters taken from
		// each side.
		var v1 = Substring(toffset, len).ToString();
		var v2 = other.Substring(ooffset, len);
		return v1.Equals(v2, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
	}

	public bool StartsWith(SystemString prefix, int toffset) {
		return StringEx.StartsWith(Get(), prefix, toffset);
	}

	public bool StartsWith(SystemString prefix) {
		return Get().StartsWith(prefix);
	}

	public bool EndsWith(SystemString suffix) {
		return Get().EndsWith(suffix);
	}

	public int IndexOf(int ch) {
		return StringEx.IndexOf(Get(), ch);
	}

	public int IndexOf(int ch, int fromIndex) {
		return StringEx.IndexOf(Get(), ch, fromIndex);
	}

	public int LastIndexOf(int ch) {
		return StringEx.LastIndexOf(Get(), ch);
	}

	public int LastIndexOf(int ch, int fromIndex) {
		return StringEx.LastIndexOf(Get(), ch, fromIndex);
	}

	public int IndexOf(SystemString str) {
		return Get().IndexOf(str);
	}

	public int IndexOf(SystemString str, int fromIndex) {
		return Get().IndexOf(str, fromIndex);
	}

	public SecureString Substring(int beginIndex) {
		// Uses .NET Substring semantics, so an index past the length throws
		// ArgumentOutOfRangeException.
		return new SecureString(Get().Substring(beginIndex));
	}

	public SecureString Substring(int beginIndex, int length) {
		return new SecureString(Get().Substring(beginIndex, length));
	}

	public SecureString SubstringJ(int beginIndex) {
		return Substring(beginIndex);
	}

	public SecureString SubstringJ(int beginIndex, int endIndex) {
		// Takes an end index instead of a length and delegates to StringEx.SubstringJ, unlike
		// Substring above.
		return	new SecureString(StringEx.SubstringJ(Get(), beginIndex, endIndex));
	}

	public SecureString Concat(SystemString str) {
		return new SecureString(Get() + str);
	}

	public SecureString Replace(char oldChar, char newChar) {
		return new SecureString(Get().Replace(oldChar, newChar));
	}

	public SecureString ToLowerCase() {
		return new SecureString(StringEx.ToLowerCase(Get()));
	}

	public SecureString ToUpperCase() {
		return new SecureString(StringEx.ToUpperCase(Get()));
	}

	public SecureString Trim() {
		return new SecureString(Get().Trim());
	}

	public char[] ToCharArray() {
		return Get().ToCharArray();
	}

	/// <summary>
	/// すべてのオブジェクトを文字列に変換
	/// </summary>
	public static SecureString ValueOf(System.Object obj) {
		return new SecureString(JString.ValueOf(obj));
	}

	public static SecureString ValueOf(char[] data) {
		return new SecureString(JString.ValueOf(data));
	}

	public static SecureString ValueOf(char[] data, int offset, int count) {
		return new SecureString(JString.ValueOf(data, offset, count));
	}

	public static SecureString ValueOf(bool b) {
		return new SecureString(JString.ValueOf(b));
	}

	public static SecureString ValueOf(char c) {
		return new SecureString(JString.ValueOf(c));
	}

	public static SecureString ValueOf(int i) {
		return new SecureString(JString.ValueOf(i));
	}

	public static SecureString ValueOf(long l) {
		return new SecureString(JString.ValueOf(l));
	}

	public static SecureString ValueOf(SystemString str) {
		if (str == null) return null;
		return new SecureString(str);
	}

	public static SecureString ValueOf(byte[] bytes) {
		if(bytes == null) return null;
		return new SecureString(bytes);
	}
	
	public static SystemString ToString(SecureString str) {
		if (str == null) return null;
		return str.ToString();
	}
	
	public override bool Equals(System.Object obj) {
		if(obj != null && obj is SecureString) {
			return Get().Equals(((SecureString)obj).Get());
		}
		return System.Object.ReferenceEquals(this, obj);
	}
	
	public override int GetHashCode() {
		// The hash was fixed in Set, so it stays consistent with the value-based Equals without
		// unmasking.
		return hashCode_;
	}

	public static implicit operator SystemString(SecureString s) {
		if(System.Object.ReferenceEquals(s, null)) {
			return null;
		}
		return s.ToString();
	}
	
	public static implicit operator SecureString(SystemString s) {
		if(System.Object.ReferenceEquals(s, null)) {
			return null;
		}
		return new SecureString(s);
	}
	
	public static SecureString operator +(SecureString z, SystemString w) {
		// A null z converts to a null string, and C# concatenation treats null as empty, so null +
		// "x" yields a SecureString holding "x".
		return new SecureString((SystemString)z + w);
	}
	
	public static SecureString operator +(SystemString z, SecureString w) {
		return new SecureString(z + (SystemString)w);
	}
	
	public static SecureString operator +(SecureString z, SecureString w) {
		return new SecureString((SystemString)z + (SystemString)w);
	}
}

}
