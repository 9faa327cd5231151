/*
 * Seeds local save data from a bundled HighLevelPlayer file. FirstTimeCopyStorage is a coroutine:
 * when USEBANHAO is on and the PlayerPrefs marker BanHaoStorage1 differs from
 * banhaogaojizhanghaoNum, it reads the file and passes the bytes to ChangeStreamDownloadToStorge,
 * then stores the marker so later runs skip the copy. ChangeStreamDownloadToStorge skips a 4-byte
 * header and reads three version bytes; the third selects the layout, either one save record, the
 * whole system record store, or two scratch pad entries. SaveStreamDownloadData and
 * GetStreamStorge separately write and read raw bytes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using bririlin.unity.util;
using main;
using UnityEngine;
using bririlin.unity.ui;
using bririlin.unity.io;
using java.io;

/// <summary>
/// Callback signature taking a byte count as an Int64.
/// </summary>
public delegate void UploadStepDelegate(Int64 _stepBytes);

namespace Assets.Scripts.data
{
	/// <summary>
	/// Lazily created singleton; FirstTimeCopyStorage is its only instance method, and every other
	/// member is static.
	/// </summary>
	class MonkeyForBanhao
	{
		public MonkeyForBanhao ()
		{

		}
		private static MonkeyForBanhao instance = null;
		/// <summary>
		/// Creates the instance on the first call and returns that same one afterward.
		/// </summary>
		public static MonkeyForBanhao GetInstance()
		{
			if(instance == null)
			{
				instance = new MonkeyForBanhao();
			}
		return instance;    
		}

		/// <summary>
		/// Read by FirstTimeCopyStorage before it converts data; this class only initializes it to
		/// false.
		/// </summary>
		public static bool IsCreateRecordStoreOK=false;
		/// <summary>
		/// Value written to PlayerPrefs under BanHaoStorage1 after a copy; changing it makes
		/// FirstTimeCopyStorage copy again the next time it runs.
		/// </summary>
		public static int banhaogaojizhanghaoNum=89;


		/// <summary>
		/// Shared name lists; this class creates them but neither fills nor reads them.
		/// </summary>
		public static List<string> BuildNameList = new List<string>();
		public static List<string> BookvoteNameList = new List<string>();
		public static List<string> BookbuildingVoteNameList = new List<string>();
		public static List<string> HumanNameList = new List<string>();


		/// <summary>
		/// Master switch: while false, FirstTimeCopyStorage only yields once and ends.
		/// </summary>
		public static bool USEBANHAO=false;
		/// <summary>
		/// Coroutine, so it must be run through StartCoroutine for its yields to wait on frames and
		/// downloads.
		/// </summary>
		public System.Collections.IEnumerator FirstTimeCopyStorage()
		{
			if(USEBANHAO && PlayerPrefs.GetInt("BanHaoStorage1")!=banhaogaojizhanghaoNum)
			{
				byte[] bytes1=null;
				// On Android the streaming assets sit inside the package, so the file is fetched
				// through WWW rather than the File API.
				string path = PathKit.GetStreamingPathByExt("HighLevelPlayer","");
				if(Application.platform == RuntimePlatform.Android)
				{
					WWW loader=new WWW(path);
					yield return loader;
					bytes1=loader.bytes;
				}
				else
				{
					// A missing file leaves bytes1 null, which skips the copy and leaves the
					// marker unset, so the next run tries again.
					if(File.Exists(path))
					{	
						FileStream file=new FileStream(path,FileMode.Open,FileAccess.Read);    
						bytes1=new byte[file.Length];
						file.Read(bytes1,0,(int)file.Length);  
						file.Close(); 
					}
				}
				// Waits a single frame if the record store is not ready, then continues whether or
				// not the flag has changed.
				if(!IsCreateRecordStoreOK)
					yield return null;
				if(bytes1!=null && bytes1.Length>0)
				{
					ChangeStreamDownloadToStorge(bytes1);
					// The marker is written only after conversion returns; an exception in
					// conversion ends the coroutine with the marker unset.
					PlayerPrefs.SetInt("BanHaoStorage1",banhaogaojizhanghaoNum);
				}
			}
			yield return null;
		}
		
	    /// <summary>
	    /// Writes the bytes to HighLevelPlayer under the app data path; FileMode.Create replaces
	    /// any existing file.
	    /// </summary>
	    public static void SaveStreamDownloadData(byte[] recv_) 
		{
			string theFilepath = IApplication.GetCurrentApp().GetDataPath() + "/HighLevelPlayer";
			
			PathKit.CreateDirIfNotExists(theFilepath);
			FileStream file=new FileStream(theFilepath,FileMode.Create,FileAccess.Write);	
			BinaryWriter write=new BinaryWriter(file);
			write.Flush();
			write.BaseStream.Seek(0, 0);
			write.Write(recv_);
			write.Close();
		}
		
		/// <summary>
		/// Reads 4 skipped bytes, three version bytes, then blocks each taken by StreamUtil.Read;
		/// the third version byte picks the branch.
		/// </summary>
		public static void ChangeStreamDownloadToStorge(byte[] recv_)
		{
			// Makes sure the data directory and its rs subfolder exist before any record is
			// written.
			PathKit.CreateDirIfNotExists (IApplication.GetCurrentApp().GetDataPath() + "/");
			PathKit.CreateDirIfNotExists (IApplication.GetCurrentApp().GetDataPath() + "/rs/");
			AppData appData_ = AppData.GetInstance();
			ByteArrayInputStream bs = new ByteArrayInputStream(recv_);
			bs.Skip(4);
			int verH = StreamUtil.ReadByte(bs);
			int verM = StreamUtil.ReadByte(bs);
			int verL_ = StreamUtil.ReadByte(bs);
			// Non-negative version: the single block becomes save slot 1, and a summary of it goes
			// into the system save.
			if(verL_ >= 0) 
			{
				Byte[] data = StreamUtil.Read(bs,true);
				RecordStore.WriteRecord(AppData.RS_SYSTEM, AppData.RSSYS_SAVE1, data);
				//sys-save
				try {
					// Any exception while building or saving the summary is swallowed; the raw
					// record written above stays in place either way.
					bririlin.unity.util.Property prop = new bririlin.unity.util.Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
					prop.Load(data);
					// Packs year, month and week as year*10000 + month*100 + week; e.g. year 3,
					// month 4, week 2 gives 30402.
					appData_.sysSave_.ints[AppData.SYSSAVEI_SAVE1_DATE] = prop.ints[AppData.SAVEI_YEAR] * 100 * 100 + prop.ints[AppData.SAVEI_MONTH] * 100 + prop.ints[AppData.SAVEI_WEEK];
					appData_.sysSave_.strs[AppData.SYSSAVES_SAVE1_MONEY] = java.lang.JString.ValueOf(prop.lngs[AppData.SAVEL_MONEY]);
					appData_.sysSave_.strs[AppData.SYSSAVES_SAVE1_NAME] = "温泉绿苑";
					appData_.SaveSystem();
				} catch(System.Exception ignore) {
				}
			} 
			else if(verL_ == -1) 
			{
				bool bv1_2b_0x1b_ = true;
				RecordStore rs = null;
				try {
					rs = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
					// The number of blocks read is the store's current record count, taken from
					// the store and not from the data.
					int num = rs.GetNumRecords();
					byte[] sysSaveData = null;
					for(int i = 0; i < num; ++i) 
					{
						// The system-save block is held back and written after SaveSystem, so it
						// is the last write to that record here.
						if(i == AppData.RSSYS_SYSSAVE) 
						{
							sysSaveData = StreamUtil.Read(bs,true);
							continue;
						}
						Byte[] data = StreamUtil.Read(bs,true);
						//プロパティデータ
						rs.WriteRecord(i, data);
						try {
							bririlin.unity.util.Property prop = new bririlin.unity.util.Property(AppData.defSaveP_, AppData.defSaveI_, AppData.defSaveL_, AppData.defSaveS_, AppData.defSaveB_);
							prop.Load(data);
							bool isAuto_ = (i == AppData.RSSYS_AUTO1 || i == AppData.RSSYS_AUTO2);
							// AUTO1 and SAVE1 use offset 0 and any other index uses 1; e.g.
							// RSSYS_AUTO2 fills the AUTO1 summary fields at offset 1.
							int idx = (i == AppData.RSSYS_AUTO1 || i == AppData.RSSYS_SAVE1)?0:1;
							appData_.sysSave_.ints[(isAuto_? AppData.SYSSAVEI_AUTO1_DATE: AppData.SYSSAVEI_SAVE1_DATE) + idx] = prop.ints[AppData.SAVEI_YEAR] * 100 * 100 + prop.ints[AppData.SAVEI_MONTH] * 100 + prop.ints[AppData.SAVEI_WEEK];
							appData_.sysSave_.strs[(isAuto_? AppData.SYSSAVES_AUTO1_MONEY: AppData.SYSSAVES_SAVE1_MONEY) + idx] = java.lang.JString.ValueOf(prop.lngs[AppData.SAVEL_MONEY]);
							appData_.sysSave_.strs[(isAuto_? AppData.SYSSAVES_AUTO1_NAME: AppData.SYSSAVES_SAVE1_NAME) + idx] = "温泉绿苑";
						} catch(System.Exception ignore) {
						}
					}
					//sys-save
					try {
						// SaveSystem failures are ignored so the held-back system-save block is
						// still written.
						appData_.SaveSystem();
					} catch(System.Exception ignore) {
					}
					if(bv1_2b_0x1b_) {
						rs.WriteRecord(AppData.RSSYS_SYSSAVE, sysSaveData);
					}
				} finally {
					// Runs even when reading or writing throws, so the opened store is always
					// closed.
					if(rs != null) {
						rs.CloseRecordStore();
					}
					rs = null;
				}
			}
			else if(verL_ == -2) 
			{
				// Version -2: the two blocks go to ScratchPad.WriteByteArray with first argument 0
				// and then 1.
				Byte[] data = StreamUtil.Read(bs,true);
				ScratchPad.WriteByteArray(0,0,data);
				Byte[] data2 = StreamUtil.Read(bs,true);
				ScratchPad.WriteByteArray(1,0,data2);
			}
			// Any other negative version matches no branch and only closes the stream.
			bs.Close();
		}
		
		/// <summary>
		/// Reads the whole file rs/0001 ("000" + 1) from streaming assets; returns null if it is
		/// absent, or logs the message and returns null on an exception.
		/// </summary>
		public static byte[] GetStreamStorge()
		{
			try
			{
			string path_=  PathKit.GetStreamingPathByExt("rs/000"+1,"");
			if(!File.Exists(path_))
				return null;
			FileStream file_=new FileStream(path_,FileMode.OpenOrCreate,FileAccess.Read);	
			byte[] Data_=new byte[file_.Length];
			file_.Read(Data_,0,(int)file_.Length);
			file_.Close();
			return Data_;
			}
			catch(System.Exception e)
			{
				Debug.Log(e.Message);
				return null;
			}
		}
	}
}
