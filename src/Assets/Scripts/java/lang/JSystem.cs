using System;
using bririlin.unity.secure;
using UnityEngine;

namespace java.lang
{
	public static class JSystem
	{
		public static void Arraycopy(object src, int src_position, object dst, int dst_position, int length)
		{
			Array.Copy((Array)src, src_position, (Array)dst, dst_position, length);
		}
		
		public static void Arraycopy(sbyte[] src, int src_position, XByte[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (XByte)src[i + src_position];
			}
		}
		
		public static void Arraycopy(XByte[] src, int src_position, sbyte[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (sbyte)src[i + src_position];
			}
		}
		
		public static void Arraycopy(short[] src, int src_position, XShort[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (XShort)src[i + src_position];
			}
		}
		
		public static void Arraycopy(XShort[] src, int src_position, short[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (short)src[i + src_position];
			}
		}
		
		public static void Arraycopy(int[] src, int src_position, XInt[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (XInt)src[i + src_position];
			}
		}
		
		public static void Arraycopy(XInt[] src, int src_position, int[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (int)src[i + src_position];
			}
		}
		
		public static void Arraycopy(long[] src, int src_position, XLong[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (XLong)src[i + src_position];
			}
		}
		
		public static void Arraycopy(XLong[] src, int src_position, long[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (long)src[i + src_position];
			}
		}
		
		public static void Arraycopy(string[] src, int src_position, XString[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (XString)src[i + src_position];
			}
		}
		
		public static void Arraycopy(XString[] src, int src_position, string[] dst, int dst_position, int length)
		{
			for (int i = 0; i < length; i++)
			{
				dst[i + dst_position] = (string)src[i + src_position];
			}
		}

		public static long CurrentTimeMillis()
		{
			return (long)(DateTime.UtcNow - java.util.JDate.UNIX_TIME).TotalMilliseconds;
		}
		
		public static void Exit(int status)
		{
			JRuntime.GetRuntime().Exit(status);
		}
		
		public static void Gc()
		{
			JRuntime.GetRuntime().Gc();
		}
		
		public static string GetProperty(string key)
		{
			if (key == "microedition.platform" || key == "Platform")
			{
				if (Application.platform == RuntimePlatform.IPhonePlayer)
				{
					return SystemInfo.deviceName;
				}
				else
				{
					return SystemInfo.deviceModel;
				}
			}
			return null;
		}
	}
}
