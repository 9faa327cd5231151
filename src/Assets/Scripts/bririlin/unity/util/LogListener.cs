/*
 * Callback that receives a log message as a string.
 */
namespace bririlin.unity.util
{
	public interface LogListener
	{
		void OnRecvLog(string log);
	}
}
