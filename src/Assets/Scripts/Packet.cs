/*
 * Holds a packet's opcode and payload object, plus a serializer id set by its own constructor;
 * Parse hands a stream to the PacketManager singleton to build one.
 */
using UnityEngine;
using System.IO;

public class Packet {
    public PacketOpcode m_packetType;
    public object m_object;
    public enum MySerializeId : int {
        Serialize0 = 0,
        Serialize1,
        Serialize2,
    }
    public MySerializeId m_SerializerId;
    

    public Packet () {}
    public Packet(MySerializeId serializeId) {
        m_SerializerId = serializeId;
    }
    public Packet(PacketOpcode type, object obj) {
        m_packetType = type;
        m_object = obj;
    }

    /// <summary>
    /// Returns whatever HandlePacketStream gives, null included.
    /// </summary>
    public static Packet Parse(PacketOpcode pt, Stream stm) {
        Packet packet = 
            Singleton<PacketManager>.Instance.HandlePacketStream(pt, stm);

        if (packet != null) {
            return packet;
        }
        return null;
    }
}
