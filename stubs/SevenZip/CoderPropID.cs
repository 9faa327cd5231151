// Stand-in for the LZMA SDK's SevenZip.CoderPropID (coder property ids); src/ names the type only, no value.
namespace SevenZip
{
	public enum CoderPropID
	{
	}
}
