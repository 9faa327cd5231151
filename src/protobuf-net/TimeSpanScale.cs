/*
 * Time units for encoded TimeSpans; MinMax is 15, set apart from units 0 through 5.
 */
namespace ProtoBuf
{
	internal enum TimeSpanScale
	{
		Days, 
		Hours, 
		Minutes, 
		Seconds, 
		Milliseconds, 
		Ticks, 
		MinMax = 15
	}
}
