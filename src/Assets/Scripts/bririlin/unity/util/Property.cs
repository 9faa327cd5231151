/*
 * Holds five typed arrays (nested Property objects, ints, longs, strings and byte arrays) and
 * converts them to and from a stream format. The format is an int block count, then for each block
 * an int type (0 nested, 1 int, 2 long, 3 string, 4 binary), an int element count and the
 * elements. ToByteArray writes one block per type index up to GetTypeNum, and Load passes each
 * block to Read. Nested properties and strings travel as length-prefixed byte arrays, so loading
 * recurses into each nested element.
 */
using java.io;
using java.lang;
using java.util;

namespace bririlin.unity.util
{
	public class Property : PropertyBase
	{
		public Property[] pros;

		public int[] ints;

		public long[] lngs;

		public string[] strs;

		public Property()
		{
		}

		public Property(Property[] pros, int[] ints, long[] lngs, string[] strs, byte[][] bins)
		{
			this.SetData(ints);
			this.SetData(lngs);
			this.SetData(strs);
			this.SetData(bins);
			this.SetData(pros);
		}

		/// <summary>
		/// Copy constructor; a null source gives an empty Property, so null elements in
		/// SetData(Property[]) become empty objects.
		/// </summary>
		public Property(Property property)
		{
			if (property == null)
			{
				return;
			}
			this.SetData(property.ints);
			this.SetData(property.lngs);
			this.SetData(property.strs);
			this.SetData(property.bins);
			this.SetData(property.pros);
		}

		/// <summary>
		/// Replaces ints with a copy of data, or clears it on null; the other SetData overloads
		/// follow the same rule.
		/// </summary>
		public void SetData(int[] data)
		{
			this.ints = null;
			if (data == null)
			{
				return;
			}
			this.ints = new int[data.Length];
			JSystem.Arraycopy(data, 0, this.ints, 0, this.ints.Length);
		}

		public void SetData(long[] data)
		{
			this.lngs = null;
			if (data == null)
			{
				return;
			}
			this.lngs = new long[data.Length];
			JSystem.Arraycopy(data, 0, this.lngs, 0, this.lngs.Length);
		}

		public void SetData(string[] data)
		{
			this.strs = null;
			if (data == null)
			{
				return;
			}
			this.strs = new string[data.Length];
			JSystem.Arraycopy(data, 0, this.strs, 0, this.strs.Length);
		}

		/// <summary>
		/// Copies each inner array as well, so later changes to the source do not reach this
		/// instance.
		/// </summary>
		public void SetData(byte[][] data)
		{
			this.bins = null;
			if (data == null)
			{
				return;
			}
			this.bins = new byte[data.Length][];
			for (int i = 0; i < this.bins.Length; i++)
			{
				this.bins[i] = new byte[data[i].Length];
				JSystem.Arraycopy(data[i], 0, this.bins[i], 0, this.bins[i].Length);
			}
		}

		public void SetData(Property[] data)
		{
			this.pros = null;
			if (data == null)
			{
				return;
			}
			this.pros = new Property[data.Length];
			for (int i = 0; i < this.pros.Length; i++)
			{
				this.pros[i] = new Property(data[i]);
			}
		}

		/// <summary>
		/// Wraps the bytes in a stream and closes it even if parsing throws.
		/// </summary>
		public void Load(byte[] data)
		{
			ByteArrayInputStream byteArrayInputStream = null;
			try
			{
				byteArrayInputStream = new ByteArrayInputStream(data);
				this.Load(byteArrayInputStream);
			}
			finally
			{
				if (byteArrayInputStream != null)
				{
					byteArrayInputStream.Close();
				}
				byteArrayInputStream = null;
			}
		}

		/// <summary>
		/// Reads exactly count blocks; Read consumes each block's payload using its type and
		/// element count.
		/// </summary>
		public void Load(InputStream stream)
		{
			int count = StreamUtil.ReadInt(stream);
			for (int i = 0; i < count; i++)
			{
				byte[] ids = null;
				int type = StreamUtil.ReadInt(stream);
				int size = StreamUtil.ReadInt(stream);
				this.Read(stream, type, size, ids);
			}
		}

		public void Load_iOS_OLD(byte[] data)
		{
			ByteArrayInputStream byteArrayInputStream = null;
			try
			{
				byteArrayInputStream = new ByteArrayInputStream(data);
				this.Load_iOS_OLD(byteArrayInputStream);
			}
			finally
			{
				if (byteArrayInputStream != null)
				{
					byteArrayInputStream.Close();
				}
				byteArrayInputStream = null;
			}
		}

		/// <summary>
		/// Same format, but stops early once the stream has no bytes left, accepting data shorter
		/// than the declared block count.
		/// </summary>
		public void Load_iOS_OLD(InputStream stream)
		{
			int count = StreamUtil.ReadInt(stream);
			for (int i = 0; i < count; i++)
			{
				if (stream.Available() <= 0)
				{
					break;
				}
				byte[] ids = null;
				int type = StreamUtil.ReadInt(stream);
				int size = StreamUtil.ReadInt(stream);
				this.Read_iOS_OLD(stream, type, size, ids);
			}
		}

		/// <summary>
		/// Matches Read except for type 0, where elements beyond the existing array are still
		/// loaded to consume their bytes and then dropped.
		/// </summary>
		protected void Read_iOS_OLD(InputStream stream, int type, int size, byte[] ids)
		{
			if (type == 0)
			{
				if (this.pros == null)
				{
					this.pros = new Property[size];
				}
				for (int i = 0; i < size; i++)
				{
					if (i >= this.pros.Length)
					{
						Property property = new Property();
						property.Load(StreamUtil.Read(stream, true));
					}
					else
					{
						Property property2 = new Property(this.pros[i]);
						property2.Load(StreamUtil.Read(stream, true));
						if (0 <= i && i < this.pros.Length)
						{
							this.pros[i] = property2;
						}
					}
				}
			}
			else if (type == 1)
			{
				if (this.ints == null)
				{
					this.ints = new int[size];
				}
				for (int j = 0; j < size; j++)
				{
					int num = StreamUtil.ReadInt(stream);
					if (0 <= j && j < this.ints.Length)
					{
						this.ints[j] = num;
					}
				}
			}
			else if (type == 2)
			{
				if (this.lngs == null)
				{
					this.lngs = new long[size];
				}
				for (int k = 0; k < size; k++)
				{
					long num2 = StreamUtil.ReadLong(stream);
					if (0 <= k && k < this.lngs.Length)
					{
						this.lngs[k] = num2;
					}
				}
			}
			else if (type == 3)
			{
				if (this.strs == null)
				{
					this.strs = new string[size];
				}
				for (int l = 0; l < size; l++)
				{
					byte[] @string = StreamUtil.Read(stream, true);
					if (0 <= l && l < this.strs.Length)
					{
						this.strs[l] = StringUtil.GetString(@string);
					}
				}
			}
			else if (type == 4)
			{
				if (this.bins == null)
				{
					this.bins = new byte[size][];
				}
				for (int m = 0; m < size; m++)
				{
					byte[] array = StreamUtil.Read(stream, true);
					if (0 <= m && m < this.bins.Length)
					{
						this.bins[m] = array;
					}
				}
			}
		}

		public override byte[] ToByteArray()
		{
			ByteArrayOutputStream byteArrayOutputStream = null;
			byte[] result;
			try
			{
				byteArrayOutputStream = new ByteArrayOutputStream();
				this.ToByteArray(byteArrayOutputStream);
				result = byteArrayOutputStream.ToByteArray();
			}
			finally
			{
				if (byteArrayOutputStream != null)
				{
					byteArrayOutputStream.Close();
				}
				byteArrayOutputStream = null;
			}
			return result;
		}

		/// <summary>
		/// Uses the loop index as the type and Size(i) as the count, so Write must emit exactly
		/// that many elements for each type.
		/// </summary>
		public void ToByteArray(OutputStream os)
		{
			int typeNum = this.GetTypeNum();
			StreamUtil.WriteInt(os, typeNum);
			for (int i = 0; i < typeNum; i++)
			{
				StreamUtil.WriteInt(os, i);
				StreamUtil.WriteInt(os, this.Size(i));
				this.Write(os, i);
			}
		}

		/// <summary>
		/// Merges into existing data: an array is allocated with the block's size only when null. A
		/// longer existing array keeps its trailing entries; with a shorter one, surplus elements
		/// are still read but discarded so later blocks stay aligned. An existing array of 2 and a
		/// block of 3 updates two elements and drops the third.
		/// </summary>
		protected void Read(InputStream stream, int type, int size, byte[] ids)
		{
			if (type == 0)
			{
				if (this.pros == null)
				{
					this.pros = new Property[size];
				}
				for (int i = 0; i < size; i++)
				{
					// Each nested element starts as a copy of the current one, so its own Load
					// overlays new values on the old ones.
					Property property = new Property((i < this.pros.Length) ? this.pros[i] : null);
					property.Load(StreamUtil.Read(stream, true));
					if (0 <= i && i < this.pros.Length)
					{
						this.pros[i] = property;
					}
				}
			}
			else if (type == 1)
			{
				if (this.ints == null)
				{
					this.ints = new int[size];
				}
				for (int j = 0; j < size; j++)
				{
					int num = StreamUtil.ReadInt(stream);
					if (0 <= j && j < this.ints.Length)
					{
						this.ints[j] = num;
					}
				}
			}
			else if (type == 2)
			{
				if (this.lngs == null)
				{
					this.lngs = new long[size];
				}
				for (int k = 0; k < size; k++)
				{
					long num2 = StreamUtil.ReadLong(stream);
					if (0 <= k && k < this.lngs.Length)
					{
						this.lngs[k] = num2;
					}
				}
			}
			else if (type == 3)
			{
				if (this.strs == null)
				{
					this.strs = new string[size];
				}
				for (int l = 0; l < size; l++)
				{
					byte[] @string = StreamUtil.Read(stream, true);
					if (0 <= l && l < this.strs.Length)
					{
						this.strs[l] = StringUtil.GetString(@string);
					}
				}
			}
			else if (type == 4)
			{
				if (this.bins == null)
				{
					this.bins = new byte[size][];
				}
				for (int m = 0; m < size; m++)
				{
					byte[] array = StreamUtil.Read(stream, true);
					if (0 <= m && m < this.bins.Length)
					{
						this.bins[m] = array;
					}
				}
			}
		}

		/// <summary>
		/// A null array writes nothing, which matches the 0 that Size reports for it.
		/// </summary>
		protected void Write(OutputStream os, int type)
		{
			if (type == 0)
			{
				if (this.pros == null)
				{
					return;
				}
				for (int i = 0; i < this.pros.Length; i++)
				{
					StreamUtil.Write(os, this.pros[i].ToByteArray(), true);
				}
			}
			else if (type == 1)
			{
				if (this.ints == null)
				{
					return;
				}
				for (int j = 0; j < this.ints.Length; j++)
				{
					StreamUtil.WriteInt(os, this.ints[j]);
				}
			}
			else if (type == 2)
			{
				if (this.lngs == null)
				{
					return;
				}
				for (int k = 0; k < this.lngs.Length; k++)
				{
					StreamUtil.WriteLong(os, this.lngs[k]);
				}
			}
			else if (type == 3)
			{
				if (this.strs == null)
				{
					return;
				}
				for (int l = 0; l < this.strs.Length; l++)
				{
					StreamUtil.Write(os, StringEx.GetBytes(this.strs[l]), true);
				}
			}
			else if (type == 4)
			{
				if (this.bins == null)
				{
					return;
				}
				for (int m = 0; m < this.bins.Length; m++)
				{
					StreamUtil.Write(os, this.bins[m], true);
				}
			}
		}

		/// <summary>
		/// Element count for a type index; 0 for a null array or an unknown type.
		/// </summary>
		public int Size(int type)
		{
			if (type == 0 && this.pros != null)
			{
				return this.pros.Length;
			}
			if (type == 1 && this.ints != null)
			{
				return this.ints.Length;
			}
			if (type == 2 && this.lngs != null)
			{
				return this.lngs.Length;
			}
			if (type == 3 && this.strs != null)
			{
				return this.strs.Length;
			}
			if (type == 4 && this.bins != null)
			{
				return this.bins.Length;
			}
			return 0;
		}

		/// <summary>
		/// Empties every binary entry but keeps their count, so Size(4) and serialization still
		/// list the same number of now-empty entries.
		/// </summary>
		public void DisposeBin()
		{
			if (this.bins != null)
			{
				for (int i = 0; i < this.bins.Length; i++)
				{
					this.bins[i] = new byte[0];
				}
			}
		}

		/// <summary>
		/// Returns a deep copy through the copy constructor.
		/// </summary>
		public override Property ToProperty()
		{
			return new Property(this);
		}
	}
}
