/// <summary>
/// Event publisher registered under the name NetReceiver; NotifySaveScordToOss forwards an
/// operation id, bucket name and bucket key as the ServerAllowPutToOss event.
/// </summary>
public class NetReceiverPublisher : EventManager.Publisher
{
    public static string NAME = "NetReceiver";
    public static string SERVER_ALLOW_PUT_TO_OSS = "ServerAllowPutToOss";
    public override string Name
    {
        get
        {
            return NetReceiverPublisher.NAME;
        }
    }

    public void NotifySaveScordToOss(int operateId, string bucketName, string bucketKey)
    {
        this.Notify(NetReceiverPublisher.SERVER_ALLOW_PUT_TO_OSS, operateId, bucketName, bucketKey);
    }
}
