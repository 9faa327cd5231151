/*
 * Wraps an sbyte in SecureNumber's long storage through GetLong and SetLong, adding copy helpers,
 * array factories, value equality, implicit conversions and increment operators.
 */
using java.util;
using System;

namespace bririlin.unity.util
{
	public class SecureByte : SecureNumber
	{
		public SecureByte()
		{
		}

		public SecureByte(sbyte value) : base((long)value)
		{
		}

		public SecureByte(SecureByte src)
		{
			this.SetLong(src.GetLong());
		}

		internal SecureByte Set(sbyte value)
		{
			this.SetLong((long)value);
			return this;
		}

		internal SecureByte Set(SecureByte value)
		{
			this.SetLong(value.GetLong());
			return this;
		}

		/// <summary>
		/// Casts the stored long to sbyte, keeping only its low 8 bits.
		/// </summary>
		public sbyte Get()
		{
			return (sbyte)this.GetLong();
		}

		/// <summary>
		/// Fills every slot with a new instance so elements can be used without null checks.
		/// </summary>
		public static SecureByte[] Array(int n)
		{
			SecureByte[] array = new SecureByte[n];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new SecureByte();
			}
			return array;
		}

		public static SecureByte[][] Array(int n1, int n2)
		{
			SecureByte[][] array = JTool.MakeArray<SecureByte[][]>(new int[]
			{
				n1,
				n2
			});
			for (int i = 0; i < array.Length; i++)
			{
				for (int j = 0; j < array[i].Length; j++)
				{
					array[i][j] = new SecureByte();
				}
			}
			return array;
		}

		/// <summary>
		/// First gives every null slot in the whole destination a new instance, then copies values
		/// with Set, so source and destination do not share objects.
		/// </summary>
		public static void Arraycopy(SecureByte[] srcArray, int srcIndex, SecureByte[] dstArray, int dstIndex, int length)
		{
			for (int i = 0; i < dstArray.Length; i++)
			{
				if (dstArray[i] == null)
				{
					dstArray[i] = new SecureByte();
				}
			}
			for (int j = 0; j < length; j++)
			{
				dstArray[dstIndex + j].Set(srcArray[srcIndex + j]);
			}
		}

		/// <summary>
		/// Equal when both hold the same value; any other object is compared by reference.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is SecureByte))
			{
				return object.ReferenceEquals(this, obj);
			}
			return this.Get() == ((SecureByte)obj).Get();
		}

		public override int GetHashCode()
		{
			return this.Get().GetHashCode();
		}

		public static implicit operator sbyte(SecureByte s)
		{
			return s.Get();
		}

		public static implicit operator SecureByte(sbyte s)
		{
			return new SecureByte(s);
		}

		/// <summary>
		/// Returns a new instance instead of changing z; in the default unchecked context the cast
		/// wraps, so 127 becomes -128.
		/// </summary>
		public static SecureByte operator ++(SecureByte z)
		{
			return new SecureByte((sbyte)(z.Get() + 1));
		}

		public static SecureByte operator --(SecureByte z)
		{
			return new SecureByte((sbyte)(z.Get() - 1));
		}
	}
}
