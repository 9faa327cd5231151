using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using rennotia;
using Xunit;

namespace Program.Tests
{
    public class NetTests
    {
        static readonly byte[] Key = System.Text.Encoding.ASCII.GetBytes("session-key");

        // A client (out of the scene, so no frame drives it) connected to a loopback socket playing the server.
        static GSNetManager Connect(out Socket server)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            GSNetManager net = new GSNetManager();
            Assert.True(net.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
            server = listener.AcceptSocket();
            listener.Stop();
            net.sessionKey = Key;
            net.StartCrypt();
            return net;
        }

        static byte[] Read(Socket socket, int len)
        {
            byte[] bytes = new byte[len];
            for (int n = 0; n < len; )
                n += socket.Receive(bytes, n, len - n, SocketFlags.None);
            return bytes;
        }

        static byte[] Frame(Cryptography.PacketCrypt crypt, PacketOpcode opcode, object message)
        {
            MemoryStream ms = new MemoryStream();
            ProtoBuf.Serializer.NonGeneric.Serialize(ms, message);
            byte[] body = ms.ToArray();
            byte[] packet = new byte[body.Length + 6];
            TypeConvertUtil.intToBytes(packet.Length, true).CopyTo(packet, 0);
            TypeConvertUtil.shortToBytes((short)opcode, true).CopyTo(packet, 4);
            crypt.EncryptSend(packet, 6);
            body.CopyTo(packet, 6);
            return packet;
        }

        static void ReceiveUntil(GSNetManager net, Func<bool> done)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!done() && DateTime.Now < end)
                net.StartReceive();
        }

        [Fact]
        public void SentPacketIsFramedAndHeaderEncrypted()
        {
            Socket server;
            GSNetManager net = Connect(out server);
            net.SendPacket(new Packet(PacketOpcode.C2GS_Mail_Read_Req, new C2GS_Mail_Read_Req { mailId = 77 }));
            net.StartSend();

            byte[] header = Read(server, 6);
            new Cryptography.PacketCrypt(Key).DecryptRecv(header, 6);
            Assert.Equal(PacketOpcode.C2GS_Mail_Read_Req, (PacketOpcode)BitConverter.ToInt16(header, 4));
            byte[] body = Read(server, BitConverter.ToInt32(header, 0) - 6);
            Assert.Equal(77, ProtoBuf.Serializer.Deserialize<C2GS_Mail_Read_Req>(new MemoryStream(body)).mailId);
            net.Disconnect();
            server.Close();
        }

        [Fact]
        public void ResponseReachesHandlerOfItsOpcodeAndUnknownOpcodeIsReported()
        {
            Socket server;
            GSNetManager net = Connect(out server);
            Cryptography.PacketCrypt crypt = new Cryptography.PacketCrypt(Key);
            Globals.Instance.MMailManager.NewMailCount = 0;
            server.Send(Frame(crypt, (PacketOpcode)0x0009, new C2GS_Mail_Read_Req { mailId = 1 }));
            server.Send(Frame(crypt, PacketOpcode.GS2C_Mail_Get_New_Num_Res, new GS2C_Mail_Get_New_Num_Res { errorCode = ErrorCodes.OK, newMailNum = 3 }));

            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                ReceiveUntil(net, () => Globals.Instance.MMailManager.NewMailCount == 3);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal(3, Globals.Instance.MMailManager.NewMailCount);
            Assert.Contains("Unhandler Opcode:0x0009", log.ToString());
            net.Disconnect();
            server.Close();
        }
    }
}
