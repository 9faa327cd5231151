/*
 * Loads bundled data assets through Unity's Resources system and supplies in-memory bit and byte
 * streams plus a static HTTP front end that keeps connection state per calling thread. AssetReader
 * builds an ordered list of candidate paths from the screen density bucket and the language
 * folders. It tries each path under the Data/ resources root on the UI thread and decodes some
 * top-level files when encryption is switched on. BitArrayInputStream and BitArrayOutputStream
 * read and write single bits, least significant bit first, and the writer packs whole bytes into a
 * ByteListOutputStream, which grows in 256-byte blocks. Http gives each calling thread its own
 * HttpObject from a most-recently-used list, so error queries made after Connect report that
 * thread's last attempt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace bririlin.unity.io
{


/// <summary>
/// Static-only lookup: the private constructor blocks instances, and the density index, locale and
/// file list are filled lazily on first use.
/// </summary>
public class AssetReader
{
	/// <summary>
	/// Indices into DPI_FOLDERS, from lowest to highest density; GetAccessFilesList relies on this
	/// order when it walks up from dpi_ and then back down.
	/// </summary>
	protected const int DPI_LDPI = 0;
	protected const int DPI_MDPI = 1;
	protected const int DPI_HDPI = 2;
	protected const int DPI_XHDPI = 3;

	protected readonly static string[]
		DPI_FOLDERS = new string[]
		{
			"drawable-ldpi",
			"drawable-mdpi",
			"drawable-hdpi",
			"drawable-xhdpi"
		};



	/// <summary>
	/// Callers test country_ for null to decide whether _init still has to run.
	/// </summary>
	protected static string country_ = null;
	protected static string language_ = null;



	protected static int dpi_;

	private AssetReader()
    {
    }

	private static void _init()
	{
		// Density is scaled to a 160 baseline and rounded; for example, density 1.5 gives
		// 160*1.5+0.5 = 240.5, truncated to 240, which is DPI_HDPI, and density 2.0 gives 320,
		// which is DPI_XHDPI.
		int sz = (int)(160.0f * bririlin.unity.util.DisplayMetrics.Density + 0.5f);
		if(0 <= sz && sz < 140)
			dpi_ = DPI_LDPI;
		else
		if(140 <= sz && sz < 180)
			dpi_ = DPI_MDPI;
		else
		if(190 <= sz && sz < 250)
			dpi_ = DPI_HDPI;
		else
		if(250 <= sz)
			dpi_ = DPI_XHDPI;


		java.util.JLocale loc = java.util.JLocale.GetDefault();
		language_ = java.lang.StringEx.ToLowerCase(loc.GetLanguage());
		country_ = java.lang.StringEx.ToLowerCase(loc.GetCountry());
	}

    /// <summary>
    /// Returns null when Exist reports the file absent; otherwise it wraps the fully loaded,
    /// possibly decoded bytes from GetData in a memory stream.
    /// </summary>
    public static java.io.InputStream GetInputStream(string file)
    {
		if(! Exist(file))
			return null;
		return new java.io.ByteArrayInputStream(GetData(file));
    }

    /// <summary>
    /// Opens the first candidate from GetAccessFilesList that loads, returning the raw bytes with
    /// no decoding step, unlike GetData.
    /// </summary>
    private static java.io.InputStream _getInputStream(string file)
    {
		return (java.io.InputStream)(bririlin.unity.ui.IApplication.GetCurrentApp().RunOnUiThread(new bririlin.unity.ui.IApplication.UIMethod(delegate ()
        {

			file = bririlin.common.cfg.Config.ConvertExtension(file);
			foreach(string a in GetAccessFilesList(file))
			{
				java.io.InputStream ins = _open(a);
				if(ins != null)
					return ins;
			}

			return null;
		}), true));


    }



	/// <summary>
	/// Example, assuming ConvertExtension leaves "img/a.png" unchanged, dpi_ is DPI_HDPI, there are
	/// no pack folders and the language folder is "ja": img/drawable-hdpi/ja/a.png,
	/// img/drawable-hdpi/a.png, then the same pair for xhdpi, mdpi and ldpi, and finally
	/// img/ja/a.png and img/a.png.
	/// </summary>
	public static string[] GetAccessFilesList(string file)
	{
		if(country_ == null)
			_init();

		file = bririlin.common.cfg.Config.ConvertExtension(file);
		// Splits off the directory prefix so the density and language folders can be inserted
		// between it and the file name.
		string[] sp = bririlin.unity.util.StringUtil.Split(file, "/");
		file = sp[sp.Length-1];
		string prefix = string.Empty;
		for(int n=0; n<sp.Length-1; n++)
			prefix += sp[n]+"/";

		List<string> lst = new List<string>();


		// Language pack folders come first, then the current language folder, then an empty entry
		// meaning no language folder, so inside each density a language-specific copy wins.
		List<string> langs = new List<string>();
		if(bririlin.unity.util.Language.GetLanguagePackFolders() != null)
		{
			foreach(string a in bririlin.unity.util.Language.GetLanguagePackFolders())
				langs.Add(a+"/");
		}
		langs.Add(bririlin.unity.util.Language.GetFolder()+"/");
		langs.Add(string.Empty);

		// Tries the current density and the higher ones first; the next loop then falls back to
		// lower densities, and the last loop tries paths with no density folder.
		for(int n=dpi_; n<DPI_FOLDERS.Length; n++)
		{
			foreach(string lang in langs)
				lst.Add(prefix+DPI_FOLDERS[n]+"/"+lang+file);
		}
		for(int n=dpi_-1; 0<=n; n--)
		{
			foreach(string lang in langs)
				lst.Add(prefix+DPI_FOLDERS[n]+"/"+lang+file);
		}
		foreach(string lang in langs)
			lst.Add(prefix+lang+file);

		return lst.ToArray();
	}


    private static java.io.InputStream _open(string file)
	{
		byte[] d = _getData(file);
		if(d == null)
			return null;
		return new java.io.ByteArrayInputStream(d);
	}

	/// <summary>
	/// Unloads the asset in finally, after its bytes have been read, whether the read succeeds or
	/// throws.
	/// </summary>
	private static byte[] _getData(string file)
	{
		return (byte[])(bririlin.unity.ui.IApplication.GetCurrentApp().RunOnUiThread(new bririlin.unity.ui.IApplication.UIMethod(delegate ()
        {
			UnityEngine.TextAsset ta = _getTextAsset(file);
			if(ta == null)
				return null;
			try
			{
				return ta.bytes;
			}
			finally
			{
				UnityEngine.Resources.UnloadAsset(ta);
			}
		}), true));
	}

	/// <summary>
	/// Tries the name under Data/ as given and then with its last extension removed, because Unity
	/// resource paths usually omit extensions; for example, "map/s1.bytes" tries Data/map/s1.bytes
	/// and then Data/map/s1. A load that throws falls through to the next attempt or to null.
	/// </summary>
	private static UnityEngine.TextAsset _getTextAsset(string file)
	{
		return (UnityEngine.TextAsset)(bririlin.unity.ui.IApplication.GetCurrentApp().RunOnUiThread(new bririlin.unity.ui.IApplication.UIMethod(delegate ()
        {
			string PREFIX = "Data/";

			file = bririlin.common.cfg.Config.ConvertExtension(file).Trim();

			UnityEngine.TextAsset ta = null;
			try
			{
				ta = UnityEngine.Resources.Load(PREFIX+file) as UnityEngine.TextAsset;
				if(ta != null)
					return ta;
			}
			catch(Exception)
			{}


			int ridx = file.LastIndexOf('.');
			if(ridx != -1)
				file = file.Substring(0, ridx);
			try
			{
				ta = UnityEngine.Resources.Load(PREFIX+file) as UnityEngine.TextAsset;
				if(ta != null)
					return ta;
			}
			catch(Exception)
			{}

			return null;
		}), true));
	}


	/// <summary>
	/// The first candidate from GetAccessFilesList that yields bytes wins, so density and language
	/// variants take priority over the plain path.
	/// </summary>
	public static byte[] GetData(string file)
	{
		if(country_ == null)
			_init();

		byte[] data = (byte[])(bririlin.unity.ui.IApplication.GetCurrentApp().RunOnUiThread(new bririlin.unity.ui.IApplication.UIMethod(delegate ()
		{
			foreach(string a in GetAccessFilesList(file))
			{
				byte[] d = _getData(a);
				if(d != null)
					return d;
			}

			return null;
		}), true));
		if(data == null)
			return null;

		// The checks below use the file argument as passed, not the resolved candidate, so
		// "a.bytes" found at drawable-hdpi/a.bytes still counts as a top-level .bytes file.
		if(bririlin.common.cfg.Config.DEBUG && file.Equals("save.bytes"))
			return data;

		if(file.Contains('/') || ! (file.EndsWith(".dat") || file.EndsWith(".bytes")))
			return data;

		// Decode receives the array and its result is not used, so the caller gets back the same
		// array that was passed to it.
		if(encrypt_)
			bririlin.unity.util.Encrypter.Decode(data);

		return data;
	}

	public static bool Exist(string file)
	{
		return exist(file);
	}

	/// <summary>
	/// Keys are paths from Data/filelist with the last extension stripped; an empty dictionary
	/// means no list was loaded.
	/// </summary>
	protected static Dictionary<string, bool> filelist_ = null;

	private static bool exist(string file)
	{
		// filelist_ is assigned before loading, so a missing or failing list leaves an empty
		// dictionary and the load is not attempted again.
		if(filelist_ == null)
		{
			filelist_ = new Dictionary<string, bool>();
			try
			{
				bririlin.unity.ui.IApplication ia = bririlin.unity.ui.IApplication.GetCurrentApp();
				ia.RunOnUiThread(new ThreadStart(delegate ()
				{
					UnityEngine.TextAsset ta = UnityEngine.Resources.Load("Data/filelist") as UnityEngine.TextAsset;
					if(ta != null)
					{
						string[] su = bririlin.unity.util.StringUtil.Split(ta.text, "\n");
						foreach(string w in su)
						{
							string path = w.Trim();
							if(path.Length <= 0)
								continue;

							int ridx = path.LastIndexOf('.');
							if(ridx != -1)
								path = path.Substring(0, ridx);

							filelist_[path] = true;
						}

						UnityEngine.Resources.UnloadAsset(ta);
					}
				}), true);
			}
			catch(Exception)
			{}
		}



		file = bririlin.common.cfg.Config.ConvertExtension(file).Trim();
		if(country_ == null)
			_init();

		// With no list, existence is tested by loading the exact given path, without candidate
		// expansion, and discarding the bytes.
		if(filelist_.Count == 0)
			return _getData(file) != null;

		// Example: the list line "img/a.png" is stored as "img/a", so Exist("img/a.png") misses
		// the exact key and then matches once its extension is cut off.
		if(filelist_.ContainsKey(file))
			return true;

		int ridx = file.LastIndexOf('.');
		if(ridx != -1)
		{
			file = file.Substring(0, ridx);
			if(filelist_.ContainsKey(file))
				return true;
		}

		return false;
	}

    /// <summary>
    /// encrypt_ is read on every GetData call, so the setting affects only reads made afterwards.
    /// </summary>
    public static void SetSecurity(long[] crcTable, bool encrypt)
    {
		crcTable_		= crcTable;
		encrypt_		= encrypt;
    }
	private static long[] crcTable_ = null;
	private static bool   encrypt_  = false;
}

    //--------------------------------------------------------------------------
    /// B ビットの入力ストリーム
    //--------------------------------------------------------------------------
public class BitArrayInputStream
{
	/// <summary>
	/// buf_ is the source, index_ is the current byte and bit_ (0 to 7) is the next bit within it.
	/// </summary>
	protected byte[]	buf_;
	protected int		index_;
	protected int		bit_;

	//----------------------------------------------------------------------
	/// コンストラクタ。
	//----------------------------------------------------------------------
	public BitArrayInputStream(byte[] buf)
	{
		buf_			= buf;
		bit_			= 0;
	}

	//----------------------------------------------------------------------
	/// コンストラクタ。
	//----------------------------------------------------------------------
	public BitArrayInputStream(byte[] buf, int offset)
	{
		buf_			= buf;
		index_       	= offset;
		bit_			= 0;
	}

	//----------------------------------------------------------------------
	/// 1バイト読み込みます。
	/// @return　読み込んだ値を返します。
	//----------------------------------------------------------------------
	public int Read()
	{
		if(index_ >= buf_.Length)
			return -1;

		// Bits come out least significant first; for example, byte 0x06 reads as 0,1,1,0,0,0,0,0,
		// and -1 is returned once past the last byte.
		int value = (buf_[index_] >> bit_) & 1;
		if(++bit_ >= 8)
		{
			index_++;
			bit_ = 0;
		}

        return value;
    }

	//----------------------------------------------------------------------
	/// ストリームを閉じます。
	//----------------------------------------------------------------------
	public void Close()
	{
		buf_ = null;
	}

    //--------------------------------------------------------------------------
    /// ストリームのスキップを行います。
    /// @param n スキップする数を指定します。
    /// @return  スキップされた含まれる数を返します。
    //--------------------------------------------------------------------------
	public long Skip(long n)
	{
		// Counts bits actually read, stopping early at the end of the buffer, so the result can be
		// less than n.
		long skipped = 0;
		long j = 0;

	    while (j < n)
	    {
			if(Read() == -1)
				break;

			j++;
			skipped++;
		}

		return skipped;
	}
}

/// <summary>
/// Accumulates bits in buf_ and hands each full byte to blos_; a trailing partial byte is only
/// written out by ToByteArray.
/// </summary>
public class BitArrayOutputStream
{
	//----------------------------------------------------------------------
	/// 配列を生成します。
	//----------------------------------------------------------------------
	public BitArrayOutputStream()
	{
		blos_ = new ByteListOutputStream();
	}



	protected ByteListOutputStream  blos_;
	/// <summary>
	/// buf_ holds the pending partial byte, len_ its bit count (0 to 7) and count_ the bits written
	/// since the last Reset.
	/// </summary>
	protected int                   buf_;
	protected int                   len_;
	protected int                   count_;



	//----------------------------------------------------------------------
	/// ストリームを閉じます。
	//----------------------------------------------------------------------
	public void Close()
	{
		if(blos_ != null)
			blos_.Close();
		blos_ = null;
	}

	//----------------------------------------------------------------------
	/// ストリームをリセットします。
	//----------------------------------------------------------------------
	public void Reset()
	{
		blos_.Reset();
		buf_ = len_ = count_ = 0;
	}



	//----------------------------------------------------------------------
	/// 書き込まれているバイト数を返します。
	/// @return バイト数
	//----------------------------------------------------------------------
	public int Size()
	{
		return blos_.Size();
	}

	//----------------------------------------------------------------------
	/// 書き込まれているビット数を返します。
	/// @return ビット数
	//----------------------------------------------------------------------
	public int BitCount()
	{
		return count_;
	}


	//----------------------------------------------------------------------
	/// 配列を取得します。
	/// @return 配列
	//----------------------------------------------------------------------
	public byte[] ToByteArray()
	{
		// Flushing clears the partial byte, so bits written afterwards start a new byte; for
		// example, 3 bits, then ToByteArray, then 3 more bits yields two bytes. count_ keeps
		// counting across the flush.
		if(len_ > 0)
		{
			blos_.Write(buf_);
			buf_ = len_ = 0;
		}

		return blos_.ToByteArray();
	}

	//----------------------------------------------------------------------
	/// 配列を取得します。
	/// @return 配列
	//----------------------------------------------------------------------
	public byte[] ToByteArray(int index, int length)
	{
		return ToByteArray(index, length, null);
	}
	//----------------------------------------------------------------------
	/// 配列を取得します。
	/// @return 配列
	//----------------------------------------------------------------------
	public byte[] ToByteArray(int index, int length, byte[] dst)
	{
		if(len_ > 0)
		{
			blos_.Write(buf_);
			buf_ = len_ = 0;
		}

		return blos_.ToByteArray(index, length, dst);
	}

	//----------------------------------------------------------------------
	/// １ビット出力します。
	//----------------------------------------------------------------------
	public void Write(int b)
	{
		// Places bit number len_ of the pending byte; writing 1,0,1 leaves buf_ = 5.
		buf_ |= ((b & 1) << (len_ & 0x1f));
		count_++;
		if(++len_ >= 8)
		{
			blos_.Write(buf_);
			buf_ = len_ = 0;
		}
	}



	//----------------------------------------------------------------------
	/// フラッシュします。
	//----------------------------------------------------------------------
	public void Flush()
	{}
}

/// <summary>
/// Stores bytes in 256-byte blocks; clst_ is the current block, cidx_ the offset within it and
/// count_ the total written.
/// </summary>
public class ByteListOutputStream : java.io.OutputStream
{
	protected const int BUFFER_SIZE = 256;

	public ByteListOutputStream()
	{
		_init(1);
	}

	public ByteListOutputStream(int size)
	{
		// Rounds the block count up; for example, size 600 gives (600+255)/256 = 3 blocks.
		int listNum = (size  + BUFFER_SIZE  - 1) / BUFFER_SIZE;
		_init(listNum);
	}

	protected void _init(int listNum)
	{
		list_	= java.util.JTool.MakeArray<byte[][]>(new int[]{listNum, BUFFER_SIZE});
		count_	= 0;
		clst_	= 0;
		cidx_	= 0;
	}

	protected		byte[][]	list_;
	protected       int         count_;

	protected       int         clst_;
	protected       int         cidx_;

	//----------------------------------------------------------------------
	/// ストリームを閉じます。
	//----------------------------------------------------------------------
	public override void Close()
	{
		for(int n=list_.Length-1; n>=1; n--)
			list_[n] = null;
		list_   = null;
		count_  = 0;
		clst_   = 0;
		cidx_   = 0;
	}

	//----------------------------------------------------------------------
	/// ストリームをリセットします。
	//----------------------------------------------------------------------
	public void Reset()
	{
		for(int n=list_.Length-1; n>=1; n--)
			list_[n] = null;
		// Keeps block 0, so writes after a reset reuse it without allocating.
		list_   = new byte[][]{list_[0]};
		count_  = 0;
		clst_   = 0;
		cidx_   = 0;
	}



	//----------------------------------------------------------------------
	/// 書き込まれているバイト数を返します。
	/// @return バイト数
	//----------------------------------------------------------------------
	public int Size()
	{
		return count_;
	}

	//----------------------------------------------------------------------
	/// 配列を取得します。
	/// @return 配列
	//----------------------------------------------------------------------
	public byte[] ToByteArray()
	{
		// Copies whole blocks in order and only part of the last one; for example, count_ 300
		// takes 256 bytes from block 0 and 44 from block 1.
		byte[] bary = new byte[count_];
		for(int dp=0, n=0; n<list_.Length && dp<bary.Length; n++)
		{
			byte[] b = list_[n];
			int c = bary.Length - dp;
			if(c > b.Length) c = b.Length;
			java.lang.JSystem.Arraycopy(b, 0, bary, dp, c);
			dp += c;
		}
		return bary;
	}

	//----------------------------------------------------------------------
	/// 配列を取得します。
	/// @return 配列
	//----------------------------------------------------------------------
	public byte[] ToByteArray(int index, int length)
	{
		return ToByteArray(index, length, null);
	}

	//----------------------------------------------------------------------
	/// 配列を取得します。
	/// @return 配列
	//----------------------------------------------------------------------
	public byte[] ToByteArray(int index, int length, byte[] dst)
	{
		// A supplied dst is filled from position 0 and returned.
		if(dst == null)
			dst = new byte[length];

		// Turns a byte index into a block and an offset; index 300 gives block 1, offset 44. The
		// offset applies only to the first block copied and is reset to 0 after it.
		int i = index / BUFFER_SIZE;
		int o = index % BUFFER_SIZE;

		for(int dp=0, n=i; n<list_.Length && dp<length; n++)
		{
			byte[] b = list_[n];
			int c = length - dp;
			if(c > b.Length - o)
				c = b.Length - o;
			java.lang.JSystem.Arraycopy(b, o, dst, dp, c);
			dp += c;
			o = 0;
		}

		return dst;
	}



	//----------------------------------------------------------------------
	/// バイト列を出力します。
	//----------------------------------------------------------------------
	public override void Write(byte[] b, int off, int len)
	{
		int p = off;
		while(len > 0)
		{
			// Moves to the next block only when more data arrives, so a full block leaves cidx_ at
			// 256 until the next write.
			if(cidx_ >= BUFFER_SIZE)
			{
				clst_++;
		    	cidx_   = 0;

	            if(clst_ >= list_.Length)
					_expand();
			}

			// Copies only what fits in the current block; for example, with cidx_ 250 and len 20,
			// 6 bytes go here and 14 go into the next block.
			int c = BUFFER_SIZE - cidx_;
			if(c > len)
				c = len;

			java.lang.JSystem.Arraycopy(b, p, list_[clst_], cidx_, c);
			cidx_   += c;
			count_  += c;
			len     -= c;
			p       += c;
		}
	}

	//----------------------------------------------------------------------
	/// バイト列を出力します。
	//----------------------------------------------------------------------
	public override void Write(byte[] b)
	{
		Write(b, 0, b.Length);
	}

	//----------------------------------------------------------------------
	/// 1バイト出力します。
	//----------------------------------------------------------------------
	public override void Write(int b)
	{
		if(cidx_ >= BUFFER_SIZE)
		{
			clst_++;
	    	cidx_   = 0;

            if(clst_ >= list_.Length)
				_expand();
		}

		// Only the low 8 bits of b are stored.
		list_[clst_][cidx_++]	= (byte)(b & 0xff);
		count_++;
	}

	//----------------------------------------------------------------------
	/// フラッシュします。
	//----------------------------------------------------------------------
	public override void Flush()
	{
		base.Flush();
	}

	protected void _expand()
	{
		// Grows by one block at a time and keeps the existing block references.
		byte[][] lst = new byte[list_.Length + 1][];
		java.lang.JSystem.Arraycopy(list_, 0, lst, 0, list_.Length);
		lst[lst.Length - 1] = new byte[BUFFER_SIZE];
		list_ = lst;
	}
}

public class ConnectionException : Exception
{
	public ConnectionException()
	{
	}

	public int GetStatus()
	{
		// The status is the constant -1.
		return -1;
	}
}

public class Http
{
	public const int HTTP_OK			= 0;
	public const int HTTP_NOMYMENU		= -1;
	public const int HTTP_NG			= -98;
    public const int HTTP_PERMISSION    = -99;

	protected Http()
	{
	}

	/// <summary>
	/// Pairs a thread with its HttpObject; connect_ is true while that thread is inside Connect.
	/// </summary>
	private class HttpThread
	{
		public java.lang.JThread	thread_;
		public HttpObject	http_;
		public bool			connect_;
	}

	private static HttpObject  http_   = new HttpObject(false);
	private static object	   lock_	= new object();
	/// <summary>
	/// Records ordered most recently used first; every reorder or removal happens under lock_.
	/// </summary>
	private static ArrayList	httpThreads_ = new ArrayList();

	/// <summary>
	/// Read when MakeHttp creates an HttpObject, so a change affects only connections started
	/// afterwards.
	/// </summary>
	internal static bool IsRetryEnable
	{
		get;
		set;
	}

	//--------------------------------------
	// 接続
	//--------------------------------------
	public static byte[] Connect(string url, byte[] send, bool check)
	{
		// Runs without splitting and returns only the first result array.
		return Connect(url, send, check, false)[0];
	}

	//--------------------------------------
	// 接続
	//--------------------------------------
	public static byte[][] Connect(string url, byte[] send, bool check, bool split)
	{
		HttpThread ht = MakeHttp();
		byte[][] rv;
		try
		{
			// UIスレッドチェック
			if(bririlin.common.cfg.Config.DEBUG && bririlin.unity.ui.IApplication.GetCurrentApp().CheckUiThread())
			{
				string  pm = "UIスレッドで通信が行われました。\niOS版ではフリーズします。\n"+url;
				bririlin.unity.native.BririlinPlugin.ShowToast(pm, 0);
			}
			rv = ht.http_.Connect(url, send, check, split);
		}
		finally
		{
			// Runs even when Connect throws: the record moves to the front and connect_ is
			// cleared, so the error getters find this attempt.
			lock(lock_)
			{
				httpThreads_.Remove(ht);
				httpThreads_.Insert(0, ht);
			}
			ht.connect_ = false;
		}
		return rv;
	}

	//--------------------------------------
	// 中断
	//--------------------------------------
	public static void Interrupt()
	{
		// Interrupts every record still connecting and ignores exceptions, so one failure does not
		// stop the rest.
		lock(lock_)
		{
			foreach(HttpThread ht in httpThreads_)
			{
				try
				{
					if(ht.connect_)
						ht.http_.Interrupt();
				}
				catch
				{}
			}
		}
	}

	//--------------------------------------
	// 最新エラーコード取得
	//--------------------------------------
	public static int GetErrorCode()
	{
		HttpThread ht = GetHttp();
		if(ht == null) return 0;
		return ht.http_.GetErrorCode();
	}

	//--------------------------------------
	// 最新エラーテキスト取得
	//--------------------------------------
	public static string GetErrorText()
	{
		HttpThread ht = GetHttp();
		if(ht == null) return string.Empty;
		return ht.http_.GetErrorText();
	}

	//--------------------------------------
	// 最新エラーテキスト取得2
	//--------------------------------------
	public static string GetErrorText2()
	{
		HttpThread ht = GetHttp();
		if(ht == null) return string.Empty;
		return ht.http_.GetErrorText2();
	}

	//--------------------------------------
	// エラーURL
	//--------------------------------------
	public static string GetErrorUrl()
	{
		HttpThread ht = GetHttp();
		if(ht == null) return string.Empty;
		return ht.http_.GetErrorUrl();
	}

	//--------------------------------------
	// 最新エラーコード取得
	//--------------------------------------
	public static int PopErrorCode()
	{
		HttpThread ht = GetHttp();
		if(ht == null) return 0;
		return ht.http_.PopErrorCode();
	}

	//--------------------------------------
	// 最新エラーテキスト取得
	//--------------------------------------
	public static string PopErrorText()
	{
		HttpThread ht = GetHttp();
		if(ht == null) return string.Empty;
		return ht.http_.PopErrorText();
	}

	//--------------------------------------
	// 最新エラーURL取得
	//--------------------------------------
	public static string PopErrorUrl()
	{
		HttpThread ht = GetHttp();
		if(ht == null) return string.Empty;
		return ht.http_.PopErrorUrl();
	}

	/// <summary>
	/// Reuses the calling thread's record, moving it to the front, or creates one at the front.
	/// Past 20 records, the idle record nearest the end is dropped; if every record is connecting,
	/// none is removed.
	/// </summary>
	private static HttpThread MakeHttp()
	{
		java.lang.JThread ct = java.lang.JThread.CurrentThread();
		lock(lock_)
		{
			HttpThread ht = null;
			for(int n=0; n<httpThreads_.Count; n++)
			{
				HttpThread h = (HttpThread)httpThreads_[n];
				if(h.thread_ == ct)
				{
					if(n != 0)
					{
						httpThreads_.RemoveAt(n);
						httpThreads_.Insert(0, h);
					}
					ht = h;
					break;
				}
			}

			if(ht == null)
			{
				ht = new HttpThread();
				ht.http_ = new HttpObject(IsRetryEnable);
				ht.http_.IsRetryEnable = IsRetryEnable;
				ht.thread_ = ct;
				httpThreads_.Insert(0, ht);

				if(httpThreads_.Count > 20)
				{
					for(int n=httpThreads_.Count-1; n>=0; n--)
					{
						if(! ((HttpThread)httpThreads_[n]).connect_)
						{
							httpThreads_.RemoveAt(n);
							break;
						}
					}
				}
			}

			// A fresh HttpObject for each connection, so error state from this thread's earlier
			// connections is discarded.
			ht.http_ = new HttpObject(IsRetryEnable);
			ht.connect_ = true;
			return ht;
		}
	}

	/// <summary>
	/// Prefers the calling thread's record, then the most recent idle one, then the front record; a
	/// thread that never connected therefore sees another thread's last finished connection.
	/// </summary>
	private static HttpThread GetHttp()
	{
		if(httpThreads_.Count <= 0)
			return null;

		java.lang.JThread ct = java.lang.JThread.CurrentThread();
		lock(lock_)
		{
			for(int n=0; n<httpThreads_.Count; n++)
			{
				HttpThread ht = (HttpThread)httpThreads_[n];
				if(ht.thread_ == ct)
					return ht;
			}
			for(int n=0; n<httpThreads_.Count; n++)
			{
				HttpThread ht = (HttpThread)httpThreads_[n];
				if(! ht.connect_)
					return ht;
			}

			return (HttpThread)httpThreads_[0];
		}
	}
}
}
