using System.IO;
using System.IO.Compression;
using bririlin.unity.io;
using bririlin.unity.util;
using Xunit;

namespace Program.Tests
{
    public class FrameworkSystemTests
    {
        class TestApp : bririlin.unity.ui.IApplication
        {
            public TestApp()
            {
                Awake();
            }
        }

        [Fact]
        public void RecordStoreReadsBackWhatItWroteAndRefusesAChangedRecord()
        {
            string dir = Path.Combine(Path.GetTempPath(), "fwsys-tests");
            UnityEngine.Application.persistentDataPath = dir;
            new TestApp();
            RecordStore.Setup();
            byte[] data = { 1, 2, 3, 250 };
            RecordStore.WriteRecord(3, 7, data);
            Assert.Equal(data, RecordStore.ReadRecord(3, 7));
            string file = Path.Combine(Storage.GetFolder(4), "3007");
            byte[] raw = File.ReadAllBytes(file);
            raw[raw.Length - 1] ^= 1;
            File.WriteAllBytes(file, raw);
            Assert.Throws<IllegalFileException>(() => RecordStore.ReadRecord(3, 7));
        }

        [Fact]
        public void JarInflaterReadsNamedEntryAndSaysWhenMissing()
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            using (var w = new StreamWriter(zip.CreateEntry("data/map00.map").Open()))
                w.Write("map");
            var jar = new JarInflater(ms.ToArray());
            Assert.True(jar.Exist("data/map00.map"));
            Assert.Equal("map"u8.ToArray(), jar.GetData("data/map00.map"));
            Assert.Equal(3, jar.GetSize("data/map00.map"));
            Assert.False(jar.Exist("none.txt"));
            Assert.Null(jar.GetData("none.txt"));
            Assert.Equal(-1, jar.GetSize("none.txt"));
            Assert.Null(jar.GetInputStream("none.txt"));
            jar.Close();
        }

        [Fact]
        public void EncrypterDecodesWhatItEncoded()
        {
            byte[] plain = { 1, 2, 3, 4, 5, 6, 7 };
            byte[] data = (byte[])plain.Clone();
            Encrypter.SetEncryptionKey(new byte[] { 0x5a, 0x13, 0x77 });
            try
            {
                Encrypter.Encode(data);
                Assert.NotEqual(plain, data);
                Encrypter.Decode(data);
                Assert.Equal(plain, data);
            }
            finally
            {
                Encrypter.SetEncryptionKey(new byte[1]);
            }
        }

        [Fact]
        public void RecordChecksumChangesWithData()
        {
            byte[] data = { 10, 20, 30 };
            long crc = CRC64.GetValue(data);
            Assert.Equal(crc, EncodeUtil.ByteAryToLong(EncodeUtil.LongToByteAry(crc, true), true));
            data[1]++;
            Assert.NotEqual(crc, CRC64.GetValue(data));
        }

        [Fact]
        public void StreamUtilReadsBackWhatItWrote()
        {
            var os = new java.io.ByteArrayOutputStream();
            StreamUtil.WriteInt(os, -123456);
            StreamUtil.WriteShort(os, (short)-2);
            StreamUtil.WriteLong(os, 1L << 40);
            StreamUtil.WriteFloat(os, 1.5f);
            StreamUtil.WriteString(os, "温泉");
            StreamUtil.WriteArray(os, new int[] { 7, 8 });
            byte[] bytes = os.ToByteArray();
            Assert.Equal(new byte[] { 0xff, 0xfe, 0x1d, 0xc0 }, bytes[..4]);
            var input = new java.io.ByteArrayInputStream(bytes);
            Assert.Equal(-123456, StreamUtil.ReadInt(input));
            Assert.Equal((short)-2, StreamUtil.ReadShort(input));
            Assert.Equal(1L << 40, StreamUtil.ReadLong(input));
            Assert.Equal(1.5f, StreamUtil.ReadFloat(input));
            Assert.Equal("温泉", StreamUtil.ReadString(input));
            Assert.Equal(new int[] { 7, 8 }, StreamUtil.ReadArray<int[]>(input));
            Assert.Equal(0x1234, EncodeUtil.ByteAryToShort(new byte[] { 0x34, 0x12 }, false));
        }

        [Fact]
        public void PropertySavesAndLoadsBack()
        {
            var saved = new Property(null, new int[] { 1, 2 }, new long[] { 3L }, new string[] { "name" }, new byte[][] { new byte[] { 9 } });
            var loaded = new Property(null, new int[2], new long[1], new string[1], new byte[][] { new byte[0] });
            loaded.Load(saved.ToByteArray());
            Assert.Equal(saved.ints, loaded.ints);
            Assert.Equal(saved.lngs, loaded.lngs);
            Assert.Equal(saved.strs, loaded.strs);
            Assert.Equal(saved.bins, loaded.bins);
        }

        [Fact]
        public void BitUtilJoinsSplitsAndChecksFlags()
        {
            Assert.Equal(new int[] { 3, -5 }, BitUtil.Split(BitUtil.Join(3, -5)));
            Assert.Equal(new int[] { 7, -1 }, BitUtil.Split(BitUtil.Join((short)7, (short)-1)));
            Assert.True(BitUtil.Check(0x12, 0x02));
            Assert.False(BitUtil.Check(BitUtil.Off(0x12, 0x02), 0x02));
        }

        [Fact]
        public void FastVectorKeepsOrderOnInsertAndRemove()
        {
            var v = new FastVector<string>();
            for (int i = 0; i < 12; i++) v.AddElement("e" + i);
            v.InsertElementAt("x", 1);
            v.RemoveElement("e0");
            Assert.Equal(12, v.Size());
            Assert.Equal("x", v.FirstElement());
            Assert.Equal("e11", v.LastElement());
            Assert.False(v.Contains("e0"));
            v.RemoveElementAt(0);
            Assert.Equal("e1", v.ElementAt(0));
        }
    }
}
