/*
 * Keeps one TCP connection to a game server inside a Unity component and frames packets over it.
 * BeginConnect, or the reconnect timer in FixedUpdate, starts StartConnect, which waits up to ten
 * seconds for the socket and then creates the send and receive enumerators. FixedUpdate advances
 * both once per fixed step while the state is Connected. Outgoing packets go through SendPacket
 * into a pending list, which the send enumerator drains into frames with a 6-byte header. The
 * receive enumerator reads frames back, parses them, and passes each to OnPacket and to any
 * callback that Send registered for that opcode. Subclasses supply OnEncrypt, OnDecrypt and the
 * gate on reading the next message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.IO;

public abstract class NetManager : MonoBehaviour
{
    /// <summary>
    /// Lifecycle used by FixedUpdate: only Connected pumps the enumerators, and Connecting just
    /// waits. NotConnect or ConnectFailed let the reconnect timer run while a socket object still
    /// exists.
    /// </summary>
    public enum ConnectionState
    {
        NotConnect = 0,
        Connecting,
        Connected,
        ConnectFailed
    }

    /// <summary>
    /// Seconds of non-connected time, summed from Time.deltaTime in FixedUpdate, before
    /// ReconnectServer is tried.
    /// </summary>
    public static readonly float RECONNECT_INTERVAL = 3f;
    /// <summary>
    /// Largest accepted payload length in bytes (102400), not counting the 6-byte header; a larger
    /// or non-positive length ends reception.
    /// </summary>
    public static readonly int MAX_PACKET_SIZE = 1024 * 100;

    //是否需要重新连接
    protected int reconnectCount = 0;

    //重连倒计时计数
    protected float reconnectInterval = 0;

    //连接状态标识
    protected ConnectionState m_state = ConnectionState.NotConnect;

    //发送消息Coroutine
    protected IEnumerator m_sendCoroutine = null;

    //解析消息Coroutine
    protected IEnumerator m_recvCoroutine = null;

    //服务器端口
    protected int serverPort = 0;

    /// <summary>
    /// When true, sent packets are registered with PacketManager, received ones go through
    /// ReceivePacket instead of HandlePacket, and FixedUpdate also ticks PacketManager.
    /// </summary>
    protected bool m_sequencePacket = false;

    /// <summary>
    /// Frame time spent waiting for the socket in StartConnect, compared against a 10-second limit.
    /// </summary>
    private float m_connectingTime = 0;

    /// <summary>
    /// Caller's connect callback from BeginConnect. It is kept after failed attempts so a later
    /// reconnect can still report to it, and cleared after the first Connected report.
    /// </summary>
    protected NetDelegate m_connectDoneDelegate = null;

    //消息回调字典
    public Dictionary<int, RevCallBack> revCallBackDic = new Dictionary<int, RevCallBack>();

    /// <summary>
    /// Disconnect clears this together with isEncryptProtol.
    /// </summary>
    protected Cryptography.PacketCrypt packetCrypt;

    //是否加密协议
    [HideInInspector()]
    public bool isEncryptProtol = false;

    protected string serverHost = String.Empty;

    //socket 实例化对象
    private Socket m_socket = null;

    /// <summary>
    /// 获取或设置 会话密匙
    /// </summary>
    /// <value>
    /// The session key.
    /// </value>
    public byte[] sessionKey
    {
        get;
        set;
    }

    private bool once = true;

    /// <summary>
    /// Called on each outgoing frame just before its payload is copied in, so only the 6 header
    /// bytes hold data at that point; any change past offset 6 is overwritten.
    /// </summary>
    public abstract void OnEncrypt(byte[] data);

    /// <summary>
    /// Called on each received 6-byte header before its length and opcode are read; the payload is
    /// not passed through here.
    /// </summary>
    public abstract void OnDecrypt(byte[] data);

    /// <summary>
    /// Gate checked before every header read. When it is false, the receive loop reads nothing and
    /// still counts toward its per-step limit.
    /// </summary>
    public abstract bool BeCanGetNextMessage();

    void OnDestroy()
    {
        // Closes the socket so the connection does not outlive the component.
        Disconnect();

    }

   bool ShowUI = false;

    /// <summary>
    /// Runs the network on Unity's fixed step. While Connected, it resumes the receive enumerator
    /// and then the send enumerator, once each; otherwise it counts toward the next reconnect
    /// attempt. The early return on a null socket means that after Disconnect, no automatic
    /// reconnect happens until BeginConnect is called again.
    /// </summary>
    public virtual void FixedUpdate()
    {
        if (!IsValidate()) return;

        if (m_state == ConnectionState.Connected)
        {
            try
            {
                m_recvCoroutine.MoveNext();

                m_sendCoroutine.MoveNext();
                if (m_sequencePacket)
                    PacketManager.Instance.Update();
            }
            catch (Exception e)
            {
                // Any exception from the enumerators drops the state to NotConnect, which starts
                // the reconnect timer on the next step. 4096 is the same wait id that StartConnect
                // hides on success.
                Globals.Instance.MGSNetManager.ShowNetWait(4096);
                MWDebug.LogError(e.ToString());
                m_state = ConnectionState.NotConnect;
                Debug.Log("ConnectionState.NotConnect" + m_state);
            }
        }
        else if (m_state != ConnectionState.Connecting)
        {
            reconnectInterval += Time.deltaTime;
            // Example: with a 0.02 s fixed step, about 150 steps pass before ReconnectServer runs,
            // and then the counter restarts from 0.
            if (reconnectInterval >= RECONNECT_INTERVAL)
            {
                reconnectInterval = 0;
                ReconnectServer();
            }
        }
    }

    protected virtual void OnPacket(Packet pak)
    {
        // Routes each parsed packet to PacketManager: buffered through ReceivePacket in sequence
        // mode, handled at once otherwise.
        Debug.Log("Receive Packet: " + pak.m_packetType);
       
        if (m_sequencePacket)
            PacketManager.Instance.ReceivePacket(pak);
        else
            PacketManager.Instance.HandlePacket(pak);
    }

    /// <summary>
    /// Marks the state Connecting before StartConnect runs, so FixedUpdate neither pumps the
    /// enumerators nor schedules a reconnect while the attempt is in flight.
    /// </summary>
    protected IEnumerator DoConnect(NetDelegate _dele = null)
    {
        m_connectingTime = 0f;

        m_state = ConnectionState.Connecting;
        StartCoroutine(StartConnect(serverHost, serverPort, _dele));
        
        yield return 0;
    }

    /// <summary>
    /// 发起连接请求必须实现该方法.
    /// </summary>
    public void BeginConnect(string host, int port, NetDelegate dele = null)
    {
        serverHost = host;
        serverPort = port;
        m_connectDoneDelegate = dele;
        // Host, port and callback are stored even when a connection is already active or pending;
        // a new attempt starts here only from NotConnect.
        if (m_state == ConnectionState.NotConnect)
        {
            StartCoroutine(DoConnect((state) => {
                ConnectedDoneProc(state);
            }));
        }
    }

    protected virtual void ReconnectServer()
    {
        // Tears down the old socket first, which also clears encryption state, then reconnects to
        // the stored host and port. The subclass hook runs before the caller's callback.
        Disconnect();

        Debug.Log("[Reconnect:]Request reconnect the server: " + serverHost + " port: " + serverPort);

        StartCoroutine(DoConnect((state) => {
            ReconnectDoneProc(state);
            ConnectedDoneProc(state);
        }));
    }

    private void ConnectedDoneProc(ConnectionState state)
    {
        Debug.Log("do ConnectedDoneProc");
        if (m_connectDoneDelegate != null) {
            Debug.Log("do connect done delegate before" + state);
            m_connectDoneDelegate(state);
            Debug.Log("do connect done delegate" + state);

            // Failures keep the delegate, so every retry reports to it until one succeeds.
            if (state == ConnectionState.Connected) {
                m_connectDoneDelegate = null;
            }
        }
    }

    /// <summary>
    /// Hook for subclasses, called with the result of each reconnect attempt before
    /// ConnectedDoneProc.
    /// </summary>
    protected virtual void ReconnectDoneProc(ConnectionState state)
    {

    }

    /// <summary>
    /// Disconnect this instance.
    /// </summary>
    public void Disconnect()
    {
        Close();

        // With m_socket now null, IsValidate is false and FixedUpdate stops, including its
        // reconnect timer.
        m_state = ConnectionState.NotConnect;

        //encryption
        isEncryptProtol = false;
        packetCrypt = null;
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="pak">Pak.</param>
    /// <param name="callBack">Call back.</param>
    public void Send(Packet pak, RevCallBack callBack = null)
    {
        // Queues the packet first; with sequencing on, PacketManager also records the request. A
        // callback is stored under the packet's opcode and replaces any earlier one for that
        // opcode.
        SendPacket(pak);
        if (m_sequencePacket)
            PacketManager.Instance.RequestPacket(pak);

        if (callBack != null)
            revCallBackDic[(int)pak.m_packetType] = callBack;
    }

    /// <summary>
    /// 返回连接装填
    /// </summary>
    public ConnectionState State
    {
        get { return m_state; }
    }

    public bool Connected
    {
        get { return m_state == ConnectionState.Connected; }
    }

    /// <summary>
    /// Shutdown and close errors are only logged. The reference is dropped in every case, so the
    /// next connect starts from a new socket.
    /// </summary>
    public void Close()
    {
        try
        {
            if (m_socket != null)
            {
                m_socket.Shutdown(SocketShutdown.Both);
                m_socket.Close();
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("m_socket.Shutdown Exception:" + ex.Message);
        }
        

        m_socket = null;
    }

    /// <summary>
    /// Completes the asynchronous connect started in StartConnect. A failure is only logged,
    /// because StartConnect judges success by polling m_socket.Connected.
    /// </summary>
    private void OnEndConnect(IAsyncResult ar)
    {
        if (m_socket != null)
        {
            try { m_socket.EndConnect(ar); } catch (Exception ex) { Debug.LogWarning("m_socket.EndConnect Exception:" + ex.Message); }
        }

    }

    public void OnAPPBePasued()
    {
        // Stops packet pumping in FixedUpdate; since the socket reference remains, the reconnect
        // timer then starts counting toward ReconnectServer.
        m_state = ConnectionState.ConnectFailed;
    }

    /// <summary>
    /// 开始连接服务器
    /// </summary>
    /// <returns>The connect.</returns>
    /// <param name="host">Host.</param>
    /// <param name="port">Port.</param>
    public IEnumerator StartConnect(string host, int port, NetDelegate del)
    {
        m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        if (m_socket == null)
        {
            m_state = ConnectionState.ConnectFailed;
            Debug.LogWarning(" create socket failed");
            yield return 0;
            yield break;
        }
        // NoDelay turns off Nagle batching so small frames go out at once; with linger off, Close
        // returns without waiting for unsent data.
        m_socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, 1);
        m_socket.LingerState = new LingerOption(false, 0);
        IAsyncResult ar = null;
        try
        {
             ar= m_socket.BeginConnect(host, port, new AsyncCallback(OnEndConnect), null);

        }
        catch (Exception ex)
        {
            Debug.LogError("m_socket.BeginConnect Exception:"+ex.Message);
        }
       
        m_connectingTime = 0;
        // Polls once per frame for up to 10 seconds of summed deltaTime; if BeginConnect threw,
        // the loop simply waits out the timeout.
        while (m_socket.Connected == false && m_connectingTime < 10f)
        {
            m_connectingTime += Time.deltaTime;
            m_state = ConnectionState.Connecting;
            yield return 0;
        }

        if (m_socket != null && m_socket.Connected)
        {
            m_state = ConnectionState.Connected;
            // The enumerators are created but not started here; FixedUpdate advances them with
            // MoveNext.
            m_sendCoroutine = StartSendIE();
            m_recvCoroutine = StartReceiveIE();
            Globals.Instance.MGSNetManager.HideNetWait(4096);
            Debug.LogWarning(" m_socket Connected sucess");

        }
        else
        {           
            Debug.Log(" m_socket Connected failed  "+host);
            m_state = ConnectionState.ConnectFailed;
            ShowUI = true;
        }

        // The callback gets the final state, Connected or ConnectFailed, on both paths.
        if (del != null)
        {
            Debug.Log(" m_socket Connected sucess and do del  " + host);
            del(m_state);
        }

    }

    /// <summary>
    /// Blocking variant: IPAddress.Parse accepts only a numeric address, and its exceptions are
    /// outside the try. Unlike StartConnect, it does not create the send and receive enumerators
    /// that FixedUpdate advances.
    /// </summary>
    public bool Connect(string host, int port)
    {
        IPEndPoint endpoint = new IPEndPoint(IPAddress.Parse(host), port);

        m_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        if (m_socket == null)
        {
            m_state = ConnectionState.ConnectFailed;
            Debug.LogWarning(" create socket failed");
            return false;
        }

        m_socket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, 1);
        m_socket.LingerState = new LingerOption(false, 0);

        try
        {
            m_socket.Connect(endpoint);
        }
        catch (Exception ex)
        {
            Debug.LogError("m_socket.BeginConnect Exception:" + ex.Message);
        }

        m_state = ConnectionState.Connecting;

        if (m_socket != null && m_socket.Connected)
        {
            m_state = ConnectionState.Connected;
            Globals.Instance.MGSNetManager.HideNetWait(4096);
            
            Debug.LogWarning(" m_socket Connected sucess");
            return true;
        }
        else
        {
            Debug.LogWarning(" m_socket Connected failed  " + host);
            m_state = ConnectionState.ConnectFailed;
            ShowUI = true;
            return false;
        }

    }

    /// <summary>
    /// 开始服务器消息接收
    /// </summary>
    /// <returns>The receive.</returns>
    public IEnumerator StartReceiveIE()
    {
        while (m_socket == null)
        {
            yield return 0;
        }

        //协议体
        byte[] header = new byte[2 + 2 + 2];
        // Header layout: bytes 0-3 hold the frame length in little-endian order, counting the 6
        // header bytes, and bytes 4-5 hold the little-endian opcode.
        int[] headInt = new int[4];

        int tProcessedPacket = 0;

        while (true)
        {
            // Poll with a 1-microsecond timeout only checks whether data is waiting; when none is,
            // the enumerator yields until the next step.
            if (m_socket.Connected && m_socket.Poll(1, SelectMode.SelectRead))
            {
                //读取协议头
                if (BeCanGetNextMessage() && ForceReadByte(header, header.Length))
                {
                    //解密协议头
                    OnDecrypt(header);

                    headInt[0] = (header[0] & 0xFF);
                    headInt[1] = ((header[1] << 8) & 0xFF00);
                    headInt[2] = ((header[2] << 16) & 0xFF0000);
                    // Masking the top byte with 0x7F clears the sign bit, so the assembled length
                    // is never negative.
                    headInt[3] = ((header[3] << 24) & 0x7F000000);

                    int nSiz = headInt[0] | headInt[1] | headInt[2] | headInt[3];
                    // Example: header bytes 0x10 0x00 0x00 0x00 give nSiz 16 and a 10-byte
                    // payload; a length of 6 or less gives size <= 0 and is rejected.
                    int size = nSiz - 2 - 2 - 2;
                    if (size <= 0 || size > MAX_PACKET_SIZE)
                    {
                        Globals.Instance.Is_NextFlagRestart = true;
                        // Ending the enumerator means later MoveNext calls return false and
                        // nothing more is read on this connection; Is_NextFlagRestart is set on
                        // Globals first.
                        yield break;
                    }

                    //数据包
                    PacketOpcode type = (PacketOpcode)(header[4] | (header[5] << 8));
                    byte[] bytes = new byte[size];

                    //读取数据包
                    if (ForceReadByte(bytes, size))
                    {
                        Packet pak = Packet.Parse(type, new MemoryStream(bytes));
                        if (pak != null)
                        {
                            OnPacket(pak);
                            // Every callback whose key equals the packet's opcode runs after
                            // OnPacket. Nothing here removes an entry, so it keeps firing for
                            // later packets of that opcode until Send replaces it.
                            foreach (int key in revCallBackDic.Keys)
                            {
                                if (key == (int)pak.m_packetType)
                                {
                                    revCallBackDic[key]();
                                }
                            }
                        }
                        else
                        {
                            Debug.LogError("Unhandler Opcode:0x" + ((int)type).ToString("X4"));
                        }
                    }
                }
                // Allows at most six loop passes per resumption, counting passes where the gate or
                // a read failed, so one FixedUpdate handles no more than six frames.
                if (++tProcessedPacket > 5)
                {
                    tProcessedPacket = 0;
                    yield return null;
                }
            }
            else
            {
                tProcessedPacket = 0;
                yield return null;
            }
        }
    }

    //协议头
    private byte[] header = new byte[2 + 2 + 2];
    /// <summary>
    /// State for StartReceive, separate from the locals that StartReceiveIE uses.
    /// </summary>
    private int[] headInt = new int[4];

    private int tProcessedPacket = 0;

    /// <summary>
    /// 开始服务器消息接收
    /// </summary>
    public void StartReceive()
    {
        // Reads at most one frame per call, with the same header layout and size check as
        // StartReceiveIE; a null socket is logged and skipped.
        if (m_socket == null)
        {
            Debug.LogError("receive message error,socket is null!");
            return;
        }

        if (m_socket.Connected && m_socket.Poll(1, SelectMode.SelectRead))
        {
            #region 读取协议头
            if (BeCanGetNextMessage() && ForceReadByte(header, header.Length))
            {
                //解密协议头
                OnDecrypt(header);

                headInt[0] = (header[0] & 0xFF);
                headInt[1] = ((header[1] << 8) & 0xFF00);
                headInt[2] = ((header[2] << 16) & 0xFF0000);
                headInt[3] = ((header[3] << 24) & 0x7F000000);

                int nSiz = headInt[0] | headInt[1] | headInt[2] | headInt[3];
                int size =nSiz- 2 - 2 - 2;
                if (size <= 0 || size > MAX_PACKET_SIZE)
                {
                    Globals.Instance.Is_NextFlagRestart = true;
                    return;
                }

                //数据包
                PacketOpcode type = (PacketOpcode)(header[4] | (header[5] << 8));
                byte[] bytes = new byte[size];
                #endregion

                //读取数据包
                if (ForceReadByte(bytes, size))
                {
                    Packet pak = Packet.Parse(type, new MemoryStream(bytes));
                    #region 解析数据包

                    if (pak != null)
                    {
                        OnPacket(pak);
                        foreach (int key in revCallBackDic.Keys)
                        {
                            if (key == (int)pak.m_packetType)
                            {
                                revCallBackDic[key]();
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("Unhandler Opcode:0x" + ((int)type).ToString("X4"));
                    }
                    #endregion
                }
            }

            // Each call returns after one frame either way; this counter only goes 1, 2 and back
            // to 0 across readable calls.
            if (++tProcessedPacket > 1)
            {
                tProcessedPacket = 0;
                return;
            }
        }
        else
        {
            tProcessedPacket = 0;
            return;
        }
    }


    /// <summary>
    /// 强行读满指定长度字节
    /// </summary>
    /// <returns>The read byte.</returns>
    /// <param name="bytes">Bytes.</param>
    /// <param name="len">Length.</param>
    bool ForceReadByte(byte[] bytes, int len)
    {
        int cnt = 0;
        // Caps Receive calls at 1024 per request. With a blocking socket each call waits for data,
        // and a return of 0 after the peer closes adds nothing, so the cap is what ends the loop.
        int iCntSend = 1024;
        try
        {

            // A zero length returns true at once, since cnt already equals len.
            if (len < 0)
            {
                Debug.LogWarning("ForceReadByte len < 0 Close this socket!");
                return false;
            }

            while (cnt < len && m_socket.Connected && iCntSend-- > 0)
            {
                cnt += m_socket.Receive(bytes, cnt, len - cnt, SocketFlags.None);
            }

            // Hitting the cap without a full read closes the socket but keeps the reference, so
            // IsValidate stays true and FixedUpdate's reconnect timer takes over from NotConnect.
            if (iCntSend <= 0 && cnt < len)
            {
                m_socket.Close();
                m_state = ConnectionState.NotConnect;
                Debug.LogWarning("ForceReadByte 1024 Close this socket! Current Length need read<" + len + "> has been read<" + cnt + ">");
            }

            if (cnt == len)
            {
                return true;
            }
            else return false;

        }

        catch (Exception ex)
        {
            Debug.LogWarning("ForceReadByte Exception:" + ex.Message);
            // Exceptions mark the connection lost and report a failed read instead of reaching the
            // receive loop.
            m_state = ConnectionState.NotConnect;
            return false;
        }

    }

    MemoryStream ms = null;

    /// <summary>
    /// 发送消息实现
    /// </summary>
    /// <returns>The send I.</returns>
    public IEnumerator StartSendIE()
    {
        // This local stream is reused for every packet and hides the ms field, which only
        // StartSend uses.
        MemoryStream ms = new MemoryStream();
         
        while (true)
        {
            Debug.Log("sending...");
            // Idles while disconnected or while nothing is queued; otherwise one packet is framed
            // and sent per resumption.
            while (Connected == false || m_pendingSendQueue.Count == 0)
            {

                yield return new WaitForSeconds(0.5f);
            }

            Packet pak = m_pendingSendQueue[0];
            m_pendingSendQueue.RemoveAt(0);

            ms.SetLength(0);
            if (NetSender.GetSendData(ms, pak) == false)
            {
                Debug.Log("The Protobuf serializer is error!");
                yield return 0;
            }

            int size = (int)ms.Length;

            // The length field counts the header too; for example, a 20-byte serialized payload
            // gives size 26.
            size += 2+2+2;          //size,opcode

            byte[] protobuf = new byte[size];
            byte[] headBytes = TypeConvertUtil.intToBytes(size, true);

            protobuf[0] = headBytes[0];
            protobuf[1] = headBytes[1];
            protobuf[2] = headBytes[2];
            protobuf[3] = headBytes[3];

            Int16 opcode = (Int16)pak.m_packetType;
            byte[] bytes = TypeConvertUtil.shortToBytes(opcode, true);
            protobuf[4] = bytes[0];
            protobuf[5] = bytes[1];

            //encrypt
            OnEncrypt(protobuf);

            if (pak.m_packetType == PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ)
            {
                Debug.Log("[NetManager]: Prepare send the login packet 3");
            }

            // Rewinds the serialized stream and copies the whole payload to offset 6, right after
            // the header.
            ms.Position = 0;
            ms.Read(protobuf, 6, (int)ms.Length);

            if (protobuf != null)
            {
                m_socket.Send(protobuf);
            }
            else {
                Debug.LogError("[NetManager]: protobuf is Error ");
            }

            // After a reconnect request is sent, the loop pauses before sending the next queued
            // packet.
            if (pak.m_packetType == PacketOpcode.C2GS_RECONNECT_REQ)
            {
                yield return new WaitForSeconds(1.5f);
            }
        }
    }

    public void StartSend()
    {
        // Per-call counterpart of StartSendIE: sends at most one queued packet, and leaves the
        // queue untouched when it is empty or the state is not Connected.
        if (ms == null) ms = new MemoryStream();

        if (m_pendingSendQueue.Count == 0)
        {
            return;
        }

        if (!Connected)
        {
            return;
        }
       
        Packet pak = m_pendingSendQueue[0];
        m_pendingSendQueue.RemoveAt(0);

        ms.Position = 0;
        ms.SetLength(0);
        // A serialization failure drops the packet, since it was already removed from the queue.
        if (NetSender.GetSendData(ms, pak) == false)
        {
            Debug.Log("The Protobuf serializer is error!");
            return;
        }

        int size = (int)ms.Length;

        size += 2 + 2 + 2;

        byte[] protobuf = new byte[size];
        byte[] headBytes = TypeConvertUtil.intToBytes(size, true);

        protobuf[0] = headBytes[0];
        protobuf[1] = headBytes[1];
        protobuf[2] = headBytes[2];
        protobuf[3] = headBytes[3];

        Int16 opcode = (Int16)pak.m_packetType;
        byte[] bytes = TypeConvertUtil.shortToBytes(opcode, true);
        protobuf[4] = bytes[0];
        protobuf[5] = bytes[1];

        if (pak.m_packetType == PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ)
        {
            Debug.LogWarning("[NetManager]: Prepare send the login packet 2");
        }

        //encrypt
        OnEncrypt(protobuf);

        if (pak.m_packetType == PacketOpcode.C2GS_LOGIN_GAME_SERVER_REQ)
        {
            Debug.LogWarning("[NetManager]: Prepare send the login packet 3");
        }

        ms.Position = 0;
        ms.Read(protobuf, 6, (int)ms.Length);
        m_socket.Send(protobuf);
    }

    /// <summary>
    /// Packets are sent in list order from index 0; only reconnect requests jump the line.
    /// </summary>
    private List <Packet> m_pendingSendQueue = new List<Packet>();
    /// <summary>
    /// 压入发送消息队列
    /// </summary>
    public void SendPacket(Packet pak)
    {

        // Opcodes listed in PacketManager.ShowHideRadarOpcode raise the wait indicator, using the
        // opcode number as its id.
        if (Array.IndexOf(PacketManager.ShowHideRadarOpcode, (int)pak.m_packetType) != -1)
        {
            Globals.Instance.MGSNetManager.ShowNetWait((int)pak.m_packetType);
        }
        if (pak.m_packetType == PacketOpcode.C2GS_RECONNECT_REQ)
        {
            // Two reconnect requests queued in a row end up in reverse order, since each is
            // inserted at the front.
            m_pendingSendQueue.Insert(0, pak);
        }
        else {
            Debug.Log("sendmsg add " + m_pendingSendQueue.Count);
            m_pendingSendQueue.Add(pak);
        }
        
    }

    /// <summary>
    /// 判断连接是否有效
    /// </summary>
    public bool IsValidate()
    {
        // True whenever a socket object exists, connected or not; FixedUpdate uses it to decide
        // whether to run at all.
        return m_socket != null;
    }


    /// <summary>
    /// Receives the state after a connect attempt finishes.
    /// </summary>
    public delegate void NetDelegate(ConnectionState state);
    /// <summary>
    /// Callback with no arguments, run when a packet of the opcode it was registered for arrives.
    /// </summary>
    public delegate void RevCallBack();
}
