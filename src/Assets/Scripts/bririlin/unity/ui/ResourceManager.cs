/*
 * Loads images, SEB data and sounds named by list files inside a jar, which can come from bytes, a
 * directory or a record store record, and keeps them in index-addressed arrays. LoadReady reads
 * each type's list file into list_ and totals loadNum_. LoadStart then calls LoadContext.LoadStep
 * on the UI thread again and again until all entries are done. It then reorders the results by
 * optional tab-prefixed indices, loads optimization files and registers image atlases. loaded_
 * marks the first pass as complete; a later LoadStart only loads entries that begin with "../" or
 * "..\". Dispose and the image Use/Unuse methods spread their per-element work over UI-thread
 * calls through StartAsyncTask.
 */
namespace bririlin.unity.ui
{

using java.io;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.io;
using bririlin.unity.util;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リソースマネージャ.</summary>
public class ResourceManager
{
	/// <summary>
	/// Each extension's position equals the matching SOUND_* value. LoadStep picks as format the
	/// index of the first extension that the lowercased file name ends with.
	/// </summary>
	private static readonly string[] SOUND_EXT = new string[]{"mld", "mmf", "spf", "mid", "wav", "jet", "ogg"};

	/// <summary>イメージリソースの定数</summary>
	public const int RES_IMAGE = 0;

	/// <summary>ＳＥＢリソースの定数</summary>
	public const int RES_SEB = 1;

	/// <summary>サウンドリソースの定数</summary>
	public const int RES_SOUND = 2;

	/// <summary>編集者ｸﾞﾙｰﾌﾟﾘｿｰｽの定数</summary>
	public const int RES_FIGURE = 3;

	/// <summary>ｱｸｼｮﾝﾃｰﾌﾞﾙﾘｿｰｽの定数</summary>
	public const int RES_ACT_TABLE = 4;

	/// <summary>ﾃｸｽﾁｬﾘｿｰｽの定数</summary>
	public const int RES_TEXTURE = 5;

	/// <summary>ｱｸｼｮﾝｸﾞﾙｰﾌﾟﾘｿｰｽの定数</summary>
	public const int RES_GROUP = 6;

	/// <summary>
	/// These values are positions in SOUND_EXT; LoadSound(string, int) only builds a sound for
	/// SOUND_OGG.
	/// </summary>
	private const int SOUND_MLD = 0;

	private const int SOUND_MMF = 1;

	private const int SOUND_SPF = 2;

	private const int SOUND_MIDI = 3;

	private const int SOUND_WAVE = 4;

	private const int SOUND_JET = 5;

	private const int SOUND_OGG = 6;

	/// <summary>イメージリソースの配列</summary>
	public Image[] img;

	/// <summary>ＳＥＢリソースの配列</summary>
	public Seb[] seb;

	/// <summary>サウンドリソースの配列</summary>
	public SoundBase[] sound;

	/// <summary>
	/// Holds one trimmed entry array per RES_* type. After the first LoadStart, each array is
	/// reindexed by its tab-prefixed numbers and may contain null gaps.
	/// </summary>
	public string[][] list_;

	/// <summary>
	/// Holds one list file name per RES_* type: the LIST_FILE defaults, replaced by any non-null
	/// constructor argument. An empty name makes LoadReady skip that type.
	/// </summary>
	protected string[] listFile_;

	/// <summary>
	/// Set to "Data/" plus the jar directory only when the jar reports one; it is the path prefix
	/// for sound files.
	/// </summary>
	protected string directory_;

	/// <summary>
	/// Sum of the entry counts of all list files. It is the denominator of GetProgLevel.
	/// </summary>
	protected int loadNum_;

	/// <summary>
	/// Counts processed entries, including entries skipped by CheckFileEffective and entries whose
	/// load failed.
	/// </summary>
	protected int loadCnt_;

	/// <summary>
	/// Set true at the end of LoadStart and reset by _init. It switches LoadReady to a no-op and
	/// LoadStart to its second-pass behaviour.
	/// </summary>
	protected bool loaded_;

	// ローディングしたレコードID
	protected int rsId_ = -1;

	// ローディングしたレコードID
	protected int rcId_ = -1;

	/// <summary>
	/// A SetName bit mask: bit 1 names images, bit 2 names SEB and bit 4 names sounds after their
	/// file. The default 255 sets all three.
	/// </summary>
	protected int recordNameBits_ = 255;

	/// <summary>使用するＪＡＲの中のリンクファイル名</summary>
	private static readonly string[] LIST_FILE = new string[]{"img.inf", "seb.inf", "snd.inf", "fig.inf", "act.inf", "tex.inf", "grp.inf"};

	/// <summary>
	/// Pairs a record store id and record id with the jar opened from that record. Used by
	/// OpenJarCache.
	/// </summary>
	private struct JarCache
	{
		public int RsId;

		public int RcId;

		public bririlin.unity.util.JarInflater Jar;


		public JarCache(int rsId, int rcId, bririlin.unity.util.JarInflater jar)
		{
			RsId = rsId;
			RcId = rcId;
			Jar = jar;
		}
	}

	/// <summary>JAR常駐用のキャッシュ</summary>
	private static List<ResourceManager.JarCache> jarCache_ = new List<ResourceManager.JarCache>();

	/// <summary>ロード処理を行う最低限の時間の設定</summary>
	private static int yieldTime_ = 150;

	/// <summary>
	/// ロード処理を行う最低限の時間の設定・取得プロパティ.</summary>
	/// <remarks>
	/// 値が小さいと待ち時間が大きくなります。大きすぎると0フレームでロードが終わる事があります。</remarks>
	public static int YieldTime
	{
		get
		{
			return yieldTime_;
		}

		set
		{
			yieldTime_ = value;
		}
	}


	/// <summary>
	/// バイナリ配列からイメージ情報を読み込んで取得します.
	/// </summary>
	/// <param name="src">バイナリ配列</param>
	/// <param name="format">ピクセルフォーマット</param>
	/// <exception cref="Exception">イメージが不当な場合にスローされます</exception>
	/// <returns>イメージ</returns>
	public static Image LoadImage(byte[] src, Image.Format format = Image.Format.Default, Image.Filter filterMode = Image.Filter.Default)
	{
		return Image.Load(src, format, filterMode);
	}


	/// <summary>
	/// ストリームからイメージ情報を読み込んで取得します.
	/// </summary>
	/// <param name="stream">バイナリ配列</param>
	/// <param name="format">ピクセルフォーマット</param>
	/// <exception cref="Exception">イメージが不当な場合にスローされます</exception>
	/// <returns>イメージ</returns>
	public static Image LoadImage(InputStream stream, Image.Format format = Image.Format.Default, Image.Filter filterMode = Image.Filter.Default)
	{
		return Image.Load(stream, format, filterMode);
	}


	/// <summary>
	/// バイナリ配列からSebami情報を読み込んで取得します.
	/// </summary>
	/// <param name="src">バイナリ配列</param>
	/// <returns>Sebami</returns>
	public static Seb LoadSeb(byte[] src)
	{
		return new Seb(src);
	}


	/// <summary>
	/// ストリームからSebami情報を読み込んで取得します.
	/// </summary>
	/// <param name="stream">バイナリ配列</param>
	/// <returns>Sebami</returns>
	public static Seb LoadSeb(InputStream stream)
	{
		return new Seb(stream);
	}


	/// <summary>
	/// バイナリ配列からサウンド情報を読み込んで取得します.
	/// </summary>
	/// <param name="src">バイナリ配列</param>
	/// <param name="format">サウンドフォーマット</param>
	/// <exception cref="Exception">サウンドが不当な場合にスローされます</exception>
	/// <returns>サウンド</returns>
	public static SoundBase LoadSound(byte[] src, int format)
	{
		// Always throws; sounds can only be built through the file-name overload.
		throw new Exception("loadSound:バイナリからのロードは対応していません。");
	}


	/// <summary>
	/// ストリームからサウンド情報を読み込んで取得します.
	/// </summary>
	/// <param name="stream">バイナリ配列</param>
	/// <param name="format">サウンドフォーマット</param>
	/// <exception cref="Exception">サウンドが不当な場合にスローされます</exception>
	/// <returns>サウンド</returns>
	public static SoundBase LoadSound(InputStream stream, int format)
	{
		throw new Exception("loadSound:ストリームからのロードは対応していません。");
	}


	/// <summary>
	/// サウンドファイル名からサウンド情報を読み込んで取得します.
	/// </summary>
	/// <param name="file">サウンドファイル名</param>
	/// <param name="format">サウンドフォーマット</param>
	/// <exception cref="Exception">サウンドが不当な場合にスローされます</exception>
	/// <returns>サウンド</returns>
	public static SoundBase LoadSound(string file, int format)
	{
		file = Config.ConvertExtension(file);
		SoundBase soundBase = null;
		// Only SOUND_OGG produces a sound; any other format returns null.
		switch (format)
		{
			case SOUND_OGG:
				soundBase = SoundOGG.Load(file);
				break;
		}
		return soundBase;
	}


	/// <summary>
	/// コンストラクタ ロードするリソースファイル名を引数で指定します
	/// </summary>
	public ResourceManager(string imgList = null, string sebList = null, string sndList = null, string figList = null, string actList = null, string texList = null, string grpList = null)
	{
		// Copies the defaults so per-instance overrides leave the static LIST_FILE unchanged.
		listFile_ = new string[LIST_FILE.Length];
		JSystem.Arraycopy(LIST_FILE, 0, listFile_, 0, LIST_FILE.Length);
		if (imgList != null)
			listFile_[RES_IMAGE] = imgList;
		if (sebList != null)
			listFile_[RES_SEB] = sebList;
		if (sndList != null)
			listFile_[RES_SOUND] = sndList;
		if (figList != null)
			listFile_[RES_FIGURE] = figList;
		if (actList != null)
			listFile_[RES_ACT_TABLE] = actList;
		if (texList != null)
			listFile_[RES_TEXTURE] = texList;
		if (grpList != null)
			listFile_[RES_GROUP] = grpList;
		_init();
	}


	protected void _init()
	{
		_init(false);
	}


	/// <summary>
	/// Replaces the resource arrays with empty ones and resets the counters and loaded_. Unless
	/// keepFileList is set, it also resets list_ to one empty list per resource type.
	/// </summary>
	protected void _init(bool keepFileList)
	{
		img = new Image[0];
		seb = new Seb[0];
		sound = new SoundBase[0];
		if (!keepFileList)
		{
			list_ = JTool.MakeArray<string[][]>(new int[]{LIST_FILE.Length, 0});
		}
		loadNum_ = loadCnt_ = 0;
		loaded_ = false;
	}

/// <summary>
/// リソースをよびだし(バイナリ)
/// </summary>
/// <param name="data">-リソースバイナリ</param>
/// <param name="m3dVer">-m3dVer</param>
/// 
	public void Load(byte[] data, int m3dVer = 3)
	{
		// The jar is closed in finally even when loading throws.
		bririlin.unity.util.JarInflater jar = null;
		try
		{
			jar = new bririlin.unity.util.JarInflater(data);
			Load(jar, m3dVer);
		}
		finally
		{
			if (jar != null)
			{
				jar.Close();
			}
			jar = null;
		}
	}

/// <summary>
/// リソースをよびだし(JAR)
/// </summary>
/// <param name="jar">-jar</param>
/// <param name="m3dVer">-m3dVer</param>
/// 
	public void Load(bririlin.unity.util.JarInflater jar, int m3dVer = 3)
	{
		// LoadReady must run first, because LoadStart sizes its arrays and tasks from list_.
		LoadReady(jar);
		LoadStart(jar, m3dVer);
	}

/// <summary>
/// リソースをよびだし(JAR名)
/// </summary>
/// <param name="directory">-jar名</param>
/// <param name="m3dVer">-m3dVer</param>
/// 
	public void Load(string directory, int m3dVer = 3)
	{
		// Strips the text from the last dot, so "res/title.jar" becomes "res/title" before it is
		// passed to JarInflater.
		int lastIndex = directory.LastIndexOf('.');
		if (lastIndex != -1)
			directory = StringEx.SubstringJ(directory, 0, lastIndex);
		bririlin.unity.util.JarInflater jar = null;
		try
		{
			jar = new bririlin.unity.util.JarInflater(directory);
			LoadReady(jar);
			LoadStart(jar, m3dVer);
		}
		finally
		{
			if (jar != null)
			{
				jar.Close();
			}
			jar = null;
		}
	}

/// <summary>
/// リソースをよびだし(RS)
/// </summary>
/// <param name="rsId">-RsId</param>
/// <param name="rcId">-RcId</param>
/// <param name="m3dVer">-m3dVer</param>
/// 
	public void Load(int rsId, int rcId, int m3dVer = 3)
	{
		bririlin.unity.util.JarInflater jar = null;
		try
		{
			jar = new bririlin.unity.util.JarInflater(RecordStore.ReadRecord(rsId, rcId));
			// The ids are stored before loading so that LoadStep builds images from the record,
			// and LoadJarImages can reopen it later through OpenJarCache.
			rsId_ = rsId;
			rcId_ = rcId;
			LoadReady(jar);
			LoadStart(jar, m3dVer);
		}
		finally
		{
			if (jar != null)
			{
				jar.Close();
			}
			jar = null;
		}
	}

/// <summary>
/// リソースの解凍と所在の確認
/// </summary>
/// <param name="data">-リソースバイナリ</param>
/// 
	public void LoadReady(byte[] data)
	{
		bririlin.unity.util.JarInflater jar = null;
		try
		{
			jar = new bririlin.unity.util.JarInflater(data);
			LoadReady(jar);
		}
		finally
		{
			if (jar != null)
			{
				jar.Close();
			}
			jar = null;
		}
	}

/// <summary>
/// リソースの解凍と所在の確認
/// </summary>
/// <param name="jar">-jar</param>
/// 
	public void LoadReady(bririlin.unity.util.JarInflater jar)
	{
		// After a completed load this returns at once, keeping list_ and loadNum_ for a second
		// LoadStart pass.
		if (loaded_)
			return;
		// Releases earlier resources and resets list_, so types without a list file end up with
		// empty arrays.
		Dispose();
		if (jar.GetDirectory() != null)
		{
			directory_ = "Data/" + jar.GetDirectory();
		}
		loadNum_ = 0;
		for (int i = 0; i < listFile_.Length; i++)
		{
			if (StringEx.Length(listFile_[i]) == 0)
				continue;
			string[] strns = StringUtil.LoadStringArray(jar, listFile_[i]);
			// When no string array is returned, the type keeps its existing list, which is empty
			// after Dispose.
			if (strns != null)
			{
				list_[i] = strns;
			}
			for (int j = 0; j < list_[i].Length; j++)
			{
				list_[i][j] = list_[i][j].Trim();
			}
			// Example: lists with 10, 4 and 3 entries give loadNum_ 17.
			loadNum_ += list_[i].Length;
		}
	}

/// <summary>
/// リソースのロードを開始
/// </summary>
/// <param name="data">-リソースバイナリ</param>
/// <param name="m3dVer">-m3dVer</param>
/// 
	public void LoadStart(byte[] data, int m3dVer = 3)
	{
		bririlin.unity.util.JarInflater jar = null;
		try
		{
			jar = new bririlin.unity.util.JarInflater(data);
			LoadStart(jar, m3dVer);
		}
		finally
		{
			if (jar != null)
			{
				jar.Close();
			}
			jar = null;
		}
	}

	/// <summary>
	/// Holds the state shared by successive LoadStep calls: per-type resume positions, the jar, SEB
	/// file names for duplicate lookup, and the atlas grouping.
	/// </summary>
	private sealed class LoadContext
	{
		/// <summary>
		/// Each row is {resource type, next index}. LoadStart builds rows for RES_IMAGE, whose
		/// value is 0 as in new int[2], then RES_SEB and RES_SOUND.
		/// </summary>
		internal int[][] loadTask;
 			
		internal bririlin.unity.util.JarInflater jar;
 			
		internal string[] sebFileName;
 			
		internal List<List<Image>> table;
 			
		internal ResourceManager manager;
 			
		public LoadContext()
		{
		}
 			
		/// <summary>
		/// Resumes each task at its saved index and returns once an entry has loaded something and
		/// YieldTime ms have passed. The next call then continues from that point. Skipped or
		/// failed entries leave count at 0 and never cause a return.
		/// </summary>
		internal void LoadStep()
		{
			long time = JSystem.CurrentTimeMillis();
			for (int i = 0; i < loadTask.Length; i++)
			{
				int rscType = loadTask[i][0];
				int j = loadTask[i][1];
				while (j < manager.list_[rscType].Length)
				{
					// 互換モードの場合、ロード対象外のファイルは飛ばす
					if (!manager.CheckFileEffective(manager.list_[rscType][j]))
					{
						j++;
						loadTask[i][1]++;
						manager.loadCnt_++;
						continue;
					}
					int count = 0;
					if (rscType == ResourceManager.RES_IMAGE)
					{
						string file = manager.GetFileName(manager.list_[ResourceManager.RES_IMAGE][j]);
						// An entry looks like "file,opt,opt", for example
						// "title.png,bin,pt,565,q+10,@2,e640x480"; the options are matched
						// case-insensitively.
						string[] optionSplit = StringUtil.Split(file, ",");
						file = optionSplit[0];
						bool bin = false;
						bool res = false;
						string pal = null;
						Image.Filter filter = Image.Filter.Default;
						Image.Format format = Image.Format.Default;
						int renderQueue = 0;
						int imageAtlasId = -1;
						// オプションの読み取り
						int standardW = 0;
						int standardH = 0;
						bool optionErr = false;
						for (int n = 1; n < optionSplit.Length; n++)
						{
							string cmp = optionSplit[n].ToLower();
							if (cmp == "bin")
							{
								bin = true;
							}
							else if (cmp == "res")
							{
								res = true;
							}
							else if (cmp == "pt")
							{
								filter = Image.Filter.Point;
							}
							else if (cmp == "bi")
							{
								filter = Image.Filter.Bilinear;
							}
							else if (cmp == "tri")
							{
								filter = Image.Filter.Trilinear;
							}
							else if (cmp == "24")
							{
								format = Image.Format.RGB24;
							}
							else if (cmp == "565")
							{
								format = Image.Format.RGB565;
							}
							else if (cmp == "32")
							{
								format = Image.Format.ARGB32;
							}
							else if (cmp == "4444")
							{
								format = Image.Format.ARGB4444;
							}
							else if (cmp.EndsWith(".pal"))
							{
								pal = optionSplit[n];
							}
							else if (cmp.StartsWith("q+") || cmp.StartsWith("q-"))
							{
								// "q+10" is reduced to "10" and "q-5" to "-5", which gives render
								// queues 10 and -5.
								if (cmp[1] == '+')
									cmp = cmp.Substring(2);
								else
									cmp = cmp.Substring(1);
								renderQueue = Int32.Parse(cmp);
							}
							else if (cmp.StartsWith("@"))
							{
								// A bare "@" selects atlas 0; "@3" selects atlas 3.
								if (cmp.Length == 1)
									imageAtlasId = 0;
								else
									imageAtlasId = Int32.Parse(cmp.Substring(1));
							}
							else if (cmp.Contains("x"))
							{
								// The .pal test comes first, so "box.pal" is a palette rather than
								// a size. "e640x480" applies only when Language.English() is true;
								// "640x480" always sets 640 by 480.
								if (cmp[0] == 'e' || cmp[0] == 'E')
								{
									cmp = cmp.Substring(1);
									if (!Language.English())
										continue;
								}
								string[] param = cmp.Split('x');
								standardW = Int32.Parse(param[0]);
								standardH = Int32.Parse(param[1]);
							}
							else
							{
								optionErr = true;
							}
						}
						// Unknown options are only logged when Config.PRINT is set, and loading
						// continues.
						if (Config.PRINT && optionErr)
						{
							Log.Info("ｲﾒｰｼﾞのｵﾌﾟｼｮﾝが[bin][res][pt][bi][tri][24][32][565][4444][*.pal][q][@]のどれにも当てはまりません:" + manager.list_[ResourceManager.RES_IMAGE][j], null);
						}
						try
						{
							// The branches are checked in priority order: record store ids first,
							// then bin, then res, then the default jar-bytes path.
							if (manager.rsId_ != -1)
							{
								manager.img[j] = new Image(manager.rsId_, manager.rcId_, file, pal, format, filter);
							}
							else if (bin)
							{
								// On a later pass only files present in this jar are read; on the
								// first pass a missing file throws and is logged by the catch.
								if (!manager.loaded_ || jar.Exist(file))
								{
									byte[] src = jar.GetData(file);
									byte[] pData;
									if (pal != null)
										pData = jar.GetData(pal);
									else
										pData = null;
									byte[] overwritten = Image.OverwritePaletteData(src, pData);
									manager.img[j] = new Image(overwritten, format, filter);
								}
							}
							else if (res)
							{
								// Loads by path (jar directory plus file) rather than from jar
								// bytes.
								manager.img[j] = new Image(jar.GetDirectory() + file, pal, format, filter);
							}
							else
							{
								if (!manager.loaded_ || jar.Exist(file))
								{
									byte[] src = jar.GetData(file);
									byte[] pData;
									if (pal != null)
										pData = jar.GetData(pal);
									else
										pData = null;
									byte[] overwritten = Image.OverwritePaletteData(src, pData);
									manager.img[j] = ResourceManager.LoadImage(overwritten, format, filter);
								}
							}
							// 標準解像度の設定
							manager.img[j].SetStandardResolution(standardW, standardH);
							if (bin && manager.img[j] != null)
								manager.img[j].useBin_ = true;
							// draw時のレイヤ
							if (manager.img[j] != null)
								manager.img[j].imageAtlasId_ = imageAtlasId;
							manager.img[j].renderQueue_ = renderQueue;
							if ((manager.recordNameBits_ & 1) != 0)
							{
								if (manager.img[j] != null)
									manager.img[j].SetName(file);
							}
							// Reached only when no exception occurred, so only successful loads
							// allow LoadStep to yield.
							count++;
						}
						catch (Exception e)
						{
							string s = "loadImageに失敗:" + file;
							Log.Error(s, e);
						}
					}
					else if (rscType == ResourceManager.RES_SEB)
					{
						string file = manager.GetFileName(manager.list_[ResourceManager.RES_SEB][j]);
						//				 オプションが設定されているか
						string[] optionSplit = StringUtil.Split(file, ",");
						bool reverseU = false;
						bool reverseV = false;
						int cache = 0;
						for (int opt = 1; opt < optionSplit.Length; opt++)
						{
							char o = StringEx.CharAt(optionSplit[opt], 0);
							if (o == 'u')
							{
								reverseU = true;
							}
							else if (o == 'v')
							{
								reverseV = true;
							}
							else if (o == 'c')
							{ //キャッシュサイズ
								cache = JInteger.ParseInt(optionSplit[opt].Substring(1));
							}
						}
						file = optionSplit[0];
						sebFileName[j] = file;
						try
						{
							Seb copySeb = null;
							// ファイル名による重複データの検索
							for (int k = 0; k < j; k++)
							{
								if (!file.Equals(sebFileName[k]))
									continue;
								copySeb = manager.seb[k];
								break;
							}
							if (copySeb == null)
							{
								manager.seb[j] = ResourceManager.LoadSeb(jar.GetData(file));
							}
							else
							{
								manager.seb[j] = new Seb(copySeb);
							}
							if ((manager.recordNameBits_ & 2) != 0)
							{
								manager.seb[j].SetName(file);
							}
							// Links the Seb back to this manager.
							manager.seb[j].manager_ = manager;
							manager.seb[j].Reverse(reverseU, reverseV);
							if (cache > 0)
								manager.seb[j].SetCacheSize(cache);
							count++;
						}
						catch (Exception e)
						{
							string s = "loadSebに失敗:" + file;
							Log.Error(s, e);
						}
					}
					else if (rscType == ResourceManager.RES_SOUND)
					{
						// The name is lowercased before matching. An unknown extension leaves
						// sound[j] null without logging.
						string file = StringEx.ToLowerCase(manager.list_[ResourceManager.RES_SOUND][j]);
						file = Config.ConvertExtension(file);
						int format = -1;
						for (int k = 0; k < ResourceManager.SOUND_EXT.Length; k++)
						{
							if (file.EndsWith(ResourceManager.SOUND_EXT[k]))
							{
								format = k;
								break;
							}
						}
						if (format != -1)
						{
							try
							{
								string directory;
								if (manager.directory_ == null)
								{
									directory = string.Empty;
								}
								else
								{
									directory = manager.directory_;
								}
								manager.sound[j] = ResourceManager.LoadSound(directory + file, format);
								if ((manager.recordNameBits_ & 4) != 0)
								{
									manager.sound[j].SetName(file);
								}
								count++;
							}
							catch (Exception e)
							{
								string s = "loadSoundに失敗:" + file;
								Log.Error(s, e);
							}
						}
					}
					// Advances both the local index and the saved task index, so a call that
					// returns just below resumes after this entry.
					j++;
					loadTask[i][1]++;
					manager.loadCnt_++;
					// Example: with YieldTime 150, an image that finishes 160 ms after the call
					// began ends this call.
					if (count > 0 && JSystem.CurrentTimeMillis() - time >= ResourceManager.YieldTime)
					{
						return;
					}
				}
			}
		}
 			
		/// <summary>
		/// Passes each non-empty atlas group to ImageAtlasManager, with the list index as the atlas
		/// id. Runs on the UI thread through LoadStart.
		/// </summary>
		internal void RegisterImageAtlases()
		{
			ImageAtlasManager imgAtMn = ImageAtlasManager.GetInstance();
			for (int i = 0; i < table.Count; i++)
			{
				if (table[i] != null)
				{
					imgAtMn.ImageToAtlas(i, -1, table[i].ToArray(), null);
				}
			}
		}
	}
	/// <summary>
	/// Runs the chunked load, restores the declared ordering, loads image optimization data and
	/// registers atlases, then marks the manager loaded.
	/// </summary>
	public void LoadStart(bririlin.unity.util.JarInflater jar, int m3dVer = 3)
	{
		ResourceManager.LoadContext context = new LoadContext();
		context.jar = jar;
		context.manager = this;
		int[][] loadMap = null;
		// On the first pass, an entry "5\tbg.png" is stored as "bg.png" with target slot 5.
		// Entries without a tab get -1.
		if (!loaded_)
		{
			loadCnt_ = 0;
			// 順番つきロードのためのマップを作る
			loadMap = new int[list_.Length][];
			for (int i = 0; i < list_.Length; i++)
			{
				loadMap[i] = new int[list_[i].Length];
				for (int j = 0; j < list_[i].Length; j++)
				{
					loadMap[i][j] = -1;
					string[] t = StringUtil.Split(list_[i][j], "\t");
					if (t.Length >= 2)
					{
						loadMap[i][j] = JInteger.ParseInt(t[0]);
						list_[i][j] = t[1];
					}
				}
			}
		}
		// Only the first pass allocates the arrays; a later pass fills the arrays that already
		// exist.
		if (!loaded_)
		{
			img = new Image[list_[RES_IMAGE].Length];
			seb = new Seb[list_[RES_SEB].Length];
			sound = new SoundBase[list_[RES_SOUND].Length];
		}
		context.loadTask = new int[][]{new int[2], new int[]{ResourceManager.RES_SEB, 0}, new int[]{ResourceManager.RES_SOUND, 0}};
		// The SEB name table is rebuilt on each call, so duplicate lookup only sees entries from
		// this pass.
		context.sebFileName = new string[list_[ResourceManager.RES_SEB].Length];
		// Repeats LoadStep on the UI thread until every task index has reached the length of its
		// list.
		while (true)
		{
			IApplication.GetCurrentApp().RunOnUiThread(new System.Threading.ThreadStart(context.LoadStep), true);
			bool allComplete = true;
			for (int i = 0; i < context.loadTask.Length; i++)
			{
				if (context.loadTask[i][1] < list_[context.loadTask[i][0]].Length)
					allComplete = false;
			}
			if (allComplete)
				break;
		}
		// 順番付きロードの順序の入れ替え
		if (!loaded_)
		{
			for (int i = 0; i < loadMap.Length; i++)
			{
				// The size becomes the larger of the entry count and the highest declared index
				// plus one.
				int maxLength = loadMap[i].Length;
				for (int j = 0; j < loadMap[i].Length; j++)
				{
					if (loadMap[i][j] + 1 > maxLength)
						maxLength = loadMap[i][j] + 1;
				}
				// Each unnumbered entry takes the smallest slot not used by any entry. Example:
				// map [2,-1,-1] becomes [2,0,1].
				for (int j = 0; j < loadMap[i].Length; j++)
				{
					int k = 0;
					while (loadMap[i][j] == -1)
					{
						bool match = false;
						for (int l = 0; l < loadMap[i].Length; l++)
						{
							if (loadMap[i][l] == k)
								match = true;
						}
						if (!match)
							loadMap[i][j] = k;
						k++;
					}
				}
				// Slots that no entry claims stay null. Example: map [5,-1] gives a length of 6,
				// with entries in slots 5 and 0.
				string[] tmpList = new string[maxLength];
				for (int j = 0; j < list_[i].Length; j++)
				{
					tmpList[loadMap[i][j]] = list_[i][j];
				}
				list_[i] = tmpList;
				// Only images, SEB data and sounds have resource arrays to remap; the other types
				// only reorder their lists.
				if (i == RES_IMAGE)
				{
					Image[] ims = new Image[maxLength];
					for (int j = 0; j < img.Length; j++)
					{
						ims[loadMap[i][j]] = img[j];
					}
					img = ims;
				}
				else if (i == RES_SEB)
				{
					Seb[] sebs = new Seb[maxLength];
					for (int j = 0; j < seb.Length; j++)
					{
						sebs[loadMap[i][j]] = seb[j];
					}
					seb = sebs;
				}
				else if (i == RES_SOUND)
				{
					SoundBase[] snds = new SoundBase[maxLength];
					for (int j = 0; j < sound.Length; j++)
					{
						snds[loadMap[i][j]] = sound[j];
					}
					sound = snds;
				}
			}
		}
		// 画像最適化のロード
		if (img != null)
		{
			for (int i = 0; i < img.Length; i++)
			{
				if (img[i] == null)
					continue;
				// Loads the option file derived from each image's name when the jar contains it,
				// and passes the whole image array to LoadOptimize.
				string optFile = Image.GetOptionFile(GetFileName(list_[RES_IMAGE][i]));
				if (context.jar.Exist(optFile))
					img[i].LoadOptimize(context.jar.GetData(optFile), img);
			}
		}
		// イメージアトラスの登録
		context.table = new List<List<bririlin.unity.ui.Image>>();
		// Groups images by imageAtlasId, padding the table with nulls up to the highest id. Images
		// with id -1 are left out.
		for (int i = 0; i < img.Length; i++)
		{
			if (img[i] == null)
				continue;
			int imageAtlasId = img[i].imageAtlasId_;
			if (imageAtlasId == -1)
				continue;
			while (context.table.Count <= imageAtlasId)
				context.table.Add(null);
			if (context.table[imageAtlasId] == null)
				context.table[imageAtlasId] = new List<Image>();
			context.table[imageAtlasId].Add(img[i]);
		}
		// 実際の処理
		IApplication.GetCurrentApp().RunOnUiThread(new System.Threading.ThreadStart(context.RegisterImageAtlases), true);
		// From here on LoadReady does nothing, and a later LoadStart only handles "../" entries.
		loaded_ = true;
	}

	/// <summary>
	/// Null or empty entries are never loaded. "../" or "..\" entries load only after the first
	/// pass; all other entries load only on the first pass.
	/// </summary>
	private bool CheckFileEffective(string file)
	{
		if (file == null || StringEx.Length(file) == 0)
		{
			return false;
		}
		if (file.StartsWith("..\\") || file.StartsWith("../"))
		{
			// 互換モードの場合、2回目以降のロードでは、パスが"..\"か"../"で始まる
			return loaded_;
		}
		// 互換モードの場合、2回目以降のロードでは、パスがsrc以下のファイルは飛ばしてよい
		return !loaded_;
	}

	/// <summary>
	/// ファイルパスが付加された文字列からファイル名を取得する.
	/// </summary>
	/// <param name="file">ファイルパスが付加されたファイル名</param>
	/// <returns>ファイル名</returns>
	private string GetFileName(string file)
	{
		// 互換モードの場合、2回目以降のロードでは、パスが"..\"か"../"で始まる
		// ファイル名のみ取り出す
		if (file.StartsWith("..\\") || file.StartsWith("../"))
		{
			// Example: "../a\b/c.png" is cut after the last backslash and then after the last
			// slash, leaving "c.png". Other paths are only trimmed.
			int n = file.LastIndexOf('\\');
			if (n != -1)
				file = file.Substring(n + 1);
			n = file.LastIndexOf('/');
			if (n != -1)
				file = file.Substring(n + 1);
		}
		return file.Trim();
	}

	/// <summary>
	/// Processes one element; returns false once the index is past the end, which stops
	/// StartAsyncTask.
	/// </summary>
	private delegate bool AsyncProcessMethod(int index);

	/// <summary>画像とサウンドのリソースを削除します</summary>
	public void Dispose()
	{
		Dispose(false);
	}

	/// <summary>画像とサウンドのリソースを削除します</summary>
	/// <param name="keepFileList">put_cache_fileが使用できるようにするためture</param>
	public void Dispose(bool keepFileList)
	{
		// Sounds, then SEB data, then images are disposed in UI-thread chunks of about 200 ms.
		// Each StartAsyncTask finishes before the next one starts, and _init resets the state
		// last.
		StartAsyncTask(200L, delegate(int index)
		{
			if (sound == null || index >= sound.Length)
				return false;
			if (sound[index] != null)
				sound[index].Dispose();
			return true;
		});
		StartAsyncTask(200L, delegate(int index)
		{
			if (seb == null || index >= seb.Length)
				return false;
			if (seb[index] != null)
				seb[index].Dispose();
			return true;
		});
		StartAsyncTask(200L, delegate(int index)
		{
			if (img == null || index >= img.Length)
				return false;
			if (img[index] != null)
				img[index].Dispose();
			return true;
		});
		_init(keepFileList);
	}

	/// <summary>
	/// ロード状態の合計値を取得します.
	/// 0か100での判断をしてください。経過は当てにできません。</summary>
	/// <returns>ロードファイルの数</returns>
	public int GetProgTotal()
	{
		return loadNum_;
	}

	/// <summary>
	/// ロード状態の現在の値を取得します.
	/// 0か100での判断をしてください。経過は当てにできません。</summary>
	/// <returns>ロードファイルの数</returns>
	public int GetProgNow()
	{
		return loadCnt_;
	}

	/// <summary>
	/// ロード状態のレベル値を取得します.<para></summary>
	/// <returns>ロードレベル値(%)</returns>
	public int GetProgLevel()
	{
		// Guards against division by zero. Example: 30 of 120 gives 25.
		if (loadNum_ == 0)
		{
			return 0;
		}
		return loadCnt_ * 100 / loadNum_;
	}

	public void DrawSeb(Graphics g, float x, float y, int seb)
	{
		this.seb[seb].Draw(g, x, y, img, -1);
	}

	public void DrawSeb(Graphics g, float x, float y, int seb, int frame)
	{
		// Wraps the frame into range: frame 7 of 5 frames draws frame 2.
		frame %= this.seb[seb].GetMaxFrame();
		this.seb[seb].DrawFrame(g, x, y, img, frame, -1);
	}

	public void DrawSeb(Graphics g, float x, float y, int seb, int frame, int layer)
	{
		frame %= this.seb[seb].GetMaxFrame();
		this.seb[seb].DrawFrame(g, x, y, img, frame, layer);
	}

	public void DrawSebAnchor(Graphics g, float x, float y, int seb, int anchor)
	{
		float[] anima = GetSebAnchorPosition(0, 0, seb, this.seb[seb].GetCurFrame(), anchor);
		// The offset is cleared in finally, so a throwing Draw doesn't shift later draws of this
		// shared Seb.
		this.seb[seb].SetOffset(anima[0], anima[1]);
		try
		{
			this.seb[seb].Draw(g, x, y, img, -1);
		}
		finally
		{
			this.seb[seb].ClearOffset();
		}
	}

	public void DrawSebAnchor(Graphics g, float x, float y, int seb, int frame, int anchor)
	{
		frame %= this.seb[seb].GetMaxFrame();
		float[] anima = GetSebAnchorPosition(0, 0, seb, frame, anchor);
		this.seb[seb].SetOffset(anima[0], anima[1]);
		try
		{
			this.seb[seb].DrawFrame(g, x, y, img, frame, -1);
		}
		finally
		{
			this.seb[seb].ClearOffset();
		}
	}

	public void DrawSebAnchor(Graphics g, float x, float y, int seb, int frame, int layer, int anchor)
	{
		frame %= this.seb[seb].GetMaxFrame();
		float[] anima = GetSebAnchorPosition(0, 0, seb, frame, anchor);
		this.seb[seb].SetOffset(anima[0], anima[1]);
		try
		{
			this.seb[seb].DrawFrame(g, x, y, img, frame, layer);
		}
		finally
		{
			this.seb[seb].ClearOffset();
		}
	}

	protected float[] GetSebAnchorPosition(float x, float y, int seb, int frame, int anchor)
	{
		// seb座標的な負の位置がオフセットに入ってしまうのを防ぐ
		short[] rect = this.seb[seb].GetBoundingRect(frame);
		// Subtracting the bounding rect origin cancels a negative origin, so a left edge of -8
		// adds 8. Width and height are rect[2] and rect[3].
		x -= rect[0];
		y -= rect[1];
		return Graphics.GetAnchorPositionF(x, y, rect[2], rect[3], anchor);
	}

	/// <summary>
	/// Performs the same computation as GetSebAnchorPosition.
	/// </summary>
	protected float[] GetSebAnchorPositionF(float x, float y, int seb, int frame, int anchor)
	{
		// seb座標的な負の位置がオフセットに入ってしまうのを防ぐ
		short[] rect = this.seb[seb].GetBoundingRect(frame);
		x -= rect[0];
		y -= rect[1];
		return Graphics.GetAnchorPositionF(x, y, rect[2], rect[3], anchor);
	}

	/// <summary>
	/// リソースロード対象のファイルリストを上書きします.
	/// </summary>
	/// <param name="type">種別</param>
	/// <param name="list">ロードファイルリスト</param>
	public void SetLoadFileList(int type, string[] list)
	{
		// Subtracts the old count before replacing the list so that loadNum_ stays the sum of all
		// lists. A null list removes the type's count and leaves an empty list.
		if (list_[type] != null)
			loadNum_ -= list_[type].Length;
		if (list == null)
		{
			list_[type] = new string[0];
			return;
		}
		list_[type] = new string[list.Length];
		if (list.Length > 0)
		{
			JSystem.Arraycopy(list, 0, list_[type], 0, list.Length);
			for (int j = 0; j < list_[type].Length; j++)
			{
				list_[type][j] = list_[type][j].Trim();
			}
			loadNum_ += list_[type].Length;
		}
	}

	/// <summary>
	/// Returns this so the call can be chained; the bits are described at recordNameBits_.
	/// </summary>
	public ResourceManager SetRecordNameBits(int bits)
	{
		this.recordNameBits_ = bits;
		return this;
	}

	public int GetRecordNameBits()
	{
		return this.recordNameBits_;
	}

	/**
	 * 画像の展開
	 */
	public void UseAllImages()
	{
		if (img == null)
			return;
		// Calls Use on each image in UI-thread chunks of about 200 ms.
		StartAsyncTask(200L, delegate(int index)
		{
			if (index >= img.Length)
				return false;
			if (img[index] != null)
				img[index].Use();
			return true;
		});
	}

	/**
	 * 画像の解放
	 */
	public void UnuseAllImages()
	{
		if (img == null)
			return;
		StartAsyncTask(200L, delegate(int index)
		{
			if (index >= img.Length)
				return false;
			if (img[index] != null)
				img[index].Unuse();
			return true;
		});
	}

	/**
	 * Jarの画像の展開
	 */
	public void LoadJarImages()
	{
		if (img == null)
			return;
		StartAsyncTask(200L, delegate(int index)
		{
			if (index >= img.Length)
				return false;
			if (img[index] != null)
			{
				Image i = img[index];
				// For record store images with bin data, this rereads the source and option bytes
				// through the cached jar. Other images are expanded with Use and have
				// lockExpiration_ set.
				if (i.useBin_ && rsId_ != -1)
				{
					bririlin.unity.util.JarInflater jar = OpenJarCache(rsId_, rcId_);
					i.src_ = Image.OverwritePaletteData(jar.GetData(i.file_), i.paletteFile_ == null ? null : jar.GetData(i.paletteFile_));
					string opt = Image.GetOptionFile(i.file_);
					i.optSrc_ = !jar.Exist(opt) ? null : jar.GetData(opt);
				}
				else
				{
					i.Use();
					i.lockExpiration_ = true;
				}
			}
			return true;
		});
	}

	/**
	 * Jarの画像を解放する
	 */
	public void DisposeJarImages()
	{
		if (img == null)
			return;
		StartAsyncTask(200L, delegate(int index)
		{
			if (index >= img.Length)
				return false;
			if (img[index] != null)
			{
				img[index].Unuse();
				// Record store images drop their bytes, which LoadJarImages can read again from
				// the record.
				if (rsId_ != -1)
				{
					img[index].src_ = null;
					img[index].optSrc_ = null;
				}
				img[index].lockExpiration_ = true;
			}
			return true;
		});
	}

	/// <summary>
	/// Searches the cache linearly by id pair. On a miss it opens the record and caches the jar,
	/// which stays open until CloseJarCache.
	/// </summary>
	internal static bririlin.unity.util.JarInflater OpenJarCache(int rsId, int rcId)
	{
		foreach (ResourceManager.JarCache cache in jarCache_)
		{
			if (cache.RsId == rsId && cache.RcId == rcId)
			{
				return cache.Jar;
			}
		}
		bririlin.unity.util.JarInflater jar = new bririlin.unity.util.JarInflater(RecordStore.ReadRecord(rsId, rcId));
		jarCache_.Add(new ResourceManager.JarCache(rsId, rcId, jar));
		return jar;
	}

	internal static void CloseJarCache()
	{
		if (jarCache_.Count == 0)
		{
			return;
		}
		// Closes every cached jar, then empties the cache.
		for (int i = jarCache_.Count - 1; i >= 0; i--)
		{
			ResourceManager.JarCache item = jarCache_[i];
			if (item.Jar != null)
			{
				jarCache_[i].Jar.Close();
			}
		}
		jarCache_.Clear();
	}

	/**
	 * 非同期処理を行う
	 */
	private void StartAsyncTask(long yieldTime, ResourceManager.AsyncProcessMethod method)
	{
		// i is captured by the lambda, so the position survives across UI-thread calls. Each call
		// processes elements until the method returns false (which stops the loop) or yieldTime ms
		// pass (which requests another call).
		int i = 0;
		while (true)
		{
			bool next = (bool)IApplication.GetCurrentApp().RunOnUiThread(new IApplication.UIMethod(() =>
			{
				long start = JSystem.CurrentTimeMillis();
				while (true)
				{
					bool succeeded = method(i);
					if (!succeeded)
						return (object)false;
					
					i++;
					if (i > 0 && JSystem.CurrentTimeMillis() - start >= yieldTime)
						return (object)true;
				}
			}), true);
			if (!next)
				break;
		}
	}
}
}
