/// <summary>
/// Camp choices; values jump from -1 to 1, so zero names no camp.
/// </summary>
public enum CampType
{
    CAMP_RANDOM = -1,
    ALLIED_POWERS = 1, 
    AXIS_POWSERS = 2,
	NEUTRAL = 3,
    UNLIMIT = 4,         //多国战，不限阵营，各凭本事
}
