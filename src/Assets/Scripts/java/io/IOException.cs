namespace java.io
{
	public class IOException : System.IO.IOException
	{
		public IOException()
		{
		}

		public IOException(string message) : base(message)
		{
		}
	}

	public class EOFException : IOException
	{
		public EOFException()
		{
		}

		public EOFException(string message) : base(message)
		{
		}
	}
}
