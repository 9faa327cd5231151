/*
 * Reads a touch value by type and index, and writes one by type.
 */
namespace bririlin.unity.surface
{
	public interface TouchValueAccessor
	{
		int GetTouchValue(int type, int index);

		void SetTouchValue(int type, int value);
	}
}
