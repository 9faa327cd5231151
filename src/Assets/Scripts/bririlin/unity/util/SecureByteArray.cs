/*
 * Keeps a byte array in memory as a plain copy and a copy XOR-masked with a random per-instance
 * mask, and counts any mismatch between the two when the value is read. Set draws the mask, clones
 * the input into original_ and writes the masked bytes to value_. Get unmasks into a reused buffer
 * and compares it with original_; on a difference it increments the base-class counter hacking_
 * and adopts the unmasked bytes.
 */
using bririlin.unity.util;
using java.lang;
using java.util;

/// <summary>
/// 不正操作から値の転記ができる数値クラスの基底クラスです.<br>
/// 各数値クラス型を利用します。
/// </summary>
namespace bririlin.unity.util {
public sealed class SecureByteArray : SecureNumber {
	private byte[] original_;
	private byte[] value_;
	private byte[] buffer_;
	
	public int length;

	public SecureByteArray() {
		Set(new byte[0]);
	}
	public SecureByteArray(byte[] ary) {
		Set(ary);
	}
	public SecureByteArray(SecureByteArray src) {
		Set(src.Get());
	}
	
	public byte this[int index] {
		get { return Generate(value_[index]); }
	}
	
	public SecureByteArray Set(byte[] ary) {
		// まだ作成していなかったら作成する.
		if(random_ == null) {
			random_ = new JRandom();
		}
		// ビットマスク作成
		bitmask_ = 2 | 32 | random_.NextInt();
		
		// A null array is not accepted here, while ValueOf returns null for null input before
		// reaching Set.
		this.original_ = (byte[])ary.Clone();
		this.value_ = new byte[ary.Length];
		
		Generate(original_, value_);
		length = value_.Length;
		
		return this;
	}
	
	public byte[] Get() {
		if(buffer_ == null || buffer_.Length != value_.Length) {
			buffer_ = new byte[value_.Length];
		}
		Generate(value_, buffer_);
		// 計算した結果と実際に保存したデータに差異があれば更新する
		for(int i = 0; i < buffer_.Length; i++) {
			if(buffer_[i] != original_[i]) {
				hacking_++;
				JSystem.Arraycopy(buffer_, 0, original_, 0, buffer_.Length);
				break;
			}
		}
		
		// The same buffer_ instance is returned on every call, so a later Get overwrites the array
		// an earlier caller holds.
		return buffer_;
	}

	public byte[] ToArray() {
		return Get();
	}
	
	private void Generate(byte[] from, byte[] to) {
		for(int i = 0; i < from.Length; i++) {
			to[i] = Generate(from[i]);
		}
	}
	
	private byte Generate(byte value) {
		// The expression reduces to value XOR bitmask_, so applying it twice restores the byte:
		// with a mask whose low byte is 0x22 (bits 2 and 32 are always set), 0x41 becomes 0x63 and
		// back.
		return (byte)(~(value | ~bitmask_) | (value & ~bitmask_));
	}
	
	/// <summary>
	/// System.arraycopyと同等
	/// </summary>
	public static void Arraycopy(SecureByteArray srcArray, int srcIndex, SecureByteArray dstArray, int dstIndex, int length) {
		byte[] dstbuf = dstArray.ToArray();
		byte[] srcbuf = srcArray.ToArray();
		JSystem.Arraycopy(srcbuf, srcIndex, dstbuf, dstIndex, length);
		dstArray.Set(dstbuf);
	}
	
	public static SecureByteArray ValueOf(byte[] ary) {
		if(ary == null) return null;
		return new SecureByteArray(ary);
	}
	
	public static byte[] ToArray(SecureByteArray ary) {
		if(ary == null) return null;
		return ary.Get();
	}
	
	public static implicit operator byte[](SecureByteArray s) {
		return s.ToArray();
	}
	
	public static implicit operator SecureByteArray(byte[] s) {
		return new SecureByteArray(s);
	}

}

}
