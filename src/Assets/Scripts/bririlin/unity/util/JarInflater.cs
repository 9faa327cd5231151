using System.IO;
using System.IO.Compression;
using System.Linq;
using bririlin.unity.io;

namespace bririlin.unity.util
{
	/// <summary>
	/// JAR(zip) アーカイブの読み込み. フォルダ名で開いたときはリソースの Data/フォルダ/ 以下から読む.</summary>
	public class JarInflater
	{
		private ZipArchive zip_;

		private string directory_;

		public JarInflater(byte[] data)
		{
			zip_ = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
		}

		public JarInflater(string directory)
		{
			directory_ = directory + "/";
		}

		/// <summary>フォルダ名で開いたときのフォルダ名 ("名前/"), アーカイブのときは null</summary>
		public string GetDirectory()
		{
			return directory_;
		}

		public bool Exist(string name)
		{
			return (zip_ != null) ? zip_.GetEntry(name) != null : AssetReader.Exist(directory_ + name);
		}

		/// <summary>エントリの内容, 無いときは null</summary>
		public byte[] GetData(string name)
		{
			if (zip_ == null)
			{
				return AssetReader.GetData(directory_ + name);
			}
			ZipArchiveEntry entry = zip_.GetEntry(name);
			if (entry == null)
			{
				return null;
			}
			using (Stream s = entry.Open())
			using (MemoryStream ms = new MemoryStream())
			{
				s.CopyTo(ms);
				return ms.ToArray();
			}
		}

		public java.io.InputStream GetInputStream(string name)
		{
			byte[] data = GetData(name);
			return (data != null) ? new java.io.ByteArrayInputStream(data) : null;
		}

		/// <summary>エントリのサイズ, 無いときは -1</summary>
		public int GetSize(string name)
		{
			byte[] data = GetData(name);
			return (data != null) ? data.Length : -1;
		}

		public string[] GetFiles()
		{
			return zip_.Entries.Where(e => e.Name.Length > 0).Select(e => e.FullName).ToArray();
		}

		public void Close()
		{
			if (zip_ != null)
			{
				zip_.Dispose();
			}
			zip_ = null;
		}
	}
}
