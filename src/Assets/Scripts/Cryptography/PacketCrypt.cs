namespace Cryptography
{
    /// <summary>
    /// 协议头加密: 发送与接收各用一个以会话密匙初始化的ARC4流
    /// </summary>
    public class PacketCrypt
    {
        readonly ARC4 sendCrypt;
        readonly ARC4 recvCrypt;

        public PacketCrypt(byte[] sessionKey)
        {
            sendCrypt = new ARC4(sessionKey);
            recvCrypt = new ARC4(sessionKey);
        }

        public void EncryptSend(byte[] data, int count)
        {
            sendCrypt.Process(data, 0, count);
        }

        public void DecryptRecv(byte[] data, int count)
        {
            recvCrypt.Process(data, 0, count);
        }
    }
}
