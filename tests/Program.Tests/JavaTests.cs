using java.io;
using java.lang;
using java.util;
using Xunit;

namespace Program.Tests
{
	public class JavaTests
	{
		[Fact]
		public void DataStreamReadsBigEndianThenEof()
		{
			ByteArrayOutputStream bos = new ByteArrayOutputStream();
			DataOutputStream dos = new DataOutputStream(bos);
			dos.Write(new byte[] { 0x12, 0x34, 0xFF, 0xFE, 0x80, 7 });
			DataInputStream dis = new DataInputStream(new ByteArrayInputStream(bos.ToByteArray()));
			Assert.Equal(0x1234, dis.ReadShort());
			Assert.Equal(-2, dis.ReadShort());
			Assert.Equal(-128, dis.ReadByte());
			Assert.Equal(7, dis.Read());
			Assert.Equal(-1, dis.Read());
			Assert.Throws<EOFException>(() => dis.ReadShort());
		}

		[Fact]
		public void VectorKeepsInsertAndRemoveOrder()
		{
			Vector v = new Vector();
			v.AddElement("a");
			v.AddElement("c");
			v.InsertElementAt("b", 1);
			v.InsertElementAt("z", 0);
			v.RemoveElementAt(0);
			v.AddElement("d");
			v.RemoveElement("c");
			Assert.Equal(new object[] { "a", "b", "d" }, new[] { v.ElementAt(0), v.ElementAt(1), v.ElementAt(2) });
			Assert.Equal("a", v.FirstElement());
			Assert.Equal("d", v.LastElement());
			Assert.Equal(1, v.IndexOf("b"));
		}

		[Fact]
		public void ParseIntRejectsBadNumbers()
		{
			Assert.Equal(-42, JInteger.ParseInt("-42"));
			Assert.Equal(255, JInteger.ParseInt("ff", 16));
			Assert.ThrowsAny<System.Exception>(() => JInteger.ParseInt("12a"));
			Assert.ThrowsAny<System.Exception>(() => JInteger.ParseInt(" 1"));
		}

		[Fact]
		public void RandomFollowsJavaSequence()
		{
			JRandom r = new JRandom(42);
			Assert.Equal(-1170105035, r.NextInt());
			r.SetSeed(42);
			Assert.Equal(0, r.NextInt(10));
		}
	}
}
