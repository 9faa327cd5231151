/*
 * Holds nested properties, ints, longs, strings and byte arrays as Secure types, and converts them
 * to and from a binary form and a plain Property. The constructors and SetData overloads copy
 * every element, so the caller's arrays and objects are not shared. ToByteArray writes a section
 * count followed by sections, each with a type code, an element count and the elements. Load reads
 * that layout back through Read, and Get builds a plain Property.
 */
using System;
using SystemObject = System.Object;
using java.lang;
using java.io;

/// <summary>
/// Propertyです。<br>
/// 各種データ型をSecure形式で格納し、不正操作を防御します。
/// </summary>
namespace bririlin.unity.util {
public class SecureProperty : PropertyBase {
	public SecureProperty[] pros;
	public SecureInt[] ints;
	public SecureLong[] lngs;
	public SecureString[] strs;

	public SecureProperty() {
		
	}
	
	/// <summary>
	/// 通常の配列タイプでコンストラクト
	/// </summary>
	public SecureProperty(SecureProperty[] pros, int[] ints, long[] lngs, string[] strs, byte[][] bins) {
		SetData(ints);
		SetData(lngs);
		SetData(strs);
		SetData(bins);
		SetData(pros);
	}

	/// <summary>
	/// SecureType配列タイプでコンストラクト
	/// </summary>
	public SecureProperty(SecureProperty[] pros, SecureInt[] ints, SecureLong[] lngs, SecureString[] strs, byte[][] bins) {
		SetData(ints);
		SetData(lngs);
		SetData(strs);
		SetData(bins);
		SetData(pros);
	}

	
	public SecureProperty(SecureProperty property) {
		if(property == null) return;
		
		SetData(property.ints);
		SetData(property.lngs);
		SetData(property.strs);
		SetData(property.bins);
		SetData(property.pros);
	}

	// Data set
	
	public void SetData(SecureInt[] data) {
		ints = null;
		if(data == null) return;
		
		ints = new SecureInt[data.Length];
		
		for(int i = 0; i < ints.Length; i++) {
			// Null entries stay null here, while the int[] overload below can never produce them.
			ints[i] = data[i] != null ? new SecureInt(data[i].Get()) : null;
		}
	}

	public void SetData(int[] data) {
		ints = null;
		if(data == null) return;
		
		ints = new SecureInt[data.Length];
		for(int i = 0; i < data.Length; i++) {
			ints[i] = new SecureInt(data[i]);
		}
	}

	public void SetData(SecureLong[] data) {
		lngs = null;
		if(data == null) return;
		
		lngs = new SecureLong[data.Length];
		
		for(int i = 0; i < lngs.Length; i++) {
			lngs[i] = data[i] != null ? new SecureLong(data[i].Get()) : null;
		}
	}

	public void SetData(long[] data) {
		lngs = null;
		if(data == null) return;
		
		lngs = new SecureLong[data.Length];
		for(int i = 0; i < lngs.Length; i++) {
			lngs[i] = new SecureLong(data[i]);
		}
	}

	public void SetData(SecureString[] data) {
		strs = null;
		if(data == null) return;
		
		strs = new SecureString[data.Length];
		// SecureString.Arraycopy creates a new SecureString per element and carries null entries
		// across unchanged.
		SecureString.Arraycopy(data, 0, strs, 0, strs.Length);
	}

	public void SetData(string[] data) {
		strs = null;
		if(data == null) return;
		
		strs = new SecureString[data.Length];
		for(int i = 0; i < strs.Length; i++) {
			// ValueOf returns null for a null string, so null entries survive.
			strs[i] = SecureString.ValueOf(data[i]);
		}
	}

	public void SetData(byte[][] data) {
		bins = null;
		if(data == null) return;
		
		bins = new byte[data.Length][];
		for(int i = 0; i < bins.Length; i++) {
			bins[i] = new byte[data[i].Length];
			JSystem.Arraycopy(data[i], 0, bins[i], 0, bins[i].Length);
		}
	}
	
	public void SetData(SecureProperty[] data) {
		pros = null;
		if(data == null) return;
		
		pros = new SecureProperty[data.Length];
		for(int i = 0; i < pros.Length; i++) {
			// A null entry becomes an empty SecureProperty, because the copy constructor returns
			// early on null instead of leaving the slot null.
			pros[i] = new SecureProperty(data[i]);
		}
	}

	public void Load(byte[] data) {
		ByteArrayInputStream bis = null;
		
		try {
			bis = new ByteArrayInputStream(data);
			
			this.Load(bis);
		} finally {
			if(bis != null) bis.Close();
			bis = null;
		}
	}

	public void Load(InputStream stream) {
		// The layout read here is the one ToByteArray(OutputStream) writes: a section count, then
		// per section a type code and element count followed by the elements.
		int num = StreamUtil.ReadInt(stream);				// 型数
		for(int i = 0; i < num; i++) {
			int type, size;
			byte[] ids = null;

			type = StreamUtil.ReadInt(stream);				// 識別コード
			size = StreamUtil.ReadInt(stream);				// 要素数
			
			Read(stream, type, size, ids);
		}
	}
	
	/// <summary>
	/// このデータを保存したByte配列を返します。バイナリでデータを保存したい時に使います
	/// </summary>
	/// <returns></returns>
	public override byte[] ToByteArray() {
		ByteArrayOutputStream bos = null;
		byte[] ba = null;
		
		try {
			bos = new ByteArrayOutputStream();
			
			this.ToByteArray(bos);
			ba = bos.ToByteArray();
		} finally {
			if(bos != null) bos.Close();
			bos = null;
		}
		
		return ba;
	}
	
	public void ToByteArray(OutputStream os) {
		// Sections are written with codes 0 to num-1 in order. A null array gets size 0 from Size
		// and no elements from Write, so it reads back as an empty array rather than null.
		int num = GetTypeNum();								// Type数
		StreamUtil.WriteInt(os, num);						// 型数
		for(int i = 0; i < num; i++) {						// 各型数分のループ
			StreamUtil.WriteInt(os, i);						// 識別コード
			StreamUtil.WriteInt(os, Size(i));				// 要素数
			Write(os, i);
		}
	}

	protected void Read(InputStream stream, int type, int size, byte[] ids) {
		// Each branch must read exactly what Write emits for the same code; codes outside 0 to 4
		// consume no element bytes, so the stream stays aligned only if such a section's size is
		// 0.
		if(type == 0) {
			// An existing array is reused and keeps its length. With pros of length 2 and a stored
			// size of 3, the third element is still read from the stream but dropped; the same
			// holds for every type below.
			if(pros == null) pros = new SecureProperty[size];							// 入れ物を作る
			for(int i = 0; i < size; i++) {
				// Wrapping the existing entry copies it first, so Load overlays the stored data on
				// top of what the slot held.
				SecureProperty pro = new SecureProperty(i < pros.Length ? pros[i] : null);
				pro.Load(StreamUtil.Read(stream, true));
				if(0 <= i && i < pros.Length) pros[i] = pro;
			}
		} else if(type == 1) {
			if(ints == null) ints = SecureInt.Array(size);								// 入れ物を作る
			for(int i = 0; i < size; i++) {
				int v = StreamUtil.ReadInt(stream);
				// Existing SecureInt objects are updated in place rather than replaced.
				if(0 <= i && i < ints.Length) ints[i].Set(v);
			}
		} else if(type == 2) {
			if(lngs == null) lngs = SecureLong.Array(size);								// 入れ物を作る
			for(int i = 0; i < size; i++) {
				long v = StreamUtil.ReadLong(stream);
				if(0 <= i && i < lngs.Length) lngs[i].Set(v);
			}
		} else if(type == 3) {
			if(strs == null) strs = new SecureString[size];									// 入れ物を作る
			for(int i = 0; i < size; i++) {
				byte[] ba = StreamUtil.Read(stream, true);
				if(0 <= i && i < strs.Length) strs[i] = new SecureString(StringUtil.GetString(ba));
			}
		} else if(type == 4) {
			if(bins == null) bins = new byte[size][];									// 入れ物を作る
			for(int i = 0; i < size; i++) {
				byte[] ba = StreamUtil.Read(stream, true);
				if(0 <= i && i < bins.Length) bins[i] = ba;
			}
		}
	}
	
	protected void Write(OutputStream os, int type) {
		if(type == 0) {
			if(pros == null) return;
			for(int i = 0; i < pros.Length; i++) {
				// Each nested property is serialized to its own byte array and written with the
				// flag that StreamUtil.Read(stream, true) in Read expects.
				StreamUtil.Write(os, pros[i].ToByteArray(), true);
			}
		} else if(type == 1) {
			if(ints == null) return;
			for(int i = 0; i < ints.Length; i++) {
				StreamUtil.WriteInt(os, ints[i].Get());
			}
		} else if(type == 2) {
			if(lngs == null) return;
			for(int i = 0; i < lngs.Length; i++) {
				StreamUtil.WriteLong(os, lngs[i].Get());
			}
		} else if(type == 3) {
			if(strs == null) return;
			for(int i = 0; i < strs.Length; i++) {
				StreamUtil.Write(os, strs[i].GetBytes(), true);
			}
		} else if(type == 4) {
			if(bins == null) return;
			for(int i = 0; i < bins.Length; i++) {
				StreamUtil.Write(os, bins[i], true);
			}
		}
	}

	// サイズを取得する
	public int Size(int type) {
		if(type == 0 && pros != null) {
			return this.pros.Length;
		} else if(type == 1 && ints != null) {
			return this.ints.Length;
		} else if(type == 2 && lngs != null) {
			return this.lngs.Length;
		} else if(type == 3 && strs != null) {
			return this.strs.Length;
		} else if(type == 4 && bins != null) {
			return this.bins.Length;
		}
		return 0;
	}

	public void DisposeBin() {
		if(bins == null) return;
		for(int i = 0; i < bins.Length; i++) {
			// Entries are replaced with empty arrays while bins itself keeps its length, so
			// Size(4) still reports the original count.
			bins[i] = new byte[0];
		}
	}

	public Property Get() {
		Property prop = new Property();
		
		prop.ints = ints != null ? new int[this.ints.Length] : null;
		if(prop.ints != null) {
			for(int i = 0; i < prop.ints.Length; i++) {
				prop.ints[i] = ints[i].Get();
			}
		}
		prop.lngs = lngs != null ? new long[this.lngs.Length] : null;
		if(prop.lngs != null) {
			for(int i = 0; i < prop.lngs.Length; i++) {
				// The implicit conversion from SecureLong to long reads the value here.
				prop.lngs[i] = lngs[i];
			}
		}
		prop.strs = strs != null ? new string[this.strs.Length] : null;
		if(prop.strs != null) {
			for(int i = 0; i < prop.strs.Length; i++) {
				prop.strs[i] = strs[i].Get();
			}
		}
		prop.bins = bins != null ? new byte[this.bins.Length][] : null;
		if(prop.bins != null) {
			for(int i = 0; i < prop.bins.Length; i++) {
				if(bins[i] == null) continue;
				// Byte arrays are shared by reference with the returned Property, not copied.
				prop.bins[i] = bins[i];
			}
		}
		prop.pros = pros != null ? new Property[this.pros.Length] : null;
		if(prop.pros != null) {
			for(int i = 0; i < prop.pros.Length; i++) {
				if(pros[i] == null) continue;
				prop.pros[i] = pros[i].Get();
			}
		}
		return prop;
	}
	
	/// <summary>
	/// Secure型をそのまま返す
	/// </summary>
	/// <returns></returns>
	public override Property ToProperty() {
		// Returns the plain Property built by Get, holding unmasked values rather than Secure
		// objects.
		return Get();
	}
}

}
