using System;
using System.Collections.Generic;

/// <summary>
/// 発行者（Publisher）の名前とイベント名で購読者（ISubscriber）に通知を配る
/// </summary>
public class EventManager
{
	private static List<Subscriber> subscribers_ = new List<Subscriber>();

	public abstract class Publisher
	{
		public abstract string Name { get; }

		protected void Notify(string eventName, params object[] args)
		{
			foreach (Subscriber s in subscribers_.ToArray())
			{
				if (s.publisher_ == Name && s.event_ == eventName && s.handler_ != null)
				{
					s.handler_(args);
				}
			}
		}
	}

	private class Subscriber : ISubscriber
	{
		internal string publisher_;
		internal string event_;
		internal Action<object[]> handler_;

		public Action<object[]> Handler
		{
			set { handler_ = value; }
		}

		public void Unsubscribe()
		{
			subscribers_.Remove(this);
		}
	}

	public static ISubscriber Subscribe(string publisher, string eventName)
	{
		Subscriber s = new Subscriber();
		s.publisher_ = publisher;
		s.event_ = eventName;
		subscribers_.Add(s);
		return s;
	}
}
