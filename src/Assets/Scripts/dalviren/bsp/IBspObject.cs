/*
 * Object kept in a BSP structure: GetBspRect returns whether it gave a rectangle, and the key is
 * read and set.
 */
using UnityEngine;

namespace dalviren.bsp
{
	public interface IBspObject
	{
		bool GetBspRect(out Rect rect);

		BspKey GetBspKey();

		void SetBspKey(BspKey key);
	}
}
