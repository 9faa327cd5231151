namespace java.io
{
	public abstract class InputStream
	{
		public abstract int Read();

		public int Read(byte[] b)
		{
			return Read(b, 0, b.Length);
		}

		public virtual int Read(byte[] b, int off, int len)
		{
			if (len == 0)
			{
				return 0;
			}
			int n = 0;
			for (; n < len; n++)
			{
				int c = Read();
				if (c < 0)
				{
					break;
				}
				b[off + n] = (byte)c;
			}
			return n == 0 ? -1 : n;
		}

		public virtual long Skip(long n)
		{
			long i = 0;
			while (i < n && Read() >= 0)
			{
				i++;
			}
			return i;
		}

		public virtual int Available()
		{
			return 0;
		}

		public virtual void Close()
		{
		}
	}
}
