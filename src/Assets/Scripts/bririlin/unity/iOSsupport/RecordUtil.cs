/*
 * Holds a static GetOldSave that returns null for any path given, plus a constructor that does
 * nothing.
 */
using System.Security.Cryptography;

using bririlin.common;
using bririlin.unity.io;
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.unity.graphics;

namespace bririlin.unity.iOSsupport
{
	public class RecordUtil
	{
		public RecordUtil()
		{
		}

		public static byte[] GetOldSave(string path)
		{
			return null;
		}
	}
}
