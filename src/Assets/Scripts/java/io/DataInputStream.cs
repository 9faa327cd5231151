namespace java.io
{
	public class DataInputStream : InputStream
	{
		protected InputStream in_;

		public DataInputStream(InputStream stream)
		{
			in_ = stream;
		}

		public override int Read()
		{
			return in_.Read();
		}

		public override int Read(byte[] b, int off, int len)
		{
			return in_.Read(b, off, len);
		}

		public sbyte ReadByte()
		{
			return (sbyte)ReadUnsigned();
		}

		public short ReadShort()
		{
			int hi = ReadUnsigned();
			return (short)((hi << 8) | ReadUnsigned());
		}

		private int ReadUnsigned()
		{
			int c = in_.Read();
			if (c < 0)
			{
				throw new EOFException();
			}
			return c;
		}

		public override void Close()
		{
			in_.Close();
		}
	}
}
