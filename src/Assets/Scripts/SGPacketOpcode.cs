/// <summary>
/// Opcodes; login request and reply share the value 257, so they compare equal.
/// </summary>
public enum SGPacketOpcode
{
	C2S_Login = 257, 
	S2C_Login = 257
}
