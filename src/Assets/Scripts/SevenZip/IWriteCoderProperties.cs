/*
 * Writes the coder's properties to a given output Stream.
 */
using System.IO;

namespace SevenZip
{
	public interface IWriteCoderProperties
	{
		void WriteCoderProperties(Stream outStream);
	}
}
