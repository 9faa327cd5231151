/*
 * Storage reads, writes, deletes, checks and measures named byte blobs on one of three kinds of
 * media: an in-process heap held in two parallel static Vectors (names and data), read-only
 * resource assets reached through AssetReader, and a disk folder whose path GetFolder derives from
 * the app's data path. Setup stores the static access, share and root values, Open picks the media
 * and builds an instance, and each instance method branches on media_ to the matching backend. The
 * static Read, Write, Exists and Delete overloads open a temporary instance, run one operation and
 * close it in a finally block. Each per-file operation first passes the name through
 * Config.ConvertExtension, and an UnauthorizedAccessException is rethrown as NotPermitException.
 */
using java.util;

/** 概要 : 
 *	テキストファイル、バイナリファイルなどを読み書きする
 *	汎用ストレージを提供する
 *
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using bririlin.common.cfg;
using bririlin.unity.native;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace bririlin.unity.io
{
    /// <summary>
    /// Instances carry only the media code, a folder path and a flag; heap contents live in static
    /// fields, so every heap Storage sees the same files.
    /// </summary>
    public class Storage
    {
        /** ファイル名の最大文字数 */
        private const int FILENAME_MAX = 8;
        /** 拡張子の最大文字数 */
        private const int FILEEXT_MAX = 3;
        /** メディアを扱うための定数 * データ格納先メモリを指定 */
        public const int MEDIA_MEMORY = 0;
        /** メディアを扱うための定数 * 書き込み可能なメモリ、データフォルダを指定 */
        public const int MEDIA_DATAFOLDER = 1;
        /** メディアを扱うための定数 * 書き込み可能なメモリ、ヒープを直接指定 */
        public const int MEDIA_HEAP = 2;
        /** メディアを扱うための定数 * 書き込み可能なメモリ、リソース上に読み込まれるデータのアクセスに利用 */
        public const int MEDIA_RESOURCE = 3;

        /** メディアを扱うための定数 * 書き込み可能なメモリ、データフォルダ内にrsフォルダを作り、その中を指定 */
        protected const int MEDIA_RECORDSTORE = 4;
        /** アクセス可能タイプを扱うための定数 * クライアント環境のプログラムからアクセス可能 */
        public const int ACCESS_PLATFORM = 2;
        /** アクセス可能タイプを扱うための定数 * SIMカードのファイルシステムからアクセス可能 */
        public const int ACCESS_SERIES = 4;
        /** アクセス可能タイプを扱うための定数 * UIMカードの特別なファイルシステムからアクセス可能 */
        public const int ACCESS_UIM = 1;
        /** 共有化タイプを扱うための定数 * アプリケーション間でレコードストアが共有化される */
        public const int SHARE_APPLICATION = 8;
        /** 共有化タイプを扱うための定数 * レコードストアへアクセス可能な場所は、C#のプログラムのみ */
        public const int SHARE_CONTENTS_PROVIDER = 16;
        /** 永続的なデータ領域 (データフォルダ) */
        public const int DOMAIN_PERSISTENT = MEDIA_DATAFOLDER;
        /** ファイルオプションなし */
        public const bool FILEOPT_NONE = false;

        /** フォルダパス */
        private string folder_;
        /// <summary>
        /// Media code chosen at Open; every instance method branches on it, and codes outside the
        /// handled set make methods return null, false or -1.
        /// </summary>
        private int media_;
        /// <summary>
        /// Holds the compress or uncompress flag handed to Open.
        /// </summary>
        private bool security_;

        /** Folder越しのStorageを返す */
        protected Storage(string folder, int media, bool security)
        {
            // Stores the folder that disk operations join with "/" and a relative filename.
            folder_ = folder;
            media_ = media;
            security_ = security;
        }

        /** Null */
        protected Storage(object Null, int media, bool security)
        {
            // folder_ stays null here, which suits heap and resource media because their branches
            // never read it.
            media_ = media;
            security_ = security;
        }

        /** 内部的なアクセスタイプ定数 */
        protected static int access_ = 0; // Storage.ACCESS_*'s
        /** #内部的な共有化定数 */
        protected static int share_ = 0; // Storage.SHARE_*'s
        /** データが格納されるディレクトリ */
        private static string root_ = null;
        /**　Heapに格納されているファイル名リスト */
        private static Vector heapName_ = new Vector();
        /** Heapに格納されているデータリスト */
        private static Vector heapData_ = new Vector();
        /** ロードするバイナリデータの検索場所の設定 */
        public static void Setup(int access, int share, String root)
        {
            // Access and share settings are kept as static state shared by all instances.
            Storage.access_ = access;
            Storage.share_ = share;
            Storage.root_ = root;
            // root must be non-null because EndsWith is called on it; a missing trailing slash is
            // added, so "/game/data" becomes "/game/data/".
            if (!Storage.root_.EndsWith("/"))
            {
                Storage.root_ += "/";
            }
        }

        /** メディアタイプからStorageのインスタンスを生成
         *
         * MEDIA_DATAFOLDER : 書き込み可能なメモリ、データフォルダを指定
         * MEDIA_HEAP : 書き込み可能なメモリ、ヒープを直接指定
         * MEDIA_RESOURCE : 書き込み可能なメモリ、リソース上に読み込まれるデータのアクセスに利用
         */
        public static Storage Open(int media, bool doUncompress)
        {
            // Heap media is only available when Config.USE_HEAP_STORAGE is on; otherwise Open
            // fails with an IOException rather than returning an unusable instance.
            if (media == Storage.MEDIA_HEAP)
            {
                if (Config.USE_HEAP_STORAGE)
                {
                    // The cast selects the string overload, so folder_ is explicitly null for heap
                    // media.
                    return new Storage((String)null, media, doUncompress);
                }
                else
                {
                    throw new IOException("media not found");
                }
            }
            else if (media == Storage.MEDIA_RESOURCE)
            {
                // Resource media needs no folder because reads go through AssetReader by name.
                return new Storage((String)null, media, doUncompress);
            }
            else if (media == Storage.MEDIA_DATAFOLDER || media == Storage.MEDIA_RECORDSTORE)
            {
                // Data-folder and record-store media resolve their disk folder once, when the
                // instance is created.
                return new Storage(GetFolder(media), media, doUncompress);
            }
            else
            {
                // Unrecognised codes, including MEDIA_MEMORY (0), yield null instead of an
                // exception.
                return null;
            }
        }

        /** メディアタイプからフォルダパスを取得
         * @return フォルダネーム
         */
        public static String GetFolder(int media)
        {
            if (media == Storage.MEDIA_DATAFOLDER || media == Storage.MEDIA_RECORDSTORE)
            {
                // Starts from the running app's data path; only Android rewrites it below, and
                // other platforms use it as given.
                String root = IApplication.GetCurrentApp().GetDataPath();

                RuntimePlatform rt = Application.platform;

                if (rt == RuntimePlatform.Android)
                {
                    String path = root;
                    // The bundle ID is the text between the last "data/" and "/files"; for
                    // "/data/data/com.sample.app/files", packageLeft is 6+5=11, packageRight is
                    // 25, the length is 14, and bundleID is "com.sample.app".
                    int packageLeft = path.LastIndexOf("data/") + 5;
                    int packageRight = path.LastIndexOf("/files");
                    int packageLength = packageRight - packageLeft;
                    String bundleID = path.Substring(packageLeft, packageLength);
                    // With multi-user support on, the device owner keeps the "data/data/<bundle>"
                    // layout while other users get "data/user/<serial>/<bundle>" from the plugin's
                    // serial number.
                    if (Config.MULTI_USER_ENABLE)
                    {
                        if (BririlinPlugin.IsOwner())
                        {
                            root = "data/data/" + bundleID;
                        }
                        else
                        {
                            root = "data/user/" + BririlinPlugin.GetSerialNumberForUser() + "/" + bundleID;
                        }
                    }
                    else
                    {
                        root = "data/data/" + bundleID;
                    }
                }

                // A trailing "/" is ensured so the media subfolder name can be appended directly.
                if (!root.EndsWith("/"))
                {
                    root += "/";
                }
                // The returned path has no trailing slash, for example
                // "data/data/com.sample.app/files" or ".../rs"; instance methods add the "/"
                // before a filename.
                if (media == Storage.MEDIA_DATAFOLDER)
                {
                    root += "files";
                }
                else if (media == Storage.MEDIA_RECORDSTORE)
                {
                    root += "rs";
                }
                return root;
            }
            else
            {
                // Heap and resource media have no disk folder, so null is returned.
                return null;
            }
        }

        /** Storageを閉じる。 */
        public void Close()
        {
            // Only the folder path is cleared; heap files are static and stay available to later
            // instances.
            folder_ = null;
        }

        /** Storageのファイル名チェック */
        private static bool _filenameCheck(String filename)
        {
            // dotpos defaults to the whole length, so a name without a dot counts as all name and
            // no extension.
            int dotpos = filename.Length;
            int extLen = 0;
            if (filename.LastIndexOf('.') != -1)
            {
                dotpos = filename.LastIndexOf('.');
                extLen = filename.Length - dotpos - 1;
            }
            // The name part must be 1 to 8 characters and the extension at most 3; "save01.dat"
            // gives dotpos 6 and extLen 3 and passes, ".cfg" gives dotpos 0 and fails, and "abc"
            // gives dotpos 3 and extLen 0 and passes.
            return (dotpos > 0 && dotpos <= FILENAME_MAX && extLen <= FILEEXT_MAX);
        }

        /**
		 * Storageを操作するメソッド
		 * @param媒体からファイルを読み込む
		 */
        public Byte[] Read(String filename)
        {
            // Only UnauthorizedAccessException is translated; other I/O exceptions from the
            // backends propagate unchanged.
            try
            {
				filename = Config.ConvertExtension(filename);
                if (Config.USE_HEAP_STORAGE && media_ == Storage.MEDIA_HEAP)
                {
                    // The heap lookup index also addresses heapData_, since both Vectors are kept
                    // in the same order.
                    int i = _SearchHeapFile(filename);
                    if (i != -1)
                    {
                        return (Byte[])heapData_.ElementAt(i);
                    }
                    // A missing heap file is reported as null, the same as a missing disk file.
                    return null;
                }
                else if (media_ == Storage.MEDIA_RESOURCE)
                {
                    return AssetReader.GetData(filename);
                }
                else if (media_ == Storage.MEDIA_DATAFOLDER || media_ == Storage.MEDIA_RECORDSTORE)
                {
                    // ファイル名にコロンが含まれていたら絶対パスで扱う
                    if (filename.Contains(':')) {
                        // An absolute path such as "C:/tmp/a.bin" bypasses folder_ and is checked
                        // directly.
                        if (File.Exists(filename))
                        {
                            return File.ReadAllBytes(filename);
                        }
                    }
                    else if (Exists(filename))
                    {
                        // Relative names go through Exists first, so a missing file or missing
                        // parent directory yields null instead of a file-not-found exception.
                        return File.ReadAllBytes(folder_ + "/" + filename);
                    }
                }
                return null;
            }
            catch (UnauthorizedAccessException e)
            {
                throw new NotPermitException(NotPermitException.PermissionType.Storage,
                        e.Message, e);
            }
        }

        /**
		 * Storageを操作するメソッド
		 * @param媒体にファイルを書き込む
		 */
        public void Write(String filename, Byte[] data)
        {
            try
            {
				filename = Config.ConvertExtension(filename);
                // Heap writes replace the data in place when the name exists and otherwise append
                // to both Vectors together, which keeps names unique and indexes paired.
                if (Config.USE_HEAP_STORAGE && media_ == Storage.MEDIA_HEAP)
                {
                    int i = _SearchHeapFile(filename);
                    if (i != -1)
                    { // 指定したファイル名が見つかる(=Heapにこのファイルがあるなら、上書き)
                        heapData_.SetElementAt(data, i);
                    }
                    else
                    {
                        heapName_.AddElement(filename);
                        heapData_.AddElement(data);
                    }
                    return;
                }
                else if (media_ == MEDIA_RESOURCE)
                {
                    // Resource media is read-only, so writes are silently ignored.
                    return;
                }
                else if (media_ == Storage.MEDIA_DATAFOLDER || media_ == Storage.MEDIA_RECORDSTORE)
                {
                    if (data == null)
                    {
                        // Null data is stored as an empty file rather than skipped.
                        data = new Byte[0];
                    }
                    string savePath = folder_ + "/" + filename;
                    if (filename.Contains(':'))
                    {
                        savePath = filename;
                    }
                    // Missing parent folders are created first, so "saves/slot1.dat" works even
                    // before "saves" exists.
                    string directory = Path.GetDirectoryName(savePath);
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                    // A path ending in a separator has an empty file name; then only the directory
                    // is created, so Write("saves/", ...) makes an empty folder.
                    if (Path.GetFileName(savePath).Length > 0)
                    {
                        File.WriteAllBytes(savePath, data);
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                throw new NotPermitException(NotPermitException.PermissionType.Storage,
                        e.Message, e);
            }
        }

        /**
		 * Storageを操作するメソッド
		 * @param媒体から指定したファイルを削除
		 */
        public void Delete(String filename)
        {
            try
            {
				filename = Config.ConvertExtension(filename);
                if (Config.USE_HEAP_STORAGE && media_ == Storage.MEDIA_HEAP)
                {
                    int i = _SearchHeapFile(filename);
                    if (i != -1)
                    { // 指定したファイル名が見つかる(=Heapにこのファイルがあるなら、削除)
                        // Both Vectors are trimmed at the same index so names and data stay
                        // aligned; a missing name is a silent no-op.
                        heapData_.RemoveElementAt(i);
                        heapName_.RemoveElementAt(i);
                    }
                    return;
                }
                else if (media_ == MEDIA_RESOURCE)
                {
                    // Nothing can be deleted from resource media, so the call does nothing.
                    return;
                }
                else if (media_ == Storage.MEDIA_DATAFOLDER || media_ == Storage.MEDIA_RECORDSTORE)
                {
                    // ファイル名にコロンが含まれていたら絶対パスで扱う
                    if (filename.Contains(':'))
                    {
                        // A trailing separator marks a directory; "C:/tmp/cache/" gives the
                        // directory name "C:/tmp/cache", which is deleted with all its contents.
                        if (Path.GetFileName(filename).Length == 0)
                        {
                            filename = Path.GetDirectoryName(filename);
                            if (Directory.Exists(filename))
                            {
                                Directory.Delete(filename, true);
                            }
                        }
                        else if (File.Exists(filename))
                        {
                            File.Delete(filename);
                        }
                    }
                    else if (Path.GetFileName(filename).Length == 0)
                    {
                        // For a relative directory name, Exists returns true as soon as the
                        // directory exists, and the whole tree under folder_ is then removed
                        // recursively.
                        if (Exists(filename))
                        {
                            Directory.Delete(folder_ + "/" + filename, true);
                        }
                    }
                    else if (Exists(filename))
                    {
                        // A file that does not exist is skipped without error.
                        File.Delete(folder_ + "/" + filename);
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                throw new NotPermitException(NotPermitException.PermissionType.Storage,
                        e.Message, e);
            }
        }

        /** 指定したファイルが存在するかどうか */
        public bool Exists(String filename)
        {
            try
            {
				filename = Config.ConvertExtension(filename);
                if (Config.USE_HEAP_STORAGE && media_ == Storage.MEDIA_HEAP)
                {
                    int i = _SearchHeapFile(filename);
                    return !(i == -1);
                }
                else if (media_ == Storage.MEDIA_RESOURCE)
                {
                    // Resource existence is delegated entirely to AssetReader.
                    return AssetReader.Exist(filename);
                }
                else if (media_ == Storage.MEDIA_DATAFOLDER || media_ == Storage.MEDIA_RECORDSTORE)
                {
                    String path = folder_ + "/" + filename;
                    if (filename.Contains(':'))
                    {
                        path = filename;
                    }
                    // A missing containing directory answers false before any file check.
                    if (!Directory.Exists(Path.GetDirectoryName(path)))
                    {
                        return false;
                    }
                    // An empty file name means the path named a directory, which already passed
                    // the check above; "saves/" is true exactly when folder_/saves exists.
                    if (Path.GetFileName(path).Length == 0)
                    {
                        return true;
                    }
                    return File.Exists(path);
                }
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                throw new NotPermitException(NotPermitException.PermissionType.Storage,
                        e.Message, e);
            }
        }

        /** ファイルのサイズを得る */
        public int GetSize(String filename)
        {
            try
            {
                filename = Config.ConvertExtension(filename);
                // A heap name that is not found falls through to the final -1.
                if (Config.USE_HEAP_STORAGE && media_ == Storage.MEDIA_HEAP)
                {
                    int i = _SearchHeapFile(filename);
                    if (i != -1)
                    {
                        return ((Byte[])heapData_.ElementAt(i)).Length;
                    }
                }
                else if (media_ == Storage.MEDIA_RESOURCE)
                {
                    // The resource size is taken from the full asset data, so the asset is loaded
                    // to measure it.
                    Byte[] dat = AssetReader.GetData(filename);
                    if (dat != null)
                    {
                        return dat.Length;
                    }
                }
                else if (media_ == Storage.MEDIA_DATAFOLDER || media_ == Storage.MEDIA_RECORDSTORE)
                {
                    // ファイル名にコロンが含まれていたら絶対パスで扱う
                    if (filename.Contains(':'))
                    {
                        if (File.Exists(filename))
                        {
                            // FileInfo.Length is a long and is cast to int for the return value.
                            return (int)(new FileInfo(
                                    filename).Length);
                        }
                    }
                    else if (Exists(filename))
                    {
                        return (int)(new FileInfo(
                                folder_ + "/" + filename).Length);
                    }
                }
                // -1 means not found or unhandled media, which separates it from an existing empty
                // file of size 0.
                return -1;
            }
            catch (UnauthorizedAccessException e)
            {
                throw new NotPermitException(NotPermitException.PermissionType.Storage,
                        e.Message, e);
            }
        }


        /**　指定したディレクトリ内のファイルリストを取得（検索はサブフォルダ、サブフォルダのサブフォルダ、サブフォルダのサブフォルダのサブフォルダ、、．．．と検索します）
         *	@return ディレクトリが存在しない場合、ファイルが１個も見つからない場合は空のString配列を返します。
         */
        public String[] GetFiles()
        {
            try
            {
                // Heap names are returned in insertion order, as a fresh array built from
                // heapName_.
                if (Config.USE_HEAP_STORAGE && media_ == Storage.MEDIA_HEAP)
                {
                    String[] files = new String[heapName_.Size()];
                    for (int i = 0; i < files.Length; i++)
                    {
                        files[i] = (String)heapName_.ElementAt(i);
                    }
                    return files;
                }
                else if (media_ == Storage.MEDIA_RESOURCE)
                {
                    // Resource media returns null rather than an empty array, so callers must
                    // check for null on that media.
                    return null;
                }
                else if (media_ == Storage.MEDIA_DATAFOLDER || media_ == Storage.MEDIA_RECORDSTORE)
                {
                    if (!Directory.Exists(folder_))
                    {
                        // A missing folder gives an empty array, not null.
                        return new String[0];
                    }
                    // The search is recursive, so files in nested subfolders are included.
                    String[] files = Directory.GetFiles(folder_, "*.*",
                            SearchOption.AllDirectories);
                    for (int i = 0; i < files.Length; i++)
                    {
                        int idx = files[i].IndexOf(folder_);
                        if (idx != -1)
                        {
                            // The folder prefix and its separator are cut off, so
                            // "data/data/app/files/saves/a.dat" becomes "saves/a.dat", a name that
                            // Read and Delete accept.
                            files[i] = files[i].Substring(idx + folder_.Length + 1);
                        }
                    }
                    return files;
                }
                return null;
            }
            catch (UnauthorizedAccessException e)
            {
                throw new NotPermitException(NotPermitException.PermissionType.Storage,
                        e.Message, e);
            }
        }
        /**　検索対象となるファイル名が、Heapに格納されているかどうかを調べます。
         *	@param filename 検索するファイル名
         *	@return ファイルがあった場所を戻します。見つからなかったらー１を戻します。
         */
        private int _SearchHeapFile(String filename)
        {
			// Names are converted again so a raw caller name matches the converted names that
			// Write stored.
			filename = Config.ConvertExtension(filename);
            if (Config.USE_HEAP_STORAGE && media_ == Storage.MEDIA_HEAP)
            {
                // Linear scan; because Write overwrites on a match, the first match is the only
                // one.
                for (int i = 0; i < heapName_.Size(); i++)
                {
                    if (filename.CompareTo((String)heapName_.ElementAt(i)) == 0)
                    {
                        return i;
                    }
                }
            }
            // Also returns -1 when heap storage is disabled or this instance is not heap media.
            return -1;
        }

        /** Storageを操作するメソッド
         * @param モード
         * @param Enc
         * @param ファイル名
         */
        public static Byte[] Read(int media, bool doUncompress, String filename)
        {
            filename = Config.ConvertExtension(filename);
            Storage sc = null;
            Byte[] bytes;
            try
            {
                // Each call builds a fresh Storage; heap data still persists between calls because
                // it is static.
                sc = Storage.Open(media, doUncompress);
                bytes = sc.Read(filename);
            }
            finally
            {
                // Close runs even when Read throws, and sc stays null if Open itself threw.
                if (sc != null)
                {
                    sc.Close();
                }
                sc = null;
            }
            return bytes;
        }

        /** Storageへ書き込むメソッド
         * @param モード
         * @param ファイル名
         * @param データ
         */
        public static void Write(int media, bool doCompress, String filename, Byte[] data)
        {
            filename = Config.ConvertExtension(filename);
            Storage sc = null;
            try
            {
                // The flag is passed to Open as doUncompress, so it ends up in security_ the same
                // way as for reads.
                sc = Storage.Open(media, doCompress);
                sc.Write(filename, data);
            }
            finally
            {
                if (sc != null)
                {
                    sc.Close();
                }
                sc = null;
            }
        }

        /** 指定したファイルが存在するかどうか
         *
         * @param モード
         * @param ファイル名
         */
        public static bool Exists(int media, String filename)
        {
            filename = Config.ConvertExtension(filename);
            Storage sc = null;
            bool flag;
            try
            {
                // Existence checks always open with the flag set to false.
                sc = Storage.Open(media, false);
                flag = sc.Exists(filename);
            }
            finally
            {
                if (sc != null)
                {
                    sc.Close();
                }
                sc = null;
            }
            return flag;
        }

        /** 指定したファイルを削除する
         * @param モード
         * @param ファイル名
         */
        public static void Delete(int media, String filename)
        {
            filename = Config.ConvertExtension(filename);
            Storage sc = null;
            try
            {
                // As with Exists, the flag is fixed to false, and the temporary instance is closed
                // in the finally block.
                sc = Storage.Open(media, false);
                sc.Delete(filename);
            }
            finally
            {
                if (sc != null)
                {
                    sc.Close();
                }
                sc = null;
            }
        }
    }
}
