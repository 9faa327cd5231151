/*
 * Applies coder settings given as an array of property IDs and an array of values.
 */
namespace SevenZip
{
	public interface ISetCoderProperties
	{
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	}
}
