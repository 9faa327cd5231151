/*
 * Subscription handle: a write-only handler taking an object array, plus Unsubscribe.
 */
using System;

public interface ISubscriber
{
	Action<object[]> Handler
	{
		set;
	}

	void Unsubscribe();
}
