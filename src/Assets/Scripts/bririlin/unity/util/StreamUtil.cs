/*
 * Reads and writes a binary format on Java-style input and output streams: fixed-width numbers,
 * one-byte booleans, length-prefixed byte arrays and UTF-8 strings, optional objects behind a
 * one-byte presence flag, and arrays whose length prefix can be 1, 2, 4 or 8 bytes wide. Each
 * Write method has a matching Read, so values must be read back with the counterpart method and
 * the same settings, in the order they were written. Every fixed-width read goes through
 * Read(stream, size), which throws EOFException when the stream ends early. A length of
 * INVALID_ARRAY (-1) marks a null array or string. The Type-based WriteObject/ReadObject and
 * WriteArray/ReadArray pick an encoding by exact type, recursing for nested arrays.
 */
using java.io;

namespace bririlin.unity.util
{
	using System;
	
	using bririlin.unity.secure;
	using bririlin.unity.m3d4.util3d;

	public class StreamUtil
	{
		/// <summary>
		/// Private constructor; the class has only static members and is never instantiated.
		/// </summary>
		private StreamUtil()
		{
		}

		/// <summary>
		/// Reads exactly size bytes into a new array. Each pass asks only for the bytes still
		/// missing (size - n), so short reads are retried and appended in order. A negative return
		/// ends the loop, and the shortfall raises EOFException with the requested and read counts.
		/// Example: size 4, with the stream returning 3 and then 1, gives one 4-byte array. A size
		/// of 0 skips the loop and returns an empty array.
		/// </summary>
		public static byte[] Read(InputStream stream, int size)
		{
			// -1 is the length written for a null array, so it maps back to null without reading
			// anything.
			if (size == INVALID_ARRAY)
			{
				return null;
			}

			ByteArrayOutputStream os2 = new ByteArrayOutputStream();
			byte[] buf = new byte[size];
			int readSize = 0;
			int n = 0;
			while (n < size)
			{
				readSize = stream.Read(buf, 0, size - n);
				if (readSize < 0)
				{
					break;
				}
				n += readSize;
				// A zero-byte read adds nothing, and the loop asks again.
				if (readSize > 0)
				{
					os2.Write(buf, 0, readSize);
				}
			}
			if (n < size)
			{
				throw new EOFException("request[" + size + "] read[" + n + "]");
			}

			buf = null;
			return os2.ToByteArray();
		}

		/// <summary>
		/// Same exact-size read, but into the caller's buffer from index 0. Each pass writes at
		/// offset n so the bytes land in order. buf must hold at least size bytes, and the same buf
		/// is returned.
		/// </summary>
		public static byte[] Read(InputStream stream, byte[] buf, int size)
		{
			if (size == INVALID_ARRAY)
			{
				return null;
			}
			int readSize = 0;
			int n = 0;
			while (n < size)
			{
				readSize = stream.Read(buf, n, size - n);
				if (readSize < 0)
				{
					break;
				}
				n += readSize;
			}
			if (n < size)
			{
				throw new EOFException("request[" + size + "] read[" + n + "]");
			}
			return buf;
		}

		/// <summary>
		/// With true, reads a 4-byte length prefix through ReadInt and then that many bytes, so a
		/// prefix of -1 gives null. With false, reads to the end of the stream. This matches
		/// Write(os, data, size).
		/// </summary>
		public static byte[] Read(InputStream stream, bool size)
		{
			if (size)
			{
				return Read(stream, ReadInt(stream));
			}
			return Read(stream);
		}

		/// <summary>
		/// Reads everything that is left in 1024-byte chunks until Read reports the end with a
		/// negative value. A stream that has already ended gives an empty array.
		/// </summary>
		public static byte[] Read(InputStream stream)
		{
			ByteArrayOutputStream os2 = new ByteArrayOutputStream();
			byte[] buf = new byte[BUF_SIZE];
			int readSize = 0;
			while (true)
			{
				readSize = stream.Read(buf, 0, buf.Length);
				if (readSize < 0)
				{
					break;
				}
				if (readSize > 0)
				{
					os2.Write(buf, 0, readSize);
				}
			}
			return os2.ToByteArray();
		}

		public static sbyte ReadByte(InputStream stream)
		{
			// The single byte is reinterpreted as signed, so 0xFF gives -1 here, while
			// ReadUnsignedByte gives 255.
			byte[] buf = Read(stream, 1);
			return (sbyte)buf[0];
		}

		public static byte ReadUnsignedByte(InputStream stream)
		{
			byte[] buf = Read(stream, 1);
			return buf[0];
		}

		public static short ReadShort(InputStream stream)
		{
			// The true flag selects the byte order that every Write method here uses; the LE
			// variants pass false for the opposite order.
			byte[] buf = Read(stream, 2);
			return EncodeUtil.ByteAryToShort(buf, true);
		}

		public static short ReadShortLE(InputStream stream)
		{
			byte[] buf = Read(stream, 2);
			return EncodeUtil.ByteAryToShort(buf, false);
		}

		public static ushort ReadUnsignedShort(InputStream stream)
		{
			byte[] buf = Read(stream, 2);
			return EncodeUtil.ByteAryToUShort(buf, true);
		}

		public static int ReadInt(InputStream stream)
		{
			byte[] buf = Read(stream, 4);
			return EncodeUtil.ByteAryToInt(buf, true);
		}

		public static int ReadIntLE(InputStream stream)
		{
			byte[] buf = Read(stream, 4);
			return EncodeUtil.ByteAryToInt(buf, false);
		}

		public static uint ReadUnsignedInt(InputStream stream)
		{
			byte[] buf = Read(stream, 4);
			return EncodeUtil.ByteAryToUInt(buf, true);
		}

		public static long ReadLong(InputStream stream)
		{
			byte[] buf = Read(stream, 8);
			return EncodeUtil.ByteAryToLong(buf, true);
		}

		public static long ReadLongLE(InputStream stream)
		{
			byte[] buf = Read(stream, 8);
			return EncodeUtil.ByteAryToLong(buf, false);
		}

		public static ulong ReadUnsignedLong(InputStream stream)
		{
			byte[] buf = Read(stream, 8);
			return EncodeUtil.ByteAryToULong(buf, true);
		}

		public static bool ReadBoolean(InputStream stream)
		{
			byte[] buf = Read(stream, 1);
			// Only a byte equal to 1 counts as true; 0, 2 or 255 all read as false. WriteBoolean
			// writes 1 or 0.
			return (buf[0] == 1);
		}

		public static float ReadFloat(InputStream stream)
		{
			byte[] buf = Read(stream, 4);
			return EncodeUtil.ByteAryToFloat(buf, true);
		}

		/// <summary>
		/// Reads a 4-byte integer in ReadInt's order and scales it by 1/10000 instead of decoding a
		/// float. 12345 becomes 1.2345 and -5000 becomes -0.5. No Write method here produces this
		/// form.
		/// </summary>
		public static float ReadFloat_iOS_OLD(InputStream stream)
		{
			byte[] buf = Read(stream, 4);
			int val1 = EncodeUtil.ByteAryToInt(buf, true);
			float rst = (float) val1 / (float) 10000;
			return rst;
		}

		public static double ReadDouble(InputStream stream)
		{
			byte[] buf = Read(stream, 8);
			return EncodeUtil.ByteAryToDouble(buf, true);
		}

		/// <summary>
		/// Reads three consecutive floats in X, Y, Z order, 12 bytes in all, the same order
		/// WriteVector3D writes.
		/// </summary>
		public static Vector3D ReadVector3D(InputStream stream)
		{
			Vector3D vec = new Vector3D();
			vec.SetX(ReadFloat(stream));
			vec.SetY(ReadFloat(stream));
			vec.SetZ(ReadFloat(stream));
			return vec;
		}

		/// <summary>
		/// Same X, Y, Z order, but each component uses the scaled-integer form of
		/// ReadFloat_iOS_OLD.
		/// </summary>
		public static Vector3D ReadVector3D_iOS_OLD(InputStream stream)
		{
			Vector3D vec = new Vector3D();
			vec.SetX(ReadFloat_iOS_OLD(stream));
			vec.SetY(ReadFloat_iOS_OLD(stream));
			vec.SetZ(ReadFloat_iOS_OLD(stream));
			return vec;
		}

		public static string ReadString(InputStream stream)
		{
			// Reads length-prefixed bytes: a -1 prefix gives null, and a 0 prefix gives an empty
			// array that StringUtil.GetString converts. The WriteString overloads encode with
			// UTF-8.
			byte[] buf = Read(stream, true);
			if (buf == null)
			{
				return null;
			}
			return StringUtil.GetString(buf);
		}

		/// <summary>
		/// Reads the presence byte written by WriteObject; when it is not 1, returns default(T)
		/// (null for classes) without reading further. Otherwise T is built with
		/// Activator.CreateInstance, which needs a parameterless constructor. T must implement
		/// ISerializable or the cast throws, and the instance then reads its own fields.
		/// </summary>
		public static T ReadObject<T>(InputStream stream)
		{
			if (!ReadBoolean(stream))
			{
				return default(T);
			}

		    ISerializable inst = (ISerializable) Activator.CreateInstance(typeof (T));
			inst.Deserialize(stream);
			return (T)(object)inst;
		}

		/// <summary>
		/// Fills an existing object. When the stream reports nothing available, the passed object
		/// comes back unchanged, so its prior values stay in place. A presence byte of 1
		/// deserializes into obj and returns it; any other value returns null.
		/// </summary>
		public static ISerializable ReadObject(InputStream stream, ISerializable obj)
		{
			if (stream.Available() <= 0)
			{
				return obj;
			}
			if (ReadBoolean(stream))
			{
				obj.Deserialize(stream);
				return obj;
			}
			return null;
		}

		/// <summary>
		/// Writes raw bytes with no length prefix, so the reader must know the size or read to the
		/// end. data must not be null here, because its Length is read.
		/// </summary>
		public static void Write(OutputStream os, byte[] data)
		{
			Write(os, data, false);
		}

		/// <summary>
		/// With size true, writes a 4-byte length (-1 for null) before the bytes, the form
		/// Read(stream, true) expects. A null array stops after the prefix, and an empty array
		/// writes only the prefix 0.
		/// </summary>
		public static void Write(OutputStream os, byte[] data, bool size)
		{
			if (size)
			{
				WriteInt(os, ((data != null) ? data.Length : INVALID_ARRAY));
				if (data == null)
				{
					return;
				}
			}
			if (data.Length > 0)
			{
				os.Write(data);
			}
		}

		public static void WriteByte(OutputStream os, sbyte data)
		{
			os.Write(data);
		}

		public static void WriteByte(OutputStream os, byte data)
		{
			os.Write(data);
		}

		public static void WriteShort(OutputStream os, short data)
		{
			// Converted with the same order flag as ReadShort and written one byte at a time.
			byte[] buf = EncodeUtil.ShortToByteAry(data, true);

			foreach (var b in buf)
			{
				os.Write(b);
			}
		}

		public static void WriteShort(OutputStream os, ushort data)
		{
			// ushort goes through the same encoder; ReadUnsignedShort is its reading counterpart.
			byte[] buf = EncodeUtil.ShortToByteAry(data, true);

			foreach (var b in buf)
			{
				os.Write(b);
			}
		}

		public static void WriteInt(OutputStream os, int data)
		{
			byte[] buf = EncodeUtil.IntToByteAry(data, true);
			foreach (var b in buf)
			    os.Write(b);
		}

		public static void WriteInt(OutputStream os, uint data)
		{
			byte[] buf = EncodeUtil.IntToByteAry(data, true);
			foreach (var b in buf)
                os.Write(b);
		}

		public static void WriteLong(OutputStream os, long data)
		{
			byte[] buf = EncodeUtil.LongToByteAry(data, true);
			foreach (var b in buf)
                os.Write(b);
		}

		public static void WriteLong(OutputStream os, ulong data)
		{
			byte[] buf = EncodeUtil.LongToByteAry(data, true);
			foreach (var b in buf)
                os.Write(b);
		}

		public static void WriteBoolean(OutputStream os, bool data)
		{
			// One byte: 1 for true, 0 for false, which is what ReadBoolean tests for.
			os.Write(data ? (sbyte)1 : (sbyte)0);
		}

		public static void WriteFloat(OutputStream os, float data)
		{
			byte[] buf = EncodeUtil.FloatToByteAry(data, true);

			foreach (var b in buf)
			{
				os.Write(b);
			}
		}

		public static void WriteDouble(OutputStream os, double data)
		{
			byte[] buf = EncodeUtil.DoubleToByteAry(data, true);

			foreach (var b in buf)
			{
				os.Write(b);
			}
		}

		public static void WriteVector3D(OutputStream os, Vector3D value)
		{
			// X, Y, Z order matching ReadVector3D, 12 bytes in total.
			WriteFloat(os, value.GetX());
			WriteFloat(os, value.GetY());
			WriteFloat(os, value.GetZ());
		}

		public static void WriteString(OutputStream os, SecureString data)
		{
			// Each WriteString overload encodes with UTF-8 and writes through Write with a length
			// prefix, so a null value writes only -1 and reads back as null.
			Write(os, ((data != null) ? System.Text.Encoding.UTF8.GetBytes(data.Get()) : null), true);
		}

		public static void WriteString(OutputStream os, XString data)
		{
			Write(os, ((data != null) ? System.Text.Encoding.UTF8.GetBytes((string)data) : null), true);
		}

		public static void WriteString(OutputStream os, string data)
		{
			Write(os, ((data != null) ? System.Text.Encoding.UTF8.GetBytes(data) : null), true);
		}

		public static void WriteObject(OutputStream os, ISerializable obj)
		{
			// Writes presence byte 1 followed by the object's own serialization, or byte 0 alone
			// for null. ReadObject<T> and ReadObject(stream, obj) read this form.
			WriteBoolean(os, (obj != null));

			if (obj != null)
			{
				obj.Serialize(os);
			}
		}

		/// <summary>
		/// Chooses the encoding from the declared type, not from obj's runtime type, and compares
		/// with ==, so subclasses of the listed types match no branch. Arrays and ISerializable
		/// types get a presence byte first. Value types are unboxed directly, so obj must not be
		/// null for them. For an unsupported type it returns false and writes nothing, whereas
		/// ReadObject(stream, type) throws.
		/// </summary>
		public static bool WriteObject(OutputStream os, System.Object obj, System.Type type)
		{
			if (type.IsArray)
			{
				WriteBoolean(os, (obj != null));
				if (obj != null)
				{
					WriteArray(os, (System.Array)obj);
				}
			}
			else if (type == typeof(bool))
			{
				WriteBoolean(os, (bool)obj);
			}
			else if (type == typeof(byte))
			{
				WriteByte(os, (byte)obj);
			}
			else if (type == typeof(sbyte))
			{
				WriteByte(os, (sbyte)obj);
			}
			else if (type == typeof(short))
			{
				WriteShort(os, (short)obj);
			}
			else if (type == typeof(ushort))
			{
				WriteShort(os, (ushort)obj);
			}
			else if (type == typeof(int))
			{
				WriteInt(os, (int)obj);
			}
			else if (type == typeof(uint))
			{
				WriteInt(os, (uint)obj);
			}
			else if (type == typeof(long))
			{
				WriteLong(os, (long)obj);
			}
			else if (type == typeof(ulong))
			{
				WriteLong(os, (ulong)obj);
			}
			else if (type == typeof(float))
			{
				WriteFloat(os, (float)obj);
			}
			else if (type == typeof(double))
			{
				WriteDouble(os, (double)obj);
			}
			else if (type == typeof(string))
			{
				WriteString(os, (string)obj);
			}
			else if (type == typeof(SecureByte))
			{
				// The wrapper types are converted through their explicit casts and written at the
				// width of the matching primitive, so ReadObject rebuilds them from that
				// primitive.
				WriteByte(os, (sbyte)(SecureByte)obj);
			}
			else if (type == typeof(SecureShort))
			{
				WriteShort(os, (short)(SecureShort)obj);
			}
			else if (type == typeof(SecureInt))
			{
				WriteInt(os, (int)(SecureInt)obj);
			}
			else if (type == typeof(SecureLong))
			{
				WriteLong(os, (long)(SecureLong)obj);
			}
			else if (type == typeof(SecureString))
			{
				WriteString(os, (SecureString)obj);
			}
			else if (type == typeof (XByte))
			{
				WriteByte(os, (sbyte)(XByte)obj);
			}
			else if (type == typeof (XShort))
			{
			    WriteShort(os, (short)(XShort) obj);
			}
			else if (type == typeof(XInt))
			{
			    WriteInt(os, (int)(XInt) obj);
			}
			else if (type == typeof(XLong))
			{
			    WriteLong(os, (long)(XLong) obj);
			}
			else if (type == typeof (XString))
			{
				WriteString(os, (XString)obj);
			}
			else if (type.GetInterface(typeof (bririlin.unity.util.ISerializable).Name) != null)
			{
				// Reached only after every exact-type check has failed; a null object is written
				// as a single 0 byte.
				bririlin.unity.util.ISerializable ser = (bririlin.unity.util.ISerializable)obj;
				WriteBoolean(os, (ser != null));
				if (ser != null)
				{
					ser.Serialize(os);
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reverses WriteObject(os, obj, type) with the same branch order and returns a boxed
		/// result. For arrays and ISerializable types, a presence byte of 1 means a value follows;
		/// otherwise the result is null. Unsupported types throw ArgumentException.
		/// </summary>
		public static System.Object ReadObject(InputStream stream, System.Type type)
		{
			if (type.IsArray)
			{
				// A true flag here means the array is present; ReadArray then reads its own length
				// prefix.
				bool isNull = ReadBoolean(stream);
				if (isNull)
				{
					return ReadArray(stream, null, type);
				}
				return null;
			}
			if (type == typeof(bool))
			{
				return ReadBoolean(stream);
			}
			if (type == typeof(byte))
			{
				return ReadUnsignedByte(stream);
			}
			if (type == typeof(sbyte))
			{
				return ReadByte(stream);
			}
			if (type == typeof(short))
			{
				return ReadShort(stream);
			}
			if (type == typeof(ushort))
			{
				return ReadUnsignedShort(stream);
			}
			if (type == typeof(int))
			{
				return ReadInt(stream);
			}
			if (type == typeof(uint))
			{
				return ReadUnsignedInt(stream);
			}
			if (type == typeof(long))
			{
				return ReadLong(stream);
			}
			if (type == typeof(ulong))
			{
				return ReadUnsignedLong(stream);
			}
			if (type == typeof(float))
			{
				return ReadFloat(stream);
			}
			if (type == typeof(double))
			{
				return ReadDouble(stream);
			}
			if (type == typeof(string))
			{
				return ReadString(stream);
			}
			if (type == typeof(SecureByte))
			{
				return new SecureByte(ReadByte(stream));
			}
			if (type == typeof(SecureShort))
			{
				return new SecureShort(ReadShort(stream));
			}
			if (type == typeof(SecureInt))
			{
				return new SecureInt(ReadInt(stream));
			}
			if (type == typeof(SecureLong))
			{
				return new SecureLong(ReadLong(stream));
			}
			if (type == typeof(SecureString))
			{
				return SecureString.ValueOf(ReadString(stream));
			}
            if (type == typeof(XByte))
            {
                return new XByte(ReadByte(stream));
            }
            if (type == typeof(XShort))
            {
                return new XShort(ReadShort(stream));
            }
            if (type == typeof(XInt))
            {
                return new XInt(ReadInt(stream));
            }
            if (type == typeof(XLong))
            {
                return new XLong(ReadLong(stream));
            }
            if (type == typeof(XString))
            {
                return XString.ValueOf(ReadString(stream));
            }
			if (type.GetInterface(typeof (ISerializable).Name) != null)
			{
				ISerializable ser = null;

				bool isNull = ReadBoolean(stream);
				if (isNull)
				{
					ser = (ISerializable)System.Activator.CreateInstance(type);
					ser.Deserialize(stream);
				}

				return ser;
			}

			throw new System.ArgumentException("StreamUtil.ReadArray : unsupported by " + type.FullName);
		}

		/// <summary>
		/// Writes the length in 1, 2 or 8 bytes when arrayLengthBytes is one of those values, and
		/// in 4 bytes for any other value. A null array writes -1 and nothing more. Elements follow
		/// in order, each in its single-value form. Nested arrays recurse with the same width, so
		/// the reader must pass the same arrayLengthBytes.
		/// </summary>
		public static void WriteArray(OutputStream os, System.Array array, int arrayLengthBytes = 4)
		{
			// The length comes from the first dimension, and null becomes -1.
			long length = ((array != null) ? array.GetLength(0) : INVALID_ARRAY);

			long max = int.MaxValue;
			if (arrayLengthBytes == 1)
			{
				max = sbyte.MaxValue;
			}
			else if (arrayLengthBytes == 2)
			{
				max = short.MaxValue;
			}
			else if (arrayLengthBytes == 8)
			{
				max = long.MaxValue;
			}

			// The length must be strictly below the signed maximum of the prefix width. With 1
			// byte, 126 elements pass and 127 throws; with 4 bytes the limit is int.MaxValue. -1
			// always passes.
			if (max <= length)
			{
				throw new System.ArgumentException("StreamUtil.WriteArray : out of range " + length + " >= " + max);
			}

			if (arrayLengthBytes == 1)
			{
				WriteByte(os, (sbyte)length);
			}
			else if (arrayLengthBytes == 2)
			{
				WriteShort(os, (short)length);
			}
			else if (arrayLengthBytes == 8)
			{
				WriteLong(os, length);
			}
			else
			{
				WriteInt(os, (int)length);
			}

			// After -1 has been written there is no element type to inspect, so a null array ends
			// here.
			if (length == INVALID_ARRAY)
			{
				return;
			}

			// Elements are dispatched on the declared element type by exact match, in the same
			// order as WriteObject.
			System.Type type = array.GetType().GetElementType();
			if (type.IsArray)
			{
				foreach (var o in array)
				{
					WriteArray(os, (System.Array) o, arrayLengthBytes);
				}
			}
			else if (type == typeof(bool))
			{
				foreach (var o in array)
				{
					WriteBoolean(os, (bool) o);
				}
			}
			else if (type == typeof(byte))
			{
				foreach (var o in array)
				{
					WriteByte(os, (byte) o);
				}
			}
			else if (type == typeof(sbyte))
			{
				foreach (var o in array)
				{
					WriteByte(os, (sbyte) o);
				}
			}
			else if (type == typeof(short))
			{
				foreach (var o in array)
				{
					WriteShort(os, (short) o);
				}
			}
			else if (type == typeof(ushort))
			{
				foreach (var o in array)
				{
					WriteShort(os, (ushort) o);
				}
			}
			else if (type == typeof (int))
			{
				foreach (var o in array)
				{
					WriteInt(os, (int) o);
				}
			}
			else if (type == typeof(uint))
			{
				foreach (var o in array)
				{
					WriteInt(os, (uint) o);
				}
			}
			else if (type == typeof(long))
			{
				foreach (var o in array)
				{
					WriteLong(os, (long) o);
				}
			}
			else if (type == typeof(ulong))
			{
				foreach (Object o in array)
				{
					WriteLong(os, (ulong) o);
				}
			}
			else if (type == typeof(float))
			{
				foreach (object o in array)
				{
					WriteFloat(os, (float) o);
				}
			}
			else if (type == typeof(double))
			{
				foreach (var o in array)
				{
					WriteDouble(os, (double) o);
				}
			}
			else if (type == typeof(string))
			{
				foreach (var o in array)
				{
					WriteString(os, (string) o);
				}
			}
			else if (type == typeof(SecureByte))
			{
				foreach (var o in array)
				{
					WriteByte(os, (sbyte)(SecureByte) o);
				}
			}
			else if (type == typeof(SecureShort))
			{
				foreach (var o in array)
				{
					WriteShort(os, (short)(SecureShort) o);
				}
			}
			else if (type == typeof(SecureInt))
			{
				foreach (var o in array)
				{
					WriteInt(os, (int)(SecureInt) o);
				}
			}
			else if (type == typeof(SecureLong))
			{
				foreach (var o in array)
				{
					WriteLong(os, (long)(SecureLong) o);
				}
			}
			else if (type == typeof(SecureString))
			{
				foreach (var o in array)
				{
					WriteString(os, (SecureString) o);
				}
			}
			else if (type == typeof(XByte))
			{
				foreach (var o in array)
				{
					WriteByte(os, (sbyte)(XByte) o);
				}
			}
			else if (type == typeof(XShort))
			{
				foreach (var o in array)
				{
					WriteShort(os, (short)(XShort) o);
				}
			}
			else if (type == typeof(XInt))
			{
				foreach (var o in array)
				{
					WriteInt(os, (int)(XInt) o);
				}
			}
			else if (type == typeof(XLong))
			{
				foreach (var o in array)
				{
					WriteLong(os, (long)(XLong) o);
				}
			}
			else if (type == typeof(XString))
			{
				foreach (var o in array)
				{
					WriteString(os, (XString) o);
				}
			}
			else if (type.GetInterface(typeof (ISerializable).Name) != null)
			{
				foreach (var o in array)
				{
					// Each ISerializable element carries its own presence byte, so null entries
					// survive a round trip.
					ISerializable ser = (ISerializable) o;
					WriteBoolean(os, (ser != null));
					if (ser != null)
					{
						ser.Serialize(os);
					}
				}
			}
			else
			{
				throw new System.ArgumentException("StreamUtil.WriteArray : unsupported by " + type.FullName);
			}
		}

		public static T ReadArray<T>(InputStream stream, int arrayLengthBytes = 4)
		{
			// Reads into a fresh array; T must be an array type.
			return (T)(object)ReadArray(stream, null, typeof (T), arrayLengthBytes);
		}

		public static System.Array ReadArray(InputStream stream, System.Array array, int arrayLengthBytes = 4)
		{
			// Reads into the given array, which must not be null because its type is taken from
			// it. See the copy step at the end of the core reader.
			return (System.Array) ReadArray(stream, array, array.GetType(), arrayLengthBytes);
		}

		public static System.Array ReadArray(InputStream stream, System.Type type, int arrayLengthBytes = 4)
		{
			return (System.Array) ReadArray(stream, null, type, arrayLengthBytes);
		}

		/// <summary>
		/// Core reader. When the stream reports no bytes available, it returns dst unchanged.
		/// Otherwise it reads the length prefix at the width chosen as in WriteArray (4 for
		/// unlisted values) and returns null for -1. It then builds a new array of the element type
		/// and fills it element by element with the reader that matches WriteArray's branch.
		/// </summary>
		private static System.Object ReadArray(InputStream stream, System.Array dst, System.Type type, int arrayLengthBytes = 4)
		{
			if (stream.Available() <= 0)
			{
				return dst;
			}

			long length = 0;
			if (arrayLengthBytes == 1)
			{
				// The one-byte prefix is read as signed, so lengths run from -1 to 126, the range
				// WriteArray allows.
				length = ReadByte(stream);
			}
			else if (arrayLengthBytes == 2)
			{
				length = ReadShort(stream);
			}
			else if (arrayLengthBytes == 8)
			{
				length = ReadLong(stream);
			}
			else
			{
				length = ReadInt(stream);
			}

			if (length == INVALID_ARRAY)
			{
				return null;
			}

			// From here on, type is the element type; nested arrays recurse with it.
			type = type.GetElementType();

			System.Array src = System.Array.CreateInstance(type, new[] { length });

			if (type.IsArray)
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadArray(stream, null, type, arrayLengthBytes), i);
				}
			}
			else if (type == typeof(bool))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadBoolean(stream), i);
				}
			}
			else if (type == typeof(byte))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadUnsignedByte(stream), i);
				}
			}
			else if (type == typeof(sbyte))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadByte(stream), i);
				}
			}
			else if (type == typeof(short))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadShort(stream), i);
				}
			}
			else if (type == typeof(ushort))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadUnsignedShort(stream), i);
				}
			}
			else if (type == typeof(int))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadInt(stream), i);
				}
			}
			else if (type == typeof(uint))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadUnsignedInt(stream), i);
				}
			}
			else if (type == typeof(long))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadLong(stream), i);
				}
			}
			else if (type == typeof(ulong))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadUnsignedLong(stream), i);
				}
			}
			else if (type == typeof(float))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadFloat(stream), i);
				}
			}
			else if (type == typeof(double))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadDouble(stream), i);
				}
			}
			else if (type == typeof(string))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(ReadString(stream), i);
				}
			}
			else if (type == typeof(SecureByte))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(new SecureByte(ReadByte(stream)), i);
				}
			}
			else if (type == typeof(SecureShort))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(new SecureShort(ReadShort(stream)), i);
				}
			}
			else if (type == typeof(SecureInt))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(new SecureInt(ReadInt(stream)), i);
				}
			}
			else if (type == typeof(SecureLong))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(new SecureLong(ReadLong(stream)), i);
				}
			}
			else if (type == typeof(SecureString))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(SecureString.ValueOf(ReadString(stream)), i);
				}
			}
			else if (type == typeof(XByte))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(new XByte(ReadByte(stream)), i);
				}
			}
			else if (type == typeof(XShort))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(new XShort(ReadShort(stream)), i);
				}
			}
			else if (type == typeof(XInt))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(new XInt(ReadInt(stream)), i);
				}
			}
			else if (type == typeof(XLong))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(new XLong(ReadLong(stream)), i);
				}
			}
			else if (type == typeof(XString))
			{
				for (int i = 0; i < length; i++)
				{
					src.SetValue(XString.ValueOf(ReadString(stream)), i);
				}
			}
			else if (type.GetInterface(typeof (ISerializable).Name) != null)
			{
				for (int i = 0; i < length; i++)
				{
					ISerializable ser = null;

					// A byte of 1 means an element follows; otherwise the slot stays null.
					bool isNull = ReadBoolean(stream);
					if (isNull)
					{
						ser = (ISerializable)System.Activator.CreateInstance(type);
						ser.Deserialize(stream);
					}

					src.SetValue(ser, i);
				}
			}
			else
			{
				throw new System.ArgumentException("StreamUtil.ReadArray : unsupported by " + type.FullName);
			}

			// With a destination, copies the first min(read length, dst length) elements and
			// returns dst. Example: with a dst of 3 and a stream length of 5, elements 0 to 2 are
			// copied, and elements 3 and 4 are consumed but dropped. With a dst of 5 and 2
			// elements read, slots 2 to 4 keep their old values.
			if (dst != null)
			{
				long dstLength = dst.GetLength(0);
				if (length < dstLength)
				{
					dstLength = length;
				}
				for (int i = 0; i < dstLength; i++)
				{
					dst.SetValue(src.GetValue(i), i);
				}
				src = dst;
			}

			return src;
		}

		/// <summary>
		/// Writes a jagged int array in its own layout: a leading byte 0 for present or 1 for null
		/// (the reverse of the WriteBoolean flags), a 4-byte row count, then each row's 4-byte
		/// length and its values. Rows must be non-null. Example: {{7},{}} writes 0, 2, 1, 7, 0.
		/// </summary>
		public static void WriteDoubleIntArray(OutputStream os, int[][] data)
		{
			if (data != null)
			{
				WriteByte(os, (sbyte)0);
				WriteInt(os, data.Length);
				for (int i = 0; i < data.Length; ++i)
				{
					int[] array = data[i];

					WriteInt(os, array.Length);
					for (int j = 0; j < array.Length; ++j)
					{
						WriteInt(os, array[j]);
					}
				}
			}
			else
			{
				WriteByte(os, (sbyte)1); // isNull true
			}
		}

		/// <summary>
		/// Chunk size used when reading to the end of the stream.
		/// </summary>
		private const int BUF_SIZE = 1024;
		/// <summary>
		/// Length marker for null arrays and strings. WriteInt and WriteArray write it, and the
		/// readers map it back to null.
		/// </summary>
		public const int INVALID_ARRAY = -1;
	}

}
