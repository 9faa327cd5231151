/*
 * Receives the stream and exception when writing a record fails, and returns a bool.
 */
using java.io;
using System;

namespace bririlin.unity.io
{
	public interface RecordStoreListener
	{
		bool OnWriteRecordError(DataOutputStream dos, Exception err);
	}
}
