/*
 * Moves save and resource data between local record stores, files under PathKit.RESROOT,
 * PlayerPrefs and remote storage. SavePlayerSysData and SavePlayerNetData pass a buffer to
 * SaveData, which runs only after login has finished. In split-update mode it sends a differential
 * patch against the baseline buffers held in MonkeyMC. Otherwise it compresses the whole buffer
 * and parks it in OssUpdateListDic under a rising index, and the server's reply reaches
 * OnOssPutBucketRes, which finds the buffer by that index and uploads it. LoadBaseGameData fills
 * those baselines from streaming assets when they are still null.
 */
namespace Assets.Scripts.data
{
    using Assets.MonkeyScript;
    using java.io;
    using java.lang;
    using java.util;
    using Calendar = java.util.JCalendar;
    using bririlin.common.cfg;
    using bririlin.unity.io;
    using bririlin.unity.native;
    using bririlin.unity.util;
    using main;
    using rennotia;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using UnityEngine;


    /// <summary>
    /// Holds only static state apart from the LoadBaseGameData coroutine, so GetInstance exists
    /// mainly to give callers an object to start that coroutine on.
    /// </summary>
    internal class MonkeyData
    {
        public MonkeyData()
        {
        }

        /// <summary>
        /// 测试服务器存储上传网址
        /// </summary>
        public static string StoreHost = "127.0.0.1";
        /// <summary>
        /// Built once during static initialization from StoreHost, which is declared just above and
        /// so is already set; assigning StoreHost later does not change this URL.
        /// </summary>
        public static string M_StoreData_SendGaojiZhangHaoUrl = "http://" + StoreHost + "/developer/saveGaojiZhangHao/api/upload.php?";
        /// <summary>
        /// 测试用的读入用网络数据
        /// </summary>
        public static byte[] TestDownloadNetPlayerData = null;
        /// <summary>
        /// 上传中的数据临时bucket
        /// </summary>
        public static Dictionary<int, OssUpdateDataBucketItem> OssUpdateListDic = new Dictionary<int, OssUpdateDataBucketItem>();
        /// <summary>
        /// 上传中的数据临时index
        /// </summary>
        public static int GI_OssUpdateIndex = 0;
        /// <summary>
        /// 实例
        /// </summary>
        private static MonkeyData instance = null;
        /// <summary>
        /// 用户Id
        /// </summary>
        public static string UserId = "1000";
        private static ISubscriber _serverAllowSaveToOss;


        /// <summary>
        /// Creates the shared instance on the first call and returns the same object afterwards.
        /// </summary>
        public static MonkeyData GetInstance()
        {
            if (instance == null)
            {
                instance = new MonkeyData();
            }

            return instance;
        }

        /// <summary>
        /// Keeps a string in PlayerPrefs under a fixed key that ReadData reads back. This overload
        /// is unrelated to the public SaveData that uploads save buffers.
        /// </summary>
        private static void SaveData(string saveLocalPayStorge)
        {
            PlayerPrefs.SetString("MonkeyStoreData", saveLocalPayStorge);
        }

        private static string ReadData()
        {
            return PlayerPrefs.GetString("MonkeyStoreData");
        }

        /// <summary>
        /// Replaces the stream argument at once with the entry named _name from the jar and copies
        /// that entry's bytes to a file of the same name under RESROOT. The finally block closes
        /// the entry stream even when reading or writing throws. Because C# passes the reference by
        /// value, the caller's variable stays untouched.
        /// </summary>
        private static void SaveSingleTxt(InputStream stream, JarInflater jar, string _name)
        {
            try
            {
                stream = jar.GetInputStream(_name);
                byte[] bytes = StreamUtil.Read(stream);
                SaveDataLocalByName(bytes, _name);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                stream = null;
            }
        }

        /// <summary>
        /// Reads the packed XLS record from the resource record store and opens it as a jar
        /// archive. The entry names come from the list stored in its "scr.inf" entry, and each
        /// named entry is extracted to RESROOT.
        /// </summary>
        public static void SaveSkiXLS()
        {
            int i = 0;
            // The store is closed as soon as the record is read, so only the in-memory buffer is
            // used after this.
            RecordStore store = RecordStore.OpenRecordStore(AppData.RS_RESOURCE);
            byte[] buf = store.ReadRecord(AppData.RSRES_XLS);
            store.CloseRecordStore();
            i++;
            JarInflater jar = null;
            jar = new JarInflater(buf);
            {

                InputStream stream = null;
                try
                {
                    string[] files = StringUtil.LoadStringArray(jar, "scr.inf", true);
                    foreach (string _name in files)
                    {
                        SaveSingleTxt(stream, jar, _name);
                    }
                }
                finally { };

            }
            if (jar != null)
            {
                jar.Close();
            }
            jar = null;
        }

        /// <summary>
        /// Does the same extraction as SaveSkiXLS but with a fixed list of 21 entry names instead
        /// of the list read from "scr.inf".
        /// </summary>
        public static void SavefukuyaXLS()
        {
            int i = 0;
            RecordStore store = RecordStore.OpenRecordStore(AppData.RS_RESOURCE);
            byte[] buf = store.ReadRecord(AppData.RSRES_XLS);
            store.CloseRecordStore();
            i++;
            JarInflater jar = null;
            jar = new JarInflater(buf);
            {

                InputStream stream = null;

                SaveSingleTxt(stream, jar, "manual.txt");
                SaveSingleTxt(stream, jar, "talk.txt");
                SaveSingleTxt(stream, jar, "news.txt");
                SaveSingleTxt(stream, jar, "strtbl.txt");
                SaveSingleTxt(stream, jar, "events.txt");
                SaveSingleTxt(stream, jar, "request.txt");
                SaveSingleTxt(stream, jar, "ranking.txt");
                SaveSingleTxt(stream, jar, "stage.txt");
                SaveSingleTxt(stream, jar, "maker.txt");
                SaveSingleTxt(stream, jar, "job.txt");
                SaveSingleTxt(stream, jar, "coordinate.txt");
                SaveSingleTxt(stream, jar, "trophy.txt");
                SaveSingleTxt(stream, jar, "shop_event.txt");
                SaveSingleTxt(stream, jar, "floor.txt");
                SaveSingleTxt(stream, jar, "item.txt");
                SaveSingleTxt(stream, jar, "talent.txt");
                SaveSingleTxt(stream, jar, "character.txt");
                SaveSingleTxt(stream, jar, "clothes.txt");
                SaveSingleTxt(stream, jar, "combination.txt");
                SaveSingleTxt(stream, jar, "chips.txt");
                SaveSingleTxt(stream, jar, "evtmsgs.txt");
            }
            if (jar != null)
            {
                jar.Close();
            }
            jar = null;
        }

        /// <summary>
        /// Writes bytes to RESROOT with _name appended directly. FileMode.Create truncates any
        /// existing file, so the result holds exactly these bytes.
        /// </summary>
        public static void SaveDataLocalByName(byte[] bytes, string _name)
        {
            string filePath = PathKit.RESROOT + _name;
            FileStream SaveFileHelper = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            BinaryWriter binWriterObj = new BinaryWriter(SaveFileHelper);
            binWriterObj.Flush();
            binWriterObj.BaseStream.Seek(0, SeekOrigin.Begin);
            binWriterObj.Write(bytes);
            binWriterObj.Close();
        }

        /// <summary>
        /// Builds the uploadable system save: five fixed header bytes, the application type byte,
        /// the pull-type byte, and then every record of the system record store. The records are
        /// read from index 0 to count minus 1 and written through StreamUtil.Write with its flag
        /// set.
        /// </summary>
        public static byte[] GetPlayerNetData()
        {
            int pullType = -1;
            AppData instance = AppData.GetInstance();
            string version = "dev=" + instance.platform_ + "\n" + "ver" + AppData.APPLI_VERSION + "\n";
            // pullType is fixed at -1 above, so this branch and the one that adds the records
            // always run. The byte written for it is -1.
            if (pullType == -1)
            {
                version = version + "system";
            }
            ByteListOutputStream os = new ByteListOutputStream();
            StreamUtil.WriteByte(os, 0x73);
            StreamUtil.WriteByte(os, 0x61);
            StreamUtil.WriteByte(os, 0x76);
            StreamUtil.WriteByte(os, 0x65);
            StreamUtil.WriteByte(os, 0x30);
            StreamUtil.WriteByte(os, (sbyte)Config.APPLI_TYPE);
            if (pullType == -1)
            {
                StreamUtil.WriteByte(os, (sbyte)pullType);
                RecordStore store = null;
                // The finally block closes the record store even if reading a record throws, and
                // the partial buffer is then never returned.
                try
                {
                    store = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
                    int num = store.GetNumRecords();
                    for (int i = 0; i < num; i++)
                    {
                        StreamUtil.Write(os, store.ReadRecord(i), true);
                    }
                }
                finally
                {
                    if (store != null)
                    {
                        store.CloseRecordStore();
                    }
                    store = null;
                }
            }
            return os.ToByteArray();
        }

        /// <summary>
        /// 测试服务器下载
        /// </summary>
        public static void DownloadPlayerNetData(string fileName)
        {
            string filePath = @"\\" + StoreHost + @"\update\" + fileName;
            if (System.IO.File.Exists(filePath))
            {
                FileStream SaveFileHelper = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                TestDownloadNetPlayerData = new byte[SaveFileHelper.Length];
                SaveFileHelper.Read(TestDownloadNetPlayerData, 0, (int)SaveFileHelper.Length);
                SaveFileHelper.Close();
            }
            // The prepared flag is set whether or not the file existed. A missing file leaves
            // TestDownloadNetPlayerData with its previous value, which starts as null.
            Singleton<Globals>.Instance.MOssManager.isDownLoadDataPrepared = true;
        }

        /// <summary>
        /// Sends the system buffer through SaveData as slot 99 with gold 0, file name "sys" and
        /// type 1. Slot 99 is the case SaveData diffs against MonkeyMC.LastSystemData.
        /// </summary>
        public static void SavePlayerSysData(byte[] data, string gameDate)
        {
            if (GameDefines.loginFinish)
            {
                MonkeyData.SaveData( data, 99, 0, gameDate, "sys", 1);
            }
        }

        /// <summary>
        /// Rebuilds the system-store buffer through GetPlayerNetData and passes it to SaveData with
        /// the default type 2. The login check is repeated inside SaveData.
        /// </summary>
        public static void SavePlayerNetData(int slotNum, long gold, string gameDate, string fileName)
        {
            if (!GameDefines.loginFinish)
            {
                return;
            }

            byte[] arrayOfByte = MonkeyData.GetPlayerNetData();
            MonkeyData.SaveData( arrayOfByte, slotNum, gold, gameDate, fileName);
        }

        /// <summary>
        /// Coroutine that loads the system and game baselines used for diffing. Each is loaded only
        /// while its MonkeyMC field is null and is decompressed after reading. The editor reads the
        /// file synchronously; Android loads it through WWW and yields until it arrives. Other
        /// platforms load nothing.
        /// </summary>
        public IEnumerator LoadBaseGameData()
        {
            #region 读取系统存档

            if (MonkeyMC.LastSystemData == null)
            {
                // "slotNum" + 1 gives "slotNum1", and replacing "a" in "100_a" gives
                // "100_slotNum1". The game save below resolves to "100_slotNum2" in the same way.
                string filePath = PathKit.GetStreamingPathByExt("100_a".Replace("a", "slotNum" + 1), string.Empty);
                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if (System.IO.File.Exists(filePath))
                    {
                        FileStream SaveFileHelper = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                        MonkeyMC.LastSystemData = new byte[SaveFileHelper.Length];
                        SaveFileHelper.Read(MonkeyMC.LastSystemData, 0, (int)SaveFileHelper.Length);
                        SaveFileHelper.Close();
                    }
                    // Decompression runs even when the file was missing and the field is still
                    // null; what that does depends on CompressioManager.
                    MonkeyMC.LastSystemData = CompressioManager.Instance.DecompressionMemoryData(MonkeyMC.LastSystemData);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    WWW www = null;
                    www = new WWW(filePath);
                    yield return www;
                    MonkeyMC.LastSystemData = www.bytes;
                    MonkeyMC.LastSystemData = CompressioManager.Instance.DecompressionMemoryData(MonkeyMC.LastSystemData);
                }
            }

            #endregion

            #region 读取游戏存档

            if (MonkeyMC.LastGameData == null)
            {
                string filePath = PathKit.GetStreamingPathByExt("100_a".Replace("a", "slotNum" + 2), string.Empty);
                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if (System.IO.File.Exists(filePath))
                    {
                        FileStream SaveFileHelper = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                        MonkeyMC.LastGameData = new byte[SaveFileHelper.Length];
                        SaveFileHelper.Read(MonkeyMC.LastGameData, 0, (int)SaveFileHelper.Length);
                        SaveFileHelper.Close();
                    }
                    MonkeyMC.LastGameData = CompressioManager.Instance.DecompressionMemoryData(MonkeyMC.LastGameData);
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    WWW www = null;
                    www = new WWW(filePath);
                    yield return www;
                    MonkeyMC.LastGameData = www.bytes;
                    MonkeyMC.LastGameData = CompressioManager.Instance.DecompressionMemoryData(MonkeyMC.LastGameData);
                }
            }

            #endregion
        }

        /// <summary>
        /// Uploads one save buffer once login has finished. Slot 99 (system) and slot 0 (game) take
        /// the differential path when split updates are enabled. Every other case, including other
        /// slots in split mode, falls through to the whole-buffer branch at the end. The type
        /// defaults to 2 for game saves.
        /// </summary>
        public static void SaveData(byte[] bytes, int slotNum, long gold, string gameDate, string fileName,int type=2)
        {
            if (!GameDefines.loginFinish)
            {
                return;
            }
            // Builds the server key as game id, player id and "slotNum" plus slot + 1. Slot 0
            // becomes "..._slotNum1" and slot 99 becomes "..._slotNum100".
            string storeKey = GameDefines.GAME_ID + "_" + Singleton<Globals>.Instance.MGameDataManager.MActorData.PlayerID + "_" + "slotNum" + (slotNum + 1);
            // Strips backspace characters (U+0008) from the file name before it is sent.
            fileName = fileName.Replace("\u0008", string.Empty);
            
            #region 差分更新

            // DoPatchFile and the merge below fill these three lists. The lists are sent together
            // with the full buffer, and any non-empty list means something changed.
            List<global::Assets.MonkeyScript.MonkeyMC.PatchNode> patchNodeList = new List<global::Assets.MonkeyScript.MonkeyMC.PatchNode>();
            List<global::Assets.MonkeyScript.MonkeyMC.PatchNode> extNodeList = new List<global::Assets.MonkeyScript.MonkeyMC.PatchNode>();
            List<global::Assets.MonkeyScript.MonkeyMC.PatchNode> removeNodeList = new List<global::Assets.MonkeyScript.MonkeyMC.PatchNode>();

            // Stays true unless a patch attempt succeeds. A failed or skipped diff therefore
            // reaches the fallback branch below.
            bool isUploadOss = true;
            if (GameDefines.UseSplitUpdateData)
            {
                if (slotNum == 99)
                {
                    // On success the baseline is replaced only when a list is non-empty, so an
                    // unchanged save sends nothing and keeps the old baseline. Either way the
                    // whole-buffer upload is skipped.
                    if (MonkeyMC.DoPatchFile(MonkeyMC.LastSystemData, bytes, patchNodeList, extNodeList, removeNodeList))
                    {
                        if (patchNodeList.Count != 0 || extNodeList.Count != 0 || removeNodeList.Count != 0)
                        {
                            NetSender.Instance.RequestSaveScord(fileName, storeKey, gold, gameDate, type, 0);
                            NetSender.Instance.SendGameData(1, false, bytes, bytes.Length, patchNodeList, extNodeList, removeNodeList);
                            MonkeyMC.LastSystemData = bytes;
                        }
                        isUploadOss = false;
                    }
                }
                else if (slotNum == 0)
                {
                    // One failed per-bin node is enough to force the full diff below.
                    bool isAllBinUpdateOK = true;
                    for (int i = 0; i < MonkeyMC.GameUpdateDataBinNode.Length; i++)
                    {
                        MonkeyMC.BinPatchNode TryPatchNode = MonkeyMC.GameUpdateDataBinNode[i];
                        if (TryPatchNode.isOK == false)
                        {
                            isAllBinUpdateOK = false;
                        }
                    }
                    // Takes the full diff on the first save (no recorded end index), when the old
                    // or new buffer length no longer matches the recorded end indices, or when any
                    // bin node failed. In every other case the quicker prefix-plus-bins route in
                    // the else branch is used.
                    if (MonkeyMC.I_GameLastEndIndex == 0 ||
                        MonkeyMC.I_GameLastEndIndex != MonkeyMC.LastGameData.Length ||
                        MonkeyMC.I_GameEndIndex != bytes.Length ||
                        isAllBinUpdateOK == false)   //一般更新存档末尾不动或者边长
                    {
                        MonkeyMC.I_GameLastStartIndex = MonkeyMC.I_GameStartIndex;
                        MonkeyMC.I_GameLastEndIndex = MonkeyMC.I_GameEndIndex;

                        // Snapshots the first I_GameStartIndex bytes of the new buffer as the
                        // prefix the else branch diffs against next time. The buffer must be at
                        // least that long.
                        MonkeyMC.B_GamePatchLastData = new byte[MonkeyMC.I_GameStartIndex];
                        for (int i = 0; i < MonkeyMC.I_GameStartIndex; i++)
                        {
                            MonkeyMC.B_GamePatchLastData[i] = bytes[i]; 
                        }

                        if (MonkeyMC.DoPatchFile(MonkeyMC.LastGameData, bytes, patchNodeList, extNodeList, removeNodeList))
                        {
                            if (patchNodeList.Count != 0 || extNodeList.Count != 0 || removeNodeList.Count != 0)
                            {
                                NetSender.Instance.RequestSaveScord(fileName, storeKey, gold, gameDate, type, 0);
                                NetSender.Instance.SendGameData(2, false, bytes, bytes.Length, patchNodeList, extNodeList, removeNodeList);
                                MonkeyMC.LastGameData = bytes;
                            }
                            isUploadOss = false;
                        }
                    }
                    else               //抖动缩小和抖动增加
                    {
                        // Copies the current prefix so it can be diffed against the snapshot and
                        // then become the next snapshot.
                        byte[] _buff_0 = new byte[MonkeyMC.I_GameStartIndex];//之前bytes
                        for (int i = 0; i < MonkeyMC.I_GameStartIndex; i++)
                        {
                            _buff_0[i] = bytes[i];
                        }
                        // If this prefix diff fails, isUploadOss keeps its initial true, so the
                        // save goes to the fallback branch. The snapshot and indices are still
                        // updated below.
                        if (MonkeyMC.DoPatchFile(MonkeyMC.B_GamePatchLastData, _buff_0, patchNodeList, extNodeList, removeNodeList))  //没有抖动
                        {
                            for (int i = 0; i < MonkeyMC.GameUpdateDataBinNode.Length; i++)
                            {
                                MonkeyMC.BinPatchNode TryPatchNode = MonkeyMC.GameUpdateDataBinNode[i];
                                if (TryPatchNode.isOK)
                                {
                                    foreach (global::Assets.MonkeyScript.MonkeyMC.PatchNode node in TryPatchNode.PatchNodeList)
                                    {
                                        // Shifts each precomputed node from bin-relative to
                                        // buffer-relative by adding the bin's LastIndex. The node
                                        // objects are changed in place. For example, a node at 4
                                        // in a bin whose LastIndex is 1000 is sent as 1000 + 4 =
                                        // 1004.
                                        node.index += TryPatchNode.LastIndex;
                                        patchNodeList.Add(node);
                                    }

                                    foreach (global::Assets.MonkeyScript.MonkeyMC.PatchNode node in TryPatchNode.ExtNodeList)
                                    {
                                        node.index += TryPatchNode.LastIndex;
                                        extNodeList.Add(node);
                                    }

                                    foreach (global::Assets.MonkeyScript.MonkeyMC.PatchNode node in TryPatchNode.RemoveNodeList)
                                    {
                                        node.index += TryPatchNode.LastIndex;
                                        removeNodeList.Add(node);
                                    }

                                }
                            }

                            // Checks the merged lists against the old and new full buffers. A
                            // failed check sends the save to the fallback branch instead of
                            // sending patches.
                            if (MonkeyMC.DoCheckFile(MonkeyMC.LastGameData, bytes, patchNodeList, extNodeList, removeNodeList))
                            {
                                if (patchNodeList.Count != 0 || extNodeList.Count != 0 || removeNodeList.Count != 0)
                                {
                                    NetSender.Instance.RequestSaveScord(fileName, storeKey, gold, gameDate, type, 0);
                                    NetSender.Instance.SendGameData(2, false, bytes, bytes.Length, patchNodeList, extNodeList, removeNodeList);
                                    MonkeyMC.LastGameData = bytes;
                                }
                                isUploadOss = false;
                            }
                            else
                            {
                                isUploadOss = true;
                            }
                        }
                        MonkeyMC.I_GameLastStartIndex = MonkeyMC.I_GameStartIndex;
                        MonkeyMC.I_GameLastEndIndex = MonkeyMC.I_GameEndIndex;

                        MonkeyMC.B_GamePatchLastData = _buff_0;
                    }
                }
            }
            #endregion

            // In split mode the whole buffer is not sent; a real-time error flag is set instead.
            // Without split mode the buffer is compressed and queued for upload.
            if (isUploadOss)
            {
                if (GameDefines.UseSplitUpdateData)
                {
                    CYReceiver.RealTimeError = true;
                }
                else
                {
                    byte[] result = null;
                    result = CompressioManager.Instance.CompressionMemoryData(bytes);
                    SaveDataToOss(result, storeKey, gold, gameDate, fileName, type);
                }
            }
        }

        /// <summary>
        /// Same write as SaveDataLocalByName: the target under RESROOT is truncated and receives
        /// exactly the given content.
        /// </summary>
        private static void SaveDataToLocal(byte[] content, string saveFileName)
        {
            string filePath = PathKit.RESROOT + saveFileName;
            FileStream SaveFileHelper = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            BinaryWriter binWriterObj = new BinaryWriter(SaveFileHelper);
            binWriterObj.Flush();
            binWriterObj.BaseStream.Seek(0, SeekOrigin.Begin);
            binWriterObj.Write(content);
            binWriterObj.Close();
        }

        /// <summary>
        /// 测试服务器上传用
        /// </summary>
        private static void SaveBinByteToLocalServer()
        {
            // Builds the same header and system-record payload as GetPlayerNetData. It then cuts
            // the payload into chunks and posts one chunk to the test upload URL.
            int op_type = -1;
            AppData instance = AppData.GetInstance();
            string application = "dev=" + instance.platform_ + "\nver" + AppData.APPLI_VERSION + "\n";
            if (op_type == -1)
            {
                application = application + "system";
            }

            ByteListOutputStream out_Renamed = new ByteListOutputStream();
            StreamUtil.WriteByte(out_Renamed, 115);
            StreamUtil.WriteByte(out_Renamed, 97);
            StreamUtil.WriteByte(out_Renamed, 118);
            StreamUtil.WriteByte(out_Renamed, 101);
            StreamUtil.WriteByte(out_Renamed, 48);
            StreamUtil.WriteByte(out_Renamed, (sbyte)Config.APPLI_TYPE);
            if (op_type == -1)
            {
                StreamUtil.WriteByte(out_Renamed, (sbyte)op_type);
                RecordStore appli_store = null;
                try
                {
                    appli_store = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
                    int size = appli_store.GetNumRecords();
                    for (int i = 0; i < size; i++)
                    {
                        StreamUtil.Write(out_Renamed, appli_store.ReadRecord(i), true);
                    }
                }
                finally
                {
                    if (appli_store != null)
                    {
                        appli_store.CloseRecordStore();
                    }
                    appli_store = null;
                }
            }

            Vector uploadData = new Vector();

            // Chunk size of 20 MiB (20 × 1024 × 1024). For a 50,000,000-byte payload, the loop
            // makes chunks of 20,971,520, 20,971,520 and 8,056,960 bytes, with indices "0", "1"
            // and "2".
            int maxLength = 20971520;
            int netDataLength = out_Renamed.Size();
            int startIndex = 0;
            int i2 = 0;
            while (startIndex < out_Renamed.Size())
            {
                // The last chunk takes whatever remains, so no chunk reads past the end of the
                // buffer.
                int length = (netDataLength - startIndex) > maxLength ? maxLength : (netDataLength - startIndex);
                // Each entry holds the chunk bytes, a fixed tag, and the chunk index as a string.
                // The index string is used as the index parameter of the URL.
                uploadData.Add(new object[] { out_Renamed.ToByteArray(startIndex, length), "save", JString.ValueOf(i2) });
                startIndex += maxLength;
                i2++;
            }

            int uploadCount = uploadData.Size();

            string date = getDate();

            // The upload name comes from a segment of the RESROOT path. Because a trailing slash
            // leaves an empty last element, index Length - 2 is the last directory name. For
            // example, "a/b.c/" splits into "a", "b.c" and "", so Length - 2 picks "b.c". Android
            // takes one segment higher.
            string[] splitString = PathKit.RESROOT.Split('/');

            string subFileName = string.Empty;
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                subFileName = splitString[splitString.Length - 2] + "_" + date;
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                subFileName = splitString[splitString.Length - 3] + "_" + date;
            }
            else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                subFileName = splitString[splitString.Length - 2] + "_" + date;
            }
            else
            {
                subFileName = splitString[splitString.Length - 2] + "_" + date;
            }

            // Dots in the folder name and date become underscores, so "b.c" plus the date turns
            // into "b_c_" followed by the date with underscores.
            subFileName = subFileName.Replace('.', '_');

            // Posts the first entry. A failed connection is swallowed, so nothing is retried or
            // reported. The chunk reference is then cleared and the entry removed.
            object[] sendObj = (object[])uploadData.ElementAt(0);
            
            {
                try
                {
                    Http.Connect(M_StoreData_SendGaojiZhangHaoUrl + "file=" + subFileName + "&" + "index=" + sendObj[2] + "&" + "date=(" + date + ")", (byte[])sendObj[0], true);
                }
                catch (System.Exception)
                {
                }
            }
            sendObj[0] = null;
            uploadData.RemoveElementAt(0);
        }

        /// <summary>
        /// Returns local time as year.month.day_hour, with each part below ten padded to two
        /// digits. The calendar month is zero-based, so index 0 becomes "01", and hour 9 becomes
        /// "09".
        /// </summary>
        public static string getDate()
        {
            string sRet = string.Empty;
            java.util.JCalendar calendar = java.util.JCalendar.GetInstance();
            calendar.SetTime(new java.util.JDate(java.lang.JSystem.CurrentTimeMillis()));

            int year = calendar.Get(Calendar.YEAR);
            int month = calendar.Get(Calendar.MONTH);
            int os_day = calendar.Get(Calendar.DAY_OF_MONTH);
            int os_h = calendar.Get(Calendar.HOUR_OF_DAY);
            int os_m = calendar.Get(Calendar.MINUTE);
            int os_s = calendar.Get(Calendar.SECOND);
            string y = string.Empty + year;
            string mon = string.Empty + (month + 1);
            if (StringEx.Length(mon) == 1)
            {
                mon = "0" + mon;
            }
            string d = string.Empty + os_day;
            if (StringEx.Length(d) == 1)
            {
                d = "0" + d;
            }
            string h = string.Empty + os_h;
            if (StringEx.Length(h) == 1)
            {
                h = "0" + h;
            }
            string m = string.Empty + os_m;
            if (StringEx.Length(m) == 1)
            {
                m = "0" + m;
            }
            string s = string.Empty + os_s;
            if (StringEx.Length(s) == 1)
            {
                s = "0" + s;
            }

            sRet = string.Empty + y + "." + mon + "." + d + "_" + h;

            return sRet;
        }

        /// <summary>
        /// Ignores content and delegates to SaveBinByteToLocalServer, which builds its own payload
        /// from the system record store.
        /// </summary>
        public static void SaveDataToAndroidExternDir(byte[] content)
        {
            SaveBinByteToLocalServer();
        }

        /// <summary>
        /// 测试服务器上传用
        /// </summary>
        /// <param name="content"></param>
        private static void SaveDataToAndroidExternDir_2(byte[] content)
        {
            
            // Takes the last directory name of RESROOT, with its dots turned to underscores, as
            // the output name; see the split example in SaveBinByteToLocalServer.
            string[] splitString = PathKit.RESROOT.Split('/');
            string subFileName = splitString[splitString.Length - 2];
            subFileName = subFileName.Replace('.', '_');
            string filePath = string.Empty;
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                filePath = @"\\" + StoreHost + @"\update\" + subFileName;
                FileStream SaveFileHelper = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                BinaryWriter binWriterObj = new BinaryWriter(SaveFileHelper);
                binWriterObj.Flush();
                binWriterObj.BaseStream.Seek(0, SeekOrigin.Begin);
                binWriterObj.Write(content);
                binWriterObj.Close();
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                filePath = Application.persistentDataPath;
                // Cuts persistentDataPath at its "/Android" segment to reach the storage root. The
                // .save file itself is written through the native plugin.
                filePath = filePath.Substring(0, filePath.IndexOf("/Android"));
                filePath += "/welmelia/";
                string dstDir = filePath + subFileName;
                string fileName = string.Empty;

                subFileName = subFileName + ".save";
                BririlinPlugin.SaveToSd(subFileName, content, out fileName);
            }
            else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On macOS editor and iOS only the path is computed, and nothing is written.
                filePath = @"\\" + StoreHost + @"\update\" + subFileName;
            }
        }

        /// <summary>
        /// Queues the compressed buffer under the next index and requests a save slot for it. The
        /// buffer leaves the dictionary only in OnOssPutBucketRes, and only in its editor branch.
        /// </summary>
        private static void SaveDataToOss(byte[] content,string scordWholeName,long gold,string gameDate,string fileName,int type)
        {
            ++GI_OssUpdateIndex;
            OssUpdateDataBucketItem bucketItem = new OssUpdateDataBucketItem();
            bucketItem._type = type;
            bucketItem._data = content;
            OssUpdateListDic.Add(GI_OssUpdateIndex, bucketItem);
            NetSender.Instance.RequestSaveScord(fileName, scordWholeName, gold, gameDate, type,GI_OssUpdateIndex);
        }

        /// <summary>
        /// Handles the server's bucket reply for a buffer queued by SaveDataToOss. A reply whose
        /// bufIndex has no entry is ignored.
        /// </summary>
        public static void OnOssPutBucketRes(GS2C_OSS_Put_Bucket_Res res)
        {
            OssUpdateDataBucketItem bucketItem = null;
            if (!OssUpdateListDic.TryGetValue(res.bufIndex, out bucketItem))
            {
                return;
            }
            byte[] content = bucketItem._data;

            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                #region 测试服务器上传用

                string[] splitString = res.objKey.Split('/');
                // Uses the third '/'-separated segment of the object key as the test file name;
                // "a/b/c" gives "c". A key with fewer segments would throw here.
                string subFileName = splitString[2];
                string date = getDate();
                int operateId = res.operateId;
                try
                {
                    Http.Connect(M_StoreData_SendGaojiZhangHaoUrl + "file=" + subFileName + "&" + "index=" + 1 + "&" + "date=(" + date + ")", content, true);
                }
                catch (System.Exception)
                {
                }

                OssUpdateListDic.Remove(res.bufIndex);
                // The editor path removes the entry and reports the save result right away, since
                // no real bucket upload takes place.
                NetSender.Instance.RequestCheckSaveResult(operateId, 1, "1234567890abcdefg0"  + "WindowsTest");
                #endregion
            }
            else
            {

                int _operateId = res.operateId;
                string _bucket = res.bucket;
                string _objKey = res.objKey;

                // Off the editor, OssManager receives the buffer together with the bucket and key
                // from the reply. The dictionary entry is not removed here.
                Singleton<Globals>.Instance.MOssManager.UpLoadToOss(res.bufIndex, _operateId, _bucket, _objKey, content);
            }

        }

        /// <summary>
        /// Returns the whole file under RESROOT, or null when it is missing or any I/O step throws.
        /// The exception message is logged.
        /// </summary>
        public static byte[] LoadDataFromLocal(string fileName)
        {
            try
            {
                string filePath = PathKit.RESROOT + fileName;
                if (!System.IO.File.Exists(filePath))
                {
                    return null;
                }
                FileStream SaveFileHelper = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Read);
                byte[] bytes = new byte[SaveFileHelper.Length];
                SaveFileHelper.Read(bytes, 0, (int)SaveFileHelper.Length);
                SaveFileHelper.Close();
                return bytes;
            }
            catch (System.Exception e)
            {

                Debug.Log(e.Message);
                return null;
            }

        }

        /// <summary>
        /// Compares the MD5 of data with the server record list. It returns -1 when the list is
        /// null or empty or no record has this file name, and 0 when the first record with the name
        /// has the same hash. Otherwise it returns that record's operatId.
        /// </summary>
        public static int CheckMD5(string fileName, byte[] data)
        {
            string dataMD5 = DataHelper.GetMD5HashFromByteArry(data);

            Dictionary<int, OssManager.ScordStru> scordList = Singleton<Globals>.Instance.MOssManager.GetScordList();
            if (scordList == null || scordList.Count() < 1)
            {
                return -1;
            }

            foreach (OssManager.ScordStru scord in scordList.Values)
            {
                if (scord.scordFileName.Equals(fileName))
                {

                    if (scord.md5.Equals(dataMD5))
                    {
                        return 0;
                    }
                    else
                    {
                        return scord.operatId;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Deletes the named file under RESROOT if it exists. Errors are logged and not rethrown.
        /// </summary>
        public static void DelScordFromLocal(string fileName)
        {
            try
            {
                string filePath = PathKit.RESROOT + fileName;
                if (!System.IO.File.Exists(filePath))
                {
                    return;
                }
                System.IO.File.Delete(filePath);
            }
            catch (System.Exception e)
            {

                Debug.Log(e.Message);
            }

        }

        /// <summary>
        /// A compressed save buffer waiting for its bucket reply, stored with the save type passed
        /// to SaveDataToOss.
        /// </summary>
        public class OssUpdateDataBucketItem
        {
            public int _type;
            public byte[] _data;
        }
    }
}
