using UnityEngine;

public class MWDebug
{
    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
