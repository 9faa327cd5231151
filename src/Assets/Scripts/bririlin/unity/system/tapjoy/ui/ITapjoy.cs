/*
 * Contract with one method, CallBalance, taking no arguments and returning nothing.
 */
namespace bririlin.unity.system.tapjoy.ui
{
	public interface ITapjoy
	{
		void CallBalance();
	}
}
