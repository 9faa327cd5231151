/*
 * Static scratch-pad calls keyed by spid, position and length; as written, every read, open and
 * size call returns null or zero, and every write ignores its arguments, so nothing carries from
 * one call to the next.
 */
using java.lang;
using java.io;
using java.util;

namespace bririlin.unity.io
{
	public class ScratchPad
	{
		/// <summary>
		/// Protected, so outside code cannot create instances but subclasses can; every member is
		/// static.
		/// </summary>
		protected ScratchPad ()
		{
		}
		
		public static DataInputStream OpenDataInputStream (int spid, int pos, int length)
		{
			return null;
		}
		
		public static DataOutputStream OpenDataOutputStream (int spid, int pos, int length)
		{
			return null;
		}
		
		/// <summary>
		/// The mode argument is ignored and the result is null for any input.
		/// </summary>
		public static object Open (int spid, int pos, int length, int mode)
		{
			return null;
		}
		
		public static byte[] ReadByteArray (int spid, int pos, int length)
		{
			return null;
		}
		
		public static void WriteByteArray (int spid, int pos, byte[] data)
		{
		}
		
		/// <summary>
		/// Returns 0 even straight after WriteInt with the same spid and pos.
		/// </summary>
		public static int ReadInt (int spid, int pos)
		{
			return 0;
		}
		
		public static void WriteInt (int spid, int pos, int data)
		{
		}
		
		public static long ReadLong (int spid, int pos)
		{
			return 0L;
		}
		
		public static void WriteLong (int spid, int pos, long data)
		{
		}
		
		/// <summary>
		/// Reports 0 for every spid.
		/// </summary>
		public static int GetSPSize (int spid)
		{
			return 0;
		}
	}
}
