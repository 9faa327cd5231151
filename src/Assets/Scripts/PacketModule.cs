/// <summary>
/// Packet module categories, with Invalid as the zero default.
/// </summary>
public enum PacketModule
{
	Invalid, 
	Login, 
	Item, 
	Shop, 
	BluePrint
}
