/// <summary>
/// Callback signature that takes one Packet to handle.
/// </summary>
public delegate void HandlePacketDelegate(Packet p);
