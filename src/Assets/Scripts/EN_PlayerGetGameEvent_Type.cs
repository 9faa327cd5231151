/// <summary>
/// Game event log kinds; player log is 1 and world log follows as 2.
/// </summary>
public enum EN_PlayerGetGameEvent_Type
{
	EventPlayerLog = 1, 
	EventWorldLog
}
