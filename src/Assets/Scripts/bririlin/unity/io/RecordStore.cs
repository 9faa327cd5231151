/*
 * Persists numbered records of numbered stores as separate entries: files in a Storage area, or
 * native preference keys when the static usePreference_ flag is on. Each entry is named by the
 * store id followed by the record id, and holds an 8-byte CRC64 of the payload followed by the
 * payload, encoded as a whole by Encrypter. Reading reverses this and rejects a checksum mismatch.
 * Setup must open the storage before any file-mode call, and the two migration methods move
 * entries between files and preferences to match the current mode. Once resourceFiles_ is set,
 * store 1 becomes a read-only view of registered resource files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using bririlin.common.cfg;
using bririlin.unity.native;
using bririlin.unity.ui;
using bririlin.unity.util;

using java.lang;
using java.util;

namespace bririlin.unity.io
{
	public class RecordStore
	{
		private const int ADDR_EXIST_FLAG = -4;
		private const int ADDR_NUM_RECORDS = -8;
		private const int RSTORE_MAX = 5;
		private const int RINFO_SIZE = 25;
		private const int RSINFO_SIZE = 8;
		private const int CRC_SIZE = 8;
		private static RecordStore[] recordStores_;
		private static RecordStoreListener listener_;
		private int rsId_;
		private static string[] resourceFiles_;
		/// <summary>
		/// Opened by Setup, which CreateRecordStore also calls; it must be set before any file-mode
		/// call.
		/// </summary>
		private static Storage storage_;

		// iOSはStorageに１万ファイル以上まで増やして表示させると処理が高負荷になるため、
		// 一部をUserDefaultsに保存する方法を取る。
		// Androidは反応が良くないため、この機能をoff。
		private static bool usePreference_ = false;

		public RecordStore (int rsId)
		{
			this.rsId_ = rsId;
		}

		public static void SetPreferenceMode (bool use)
		{
			// Preference mode is honored only when APPLI_TYPE is 2 and the code is not running in
			// the editor; otherwise it stays off whatever is passed.
			usePreference_ = (Config.APPLI_TYPE != 2 || Config.UNITY_EDITOR) ? false : use;
		}
		
		public static bool Setup ()
		{
			storage_ = Storage.Open (4, true);
			return true;
		}
		
		/// <summary>
		/// Runs only in file mode. Every preference whose key is a number of at least four
		/// characters is moved to a storage file; for example key "2005" means store 2, record 5.
		/// Existing records and empty values are not written, but the key is removed either way. A
		/// failure is logged and the next key is tried.
		/// </summary>
		public static void PreferencesToFile ()
		{
			if (usePreference_)
			{
				return;
			}
			
			string[] keys = BririlinPlugin.GetPreferenceKeys ();
			
			// All keys are collected before any is moved, so entries are not removed while the key
			// list is still being walked.
			List<object[]> tempList = new List<object[]>();
			
			for (int idx=0; idx<keys.Length; idx++)
			{
				int val;
				if (keys[idx].Length < 4 || ! int.TryParse (keys[idx], out val))
				{
					continue;
				}
				
				byte[] value = BririlinPlugin.GetPreference (keys[idx]);
				tempList.Add(new object[2] { keys[idx], value });
			}
			
			for (int idx=0; idx<tempList.Count; idx++)
			{
				string key = (string)tempList[idx][0];
				byte[] value = (byte[])tempList[idx][1];

				int rsid = int.Parse(key);
				int rcid = rsid % 1000;
				rsid /= 1000;
					
				RecordStore rs = null;
				try
				{
					rs = new RecordStore(rsid);
					
					if (! rs.ExistRecord(rcid) && value.Length > 0)
					{
						string fileName = GetFileName(rsid, rcid);
						storage_.Write(fileName, value);
					}
					
					BririlinPlugin.RemovePreference(key);
				}
				catch (Exception ex)
				{
					Log.Info(ex);
				}
				finally
				{
					if (rs != null)
					{
						rs.CloseRecordStore ();
					}
					rs = null;
				}
			}
		}
		
		/// <summary>
		/// The reverse of PreferencesToFile for preference mode. Numeric storage files become
		/// preference entries, and each file is deleted afterwards.
		/// </summary>
		public static void FileToPreferences ()
		{
			if (! usePreference_)
			{
				return;
			}
			
			string[] files = storage_.GetFiles();

			List<object[]> tempList = new List<object[]>();

			for (int idx=0; idx<files.Length; idx++)
			{
				int val;
				if (files[idx].Length < 4 || ! int.TryParse (files[idx], out val))
				{
					continue;
				}

				byte[] value = storage_.Read(files[idx]);
				tempList.Add(new object[2] { files[idx], value });
			}

			for (int idx=0; idx<tempList.Count; idx++)
			{
				string key = (string)tempList[idx][0];
				byte[] value = (byte[])tempList[idx][1];

				int rsid = int.Parse(key);
				int rcid = rsid % 1000;
				rsid /= 1000;

				RecordStore rs = null;
				try
				{
					rs = new RecordStore(rsid);
					
					if (! rs.ExistRecord(rcid) && value.Length > 0)
					{
						string fileName = GetFileName(rsid, rcid);
						BririlinPlugin.PutPreference(fileName, value);
					}

					storage_.Delete(key);
				}
				catch (Exception ex)
				{
					Log.Info(ex);
				}
				finally
				{
					if (rs != null)
					{
						rs.CloseRecordStore ();
					}
					rs = null;
				}
			}
		}

		public static void CreateRecordStore ()
		{
			Setup ();
			return;
		}
		
		/// <summary>
		/// The size argument is ignored. The new index is one past the highest existing record, and
		/// the entry is created empty, so it reads back as an empty array until WriteRecord fills
		/// it.
		/// </summary>
		public int AddRecord (int size)
		{
			if (this.rsId_ == 1 && resourceFiles_ != null)
			{
				return -1;
			}

			int index = GetNumRecords();
			string fileName = GetFileName(this.rsId_, index);
			
			if (! usePreference_)
			{
				storage_.Write(fileName, new byte[0]);
			}
			else
			{
				BririlinPlugin.PutPreference(fileName, new byte[0]);
			}
			
			return index;
		}
		
		public int AddRecord (byte[] data)
		{
			if (this.rsId_ == 1 && resourceFiles_ != null)
			{
				return -1;
			}

			int index = AddRecord(data.Length);
			WriteRecord(index, data);
			return index;
		}
		
		public void WriteRecord (int rcId, byte[] data)
		{
			WriteRecord (rcId, new byte[][] { data });
		}

		/// <summary>
		/// Only data[0] is stored, and the first slot of the caller's outer array is cleared. The 8
		/// checksum bytes come first, so a 10-byte payload becomes 18 stored bytes, encoded in
		/// place.
		/// </summary>
		public void WriteRecord (int rcId, byte[][] data)
		{
			if (this.rsId_ == 1 && resourceFiles_ != null)
			{
				return;
			}
			
			string fileName = GetFileName(this.rsId_, rcId);
			
			byte[] mergedData = data[0];
			data [0] = null;
			data = null;
			
			byte[] rawData = new byte[mergedData.Length + CRC_SIZE];
			JSystem.Arraycopy (EncodeUtil.LongToByteAry (CRC64.GetValue (mergedData)
				, true), 0, rawData, 0, CRC_SIZE);
			JSystem.Arraycopy (mergedData, 0, rawData, CRC_SIZE, mergedData.Length);
			
			Encrypter.Encode (rawData);
			
			if (! usePreference_)
			{
				storage_.Write(fileName, rawData);
			}
			else
			{
				BririlinPlugin.PutPreference(fileName, rawData);
			}
		}
		
		public bool ExistRecord (int rcId)
		{
			if (this.rsId_ == 1 && resourceFiles_ != null)
			{
				return true;
			}

			IApplication current = IApplication.GetCurrentApp ();
			string fileName = GetFileName(this.rsId_, rcId);
			if (! usePreference_)
			{
				return storage_.Exists (fileName);
			}
			else
			{
				string[] keys = BririlinPlugin.GetPreferenceKeys();
				return keys.Contains(fileName);
			}
		}
		
		/// <summary>
		/// For resource store 1, rcId indexes resourceFiles_, ".dat" is added if missing, and the
		/// file is read from Storage area 3 with no checksum check. Otherwise a missing or empty
		/// entry yields an empty array. Any other entry is decoded and split into checksum and
		/// payload, and a mismatch throws IllegalFileException.
		/// </summary>
		public byte[] ReadRecord (int rcId)
		{
			if (this.rsId_ == 1 && resourceFiles_ != null)
			{
				return Storage.Read (3, false, 
				     resourceFiles_[rcId] + (! resourceFiles_[rcId].EndsWith(".dat") ? ".dat" : string.Empty)
				);
			}

			IApplication current = IApplication.GetCurrentApp ();
			string fileName = GetFileName(this.rsId_, rcId);
			byte[] data = null;
			if (! usePreference_)
			{
				data = storage_.Read (fileName);
			}
			else
			{
				data = BririlinPlugin.GetPreference(fileName);
			}
			
			if (data == null)
			{
				data = new byte[0];
			}
			
			if (data.Length == 0)
			{
				return data;
			}
			
			Encrypter.Decode (data);
			long checksum = EncodeUtil.ByteAryToLong (data, true);
			byte[] rawData = new byte[data.Length - CRC_SIZE];
			JSystem.Arraycopy (data, CRC_SIZE, rawData, 0, rawData.Length);
			data = null;
			
			if (CRC64.GetValue (rawData) != checksum)
			{
				throw new IllegalFileException();
			}
			return rawData;
		}
		
		/// <summary>
		/// Deletes only the entry at GetNumRecords() - 1, the highest index; it does nothing when
		/// the store is empty.
		/// </summary>
		public void RemoveLastRecord ()
		{
			if (this.rsId_ == 1 && resourceFiles_ != null)
			{
				return;
			}

			int index = GetNumRecords();
			if (index == 0)
			{
				return;
			}
			string fileName = GetFileName (this.rsId_, index - 1);
			if (! usePreference_)
			{
				storage_.Delete (fileName);
			}
			else
			{
				BririlinPlugin.RemovePreference(fileName);
			}
		}
		
		/// <summary>
		/// Entries are matched by their numeric name divided by 1000, after any file extension is
		/// stripped, so "2005" belongs to store 2.
		/// </summary>
		public void RemoveAllRecord ()
		{
			if (this.rsId_ == 1 && resourceFiles_ != null)
			{
				return;
			}
			
			if (! usePreference_)
			{
				string[] files = storage_.GetFiles();
				foreach (string file in files)
				{
					if (! IsRecordOf(Path.GetFileNameWithoutExtension(file), this.rsId_))
					{
						continue;
					}
					storage_.Delete(file);
				}
			}
			else
			{
				string[] keys = BririlinPlugin.GetPreferenceKeys();
				foreach (string key in keys)
				{
					if (! IsRecordOf(key, this.rsId_))
					{
						continue;
					}
					BririlinPlugin.RemovePreference(key);
				}
			}
		}

		/// <summary>
		/// In preference mode the size is that of the stored encoded bytes, including the 8
		/// checksum bytes, and -1 when the entry is absent.
		/// </summary>
		public int GetRecordSize (int rcId)
		{
			if (this.rsId_ == 1 && resourceFiles_ != null)
			{
				return 0;
			}

			string fileName = GetFileName (this.rsId_, rcId);
			if (! usePreference_)
			{
				return storage_.GetSize (fileName);
			}
			else
			{
				byte[] value = BririlinPlugin.GetPreference(fileName);
				if (value == null)
				{
					return -1;
				}
				return value.Length;
			}
		}

		/// <summary>
		/// The result is the highest index plus one, not the number of entries, so records 0 and 3
		/// give 4.
		/// </summary>
		public int GetNumRecords ()
		{
			if (this.rsId_ == 1 && resourceFiles_ != null)
			{
				return 0;
			}

			IApplication current = IApplication.GetCurrentApp ();
			int numRecords = 0;

			string[] files = null;
			if (! usePreference_)
			{
				files = storage_.GetFiles();
			}
			else
			{
				files = BririlinPlugin.GetPreferenceKeys();
			}
			
			foreach (string file in files)
			{
				// An entry is selected when its first character equals the digit character '0' +
				// rsId.
				if (file == null || StringEx.CharAt(file, 0) != '0' + this.rsId_)
				{
					continue;
				}
				int index = JInteger.ParseInt(Path.GetFileNameWithoutExtension(file)) % 1000;

				if (numRecords <= index)
				{
					numRecords = index + 1;
				}
			}

			return numRecords;
		}
		
		public static RecordStore OpenRecordStore (int rsId)
		{
			RecordStore recordStore = new RecordStore (rsId);
			return recordStore;
		}
		
		/// <summary>
		/// Opens the store, writes, and closes it in finally; ReadRecord below follows the same
		/// pattern.
		/// </summary>
		public static void WriteRecord (int rsId, int rcId, byte[] data)
		{
			RecordStore recordStore = null;

			try
			{
				recordStore = OpenRecordStore (rsId);
				recordStore.WriteRecord (rcId, data);
			}
			finally
			{
				if (recordStore != null)
				{
					recordStore.CloseRecordStore ();
				}
				recordStore = null;
			}
		}
		
		public static byte[] ReadRecord (int rsId, int rcId)
		{
			RecordStore recordStore = null;
			byte[] result;

			try
			{
				recordStore = OpenRecordStore (rsId);
				result = recordStore.ReadRecord (rcId);
			}
			finally
			{
				if (recordStore != null)
				{
					recordStore.CloseRecordStore ();
				}
				recordStore = null;
			}

			return result;
		}
		
		/// <summary>
		/// No per-instance resources are held, so closing does nothing.
		/// </summary>
		public void CloseRecordStore ()
		{
		}
		
		/// <summary>
		/// Always reports 1 MiB; since GetSize returns 0, GetCapacity reports the same value.
		/// </summary>
		public int GetSizeAvailable ()
		{
			return 1024 * 1024;
		}
		
		public int GetCapacity ()
		{
			return this.GetSizeAvailable () + this.GetSize ();
		}
		
		public int GetSize ()
		{
            return 0;
		}

		public static int GetRecordInfoSize ()
		{
			return RINFO_SIZE + RSINFO_SIZE;
		}

		private int GetDataWriteSize (int size)
		{
			return 9 + size;
		}
		
		public static void SetListener (RecordStoreListener listener)
		{
			listener_ = listener;
			return;
		}
		
		private static bool IsRecordOf(string name, int rsId)
		{
			int val;
			return name != null && name.Length >= 4 && int.TryParse(name, out val) && val / 1000 == rsId;
		}

		/// <summary>
		/// The record id is formatted to three characters with '0' fill, matching the /1000 and
		/// %1000 split used when names are parsed; for example store 2, record 7 gives "2007".
		/// </summary>
		private static string GetFileName(int rsId, int rcId)
		{
			return ("" + rsId) + StringUtil.FormatString(JString.ValueOf(rcId), 3, '0', false);
		}

		public static void SetResourceFiles(string[] files)
		{
			resourceFiles_ = files;
		}

		/// <summary>
		/// Appends the file and returns its index, which becomes the rcId that store 1's ReadRecord
		/// uses. Registering any file also turns store 1 into a read-only view.
		/// </summary>
		public static int RegistResource(string file)
		{
			if (resourceFiles_ == null)
			{
				resourceFiles_ = new string[0];
			}
			resourceFiles_ = ArrayUtil.Expand<string>(resourceFiles_, resourceFiles_.Length + 1);
			resourceFiles_[resourceFiles_.Length - 1] = file;
			return resourceFiles_.Length - 1;
		}

		/// <summary>
		/// Returns null when no resources are registered or the id is past the end.
		/// </summary>
		public static string GetResourceFile(int id)
		{
			if (resourceFiles_ == null || id >= resourceFiles_.Length)
			{
				return null;
			}
			return resourceFiles_[id];
		}
	}
}
