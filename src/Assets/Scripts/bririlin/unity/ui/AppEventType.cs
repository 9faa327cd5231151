/*
 * Application lifecycle event kinds, numbered from zero in declared order.
 */
namespace bririlin.unity.ui
{
	public enum AppEventType
	{
		Hidden, 
		Sleep, 
		Browser, 
		Exit, 
		Resume
	}
}
