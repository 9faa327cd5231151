using System.IO;
using Xunit;

namespace Program.Tests
{
    public class NetMessageTests
    {
        [Fact]
        public void Arc4DecryptsWhatItEncrypted()
        {
            byte[] key = System.Text.Encoding.ASCII.GetBytes("session-key");
            byte[] plain = System.Text.Encoding.ASCII.GetBytes("hot spring resort packet");
            byte[] data = (byte[])plain.Clone();
            new Cryptography.ARC4(key).Process(data, 0, data.Length);
            Assert.NotEqual(plain, data);
            new Cryptography.ARC4(key).Process(data, 0, data.Length);
            Assert.Equal(plain, data);
        }

        [Fact]
        public void MailMessageSurvivesProtobufRoundTrip()
        {
            var mail = new rennotia.Mail_Proto { mailId = 42, mailType = 3, title = "Welcome", isRead = true };
            var ms = new MemoryStream();
            ProtoBuf.Serializer.Serialize(ms, mail);
            ms.Position = 0;
            var back = ProtoBuf.Serializer.Deserialize<rennotia.Mail_Proto>(ms);
            Assert.Equal(42, back.mailId);
            Assert.Equal(3, back.mailType);
            Assert.Equal("Welcome", back.title);
            Assert.True(back.isRead);
        }
    }
}
