using System;

/// <summary>
/// 标记NetReceiver中处理某协议返回的方法, 及返回包的类型
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PacketHandlerAttribute : Attribute
{
    public PacketOpcode opcode;
    public Type responseType;

    public PacketHandlerAttribute(PacketOpcode opcode, Type responseType)
    {
        this.opcode = opcode;
        this.responseType = responseType;
    }
}

/// <summary>
/// 标记NetSender中的请求: 断线重连后是否重发, 等待返回时是否显示等待
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class PacketSequenceAttribute : Attribute
{
    public PacketOpcode opcode;
    public bool resend;
    public bool showWait;

    public PacketSequenceAttribute(PacketOpcode opcode, bool resend, bool showWait)
    {
        this.opcode = opcode;
        this.resend = resend;
        this.showWait = showWait;
    }
}
