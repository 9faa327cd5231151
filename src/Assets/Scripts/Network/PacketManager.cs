using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

/// <summary>
/// 协议包管理: 按[PacketHandler]注册NetReceiver的处理方法, 按[PacketSequence]缓存请求
/// </summary>
public class PacketManager : Singleton<PacketManager>
{
    //等待返回时显示等待的协议
    public static int[] ShowHideRadarOpcode;
    private static Dictionary<PacketOpcode, PacketSequenceAttribute> sequences = new Dictionary<PacketOpcode, PacketSequenceAttribute>();

    private Dictionary<PacketOpcode, Type> responseTypes = new Dictionary<PacketOpcode, Type>();
    private Dictionary<PacketOpcode, HandlePacketDelegate> handlers = new Dictionary<PacketOpcode, HandlePacketDelegate>();
    private Queue<Packet> receiveQueue = new Queue<Packet>();
    private List<Packet> cacheRequestQueue = new List<Packet>();

    static PacketManager()
    {
        List<int> radar = new List<int>();
        foreach (MethodInfo method in typeof(NetSender).GetMethods())
        {
            foreach (PacketSequenceAttribute attr in method.GetCustomAttributes(typeof(PacketSequenceAttribute), false))
            {
                sequences[attr.opcode] = attr;
                if (attr.showWait)
                    radar.Add((int)attr.opcode);
            }
        }
        ShowHideRadarOpcode = radar.ToArray();
    }

    public PacketManager()
    {
        foreach (MethodInfo method in typeof(NetReceiver).GetMethods())
        {
            foreach (PacketHandlerAttribute attr in method.GetCustomAttributes(typeof(PacketHandlerAttribute), false))
            {
                responseTypes[attr.opcode] = attr.responseType;
                handlers[attr.opcode] = (HandlePacketDelegate)Delegate.CreateDelegate(typeof(HandlePacketDelegate), NetReceiver.Instance, method);
            }
        }
    }

    /// <summary>
    /// 按协议号反序列化返回包, 未注册的协议返回null
    /// </summary>
    public Packet HandlePacketStream(PacketOpcode pt, Stream stm)
    {
        Type type;
        if (!responseTypes.TryGetValue(pt, out type))
            return null;
        return new Packet(pt, ProtoBuf.Serializer.NonGeneric.Deserialize(type, stm));
    }

    public void HandlePacket(Packet pak)
    {
        Globals.Instance.MGSNetManager.HideNetWait((int)pak.m_packetType);
        cacheRequestQueue.RemoveAll(p => p.m_packetType == pak.m_packetType);
        handlers[pak.m_packetType](pak);
    }

    public void ReceivePacket(Packet pak)
    {
        receiveQueue.Enqueue(pak);
    }

    public void Update()
    {
        while (receiveQueue.Count > 0)
            HandlePacket(receiveQueue.Dequeue());
    }

    public void RequestPacket(Packet pak)
    {
        PacketSequenceAttribute attr;
        if (sequences.TryGetValue(pak.m_packetType, out attr) && attr.resend)
            cacheRequestQueue.Add(pak);
    }

    /// <summary>
    /// 重连后重发未得到返回的请求
    /// </summary>
    public void SendCacheRequestQueue()
    {
        List<Packet> queue = cacheRequestQueue;
        cacheRequestQueue = new List<Packet>();
        foreach (Packet pak in queue)
            Globals.Instance.MGSNetManager.Send(pak);
    }
}
