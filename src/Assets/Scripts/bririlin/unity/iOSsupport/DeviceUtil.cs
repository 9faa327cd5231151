/*
 * Declares a class whose only member is an empty public constructor.
 */
namespace bririlin.unity.iOSsupport
{
	public class DeviceUtil
	{
		public DeviceUtil()
		{
		}
	}
}
