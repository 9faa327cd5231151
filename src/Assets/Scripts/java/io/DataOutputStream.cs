namespace java.io
{
	public class DataOutputStream : OutputStream
	{
		protected OutputStream out_;

		public DataOutputStream(OutputStream stream)
		{
			out_ = stream;
		}

		public override void Write(int b)
		{
			out_.Write(b);
		}
	}
}
