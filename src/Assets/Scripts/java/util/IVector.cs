/*
 * Internal contract exposing a backing List of objects through a getter.
 */
using main;
using System.Collections.Generic;

namespace java.util
{
	internal interface IVector
	{
		List<object> List
		{
			get;
		}
	}
}
