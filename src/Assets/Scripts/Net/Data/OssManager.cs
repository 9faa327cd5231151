using System;
using System.Collections.Generic;
using Assets.Scripts.data;
using bririlin.unity.io;

/// <summary>
/// 云存档(OSS): 服务器下发的访问密匙与存档列表, 存档的上传下载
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
    /// 上传到存档服务器(地址为设置), 然后通知服务器结果
    /// </summary>
    public void UpLoadToOss(int bufIndex, int operateId, string bucket, string objKey, byte[] content)
    {
        int result = 1;
        try
        {
            Http.Connect(MonkeyData.M_StoreData_SendGaojiZhangHaoUrl + "file=" + objKey.Replace('/', '_') + "&index=1&date=(" + MonkeyData.getDate() + ")", content, true);
        }
        catch (Exception)
        {
            result = 0;
        }
        MonkeyData.OssUpdateListDic.Remove(bufIndex);
        NetSender.Instance.RequestCheckSaveResult(operateId, result, DataHelper.GetMD5HashFromByteArry(content));
    }

    /// <summary>
    /// 从存档服务器下载, 完成后isDownLoadDataPrepared为true
    /// </summary>
    public void DownLoadFromOss(int operatId)
    {
        isDownLoadDataPrepared = false;
        MonkeyData.DownloadPlayerNetData(scordDic[operatId].objKey);
    }
}
