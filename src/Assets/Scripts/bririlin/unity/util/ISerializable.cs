/*
 * Object that writes itself to an OutputStream and reads itself back from an InputStream.
 */
using java.io;

namespace bririlin.unity.util
{
	public interface ISerializable
	{
		void Serialize(OutputStream stream);

		void Deserialize(InputStream stream);
	}
}
