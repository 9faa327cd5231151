/// <summary>
/// Device platform choice, with Android as the zero default.
/// </summary>
public enum UserDeviceMode
{
	Android, 
	Apple
}
