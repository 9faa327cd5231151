/// <summary>
/// Callback signature that receives a remaining time as a long.
/// </summary>
public delegate void CDTimingDelegate(long remainTime);
