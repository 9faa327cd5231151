using System;
using System.Collections.Generic;

/// <summary>
/// 云存档(OSS): 服务器下发的访问密匙与存档列表, 上传下载交给SDK的OSS客户端
/// </summary>
public class OssManager
{
    public enum TYPEOSSKEY
    {
        UP = 1,
        DOWN = 2,
    }

    public enum OSSKEYTYPE
    {
        SYS = 1,
    }

    public class OssStru
    {
        public string accessKeyId;
        public string accessKeySecret;
        public string securityToken;
    }

    public class ScordStru
    {
        public int operatId;
        public int _type;
        public string objKey;
        public string bucket;
        public long gold;
        public string scordFileName;
        public string saveTime;
        public string md5;
    }

    //登录后是否已请求下载系统存档
    public static bool FirstDownloadSys = false;

    public bool isDownLoadDataPrepared = false;
    private DateTime keyTime;
    private OssStru upLoadStru = new OssStru();
    private OssStru downLoadStru = new OssStru();
    private Dictionary<int, ScordStru> scordDic = new Dictionary<int, ScordStru>();

    public void ResetTimer()
    {
        keyTime = DateTime.Now;
    }

    public void UpdateUpLoadOssStru(string accessKeyId, string accessKeySecret, string securityToken)
    {
        upLoadStru = new OssStru { accessKeyId = accessKeyId, accessKeySecret = accessKeySecret, securityToken = securityToken };
    }

    public void UpdateDownLoadOssStru(string accessKeyId, string accessKeySecret, string securityToken)
    {
        downLoadStru = new OssStru { accessKeyId = accessKeyId, accessKeySecret = accessKeySecret, securityToken = securityToken };
    }

    public void UpdateScordDic(int operateId, int type, string objKey, string bucket, long gold, string fname, string saveTime, string md5)
    {
        scordDic[operateId] = new ScordStru { operatId = operateId, _type = type, objKey = objKey, bucket = bucket, gold = gold, scordFileName = fname, saveTime = saveTime, md5 = md5 };
    }

    public Dictionary<int, ScordStru> GetScordList()
    {
        return scordDic;
    }

    public void DelOneScore(int operateId)
    {
        scordDic.Remove(operateId);
    }

    /// <summary>
    /// 上传完成后SDK回调CYReceiver.CY_SaveScordCallBack
    /// </summary>
    public void UpLoadToOss(int bufIndex, int operateId, string bucket, string objKey, byte[] content)
    {
        TalkingDataGA.UpLoadToOss(bucket, objKey, content, upLoadStru.accessKeyId, upLoadStru.accessKeySecret, upLoadStru.securityToken, operateId, bufIndex);
    }

    /// <summary>
    /// 下载完成后SDK回调CYReceiver.CY_GetScordSuccess
    /// </summary>
    public void DownLoadFromOss(int operatId)
    {
        ScordStru scord = scordDic[operatId];
        isDownLoadDataPrepared = false;
        TalkingDataGA.DownLoadFromOss(scord.bucket, scord.objKey, downLoadStru.accessKeyId, downLoadStru.accessKeySecret, downLoadStru.securityToken);
    }
}
