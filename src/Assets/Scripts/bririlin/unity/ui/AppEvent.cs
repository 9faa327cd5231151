/*
 * Pairs an event type with its arguments, and replaces a null argument array with an empty one.
 */
namespace bririlin.unity.ui {
	
	public class AppEvent {
		
		public AppEventType Type;
		public object[]	Args;
		
		internal AppEvent(AppEventType type, params object[] args) {
			this.Type = type;
			this.Args = args;
			if (Args == null) {
				Args = new object[0];
			}
		}
	}
}
