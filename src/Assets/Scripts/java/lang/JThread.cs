using System;
using System.Collections.Generic;
using System.Threading;

namespace java.lang
{
	public class JThread
	{
		public const int MAX_PRIORITY = 1;
		
		public const int MIN_PRIORITY = 2;
		
		public const int NORM_PRIORITY = 0;
		
		private static List<JThread> threadBuffer_ = new List<JThread>();
		
		private Thread thread_;
		
		private int priority_;
		
		public JThread()
		{
		}
		
		public JThread(JRunnable target)
		{
			this.thread_ = new Thread(new ThreadStart(target.Run));
		}
		
		public JThread(ThreadStart start)
		{
			this.thread_ = new Thread(start);
		}
		
		public int GetPriority()
		{
			return this.priority_;
		}
		
		public void SetPriority(int newPriority)
		{
			this.priority_ = newPriority;
			if (thread_ != null)
			{
				if (this.priority_ == NORM_PRIORITY)
				{
					thread_.Priority = ThreadPriority.Normal;
				}
				else if (this.priority_ == MIN_PRIORITY)
				{
					thread_.Priority = ThreadPriority.Lowest;
				}
				else if (this.priority_ == MAX_PRIORITY)
				{
					thread_.Priority = ThreadPriority.Highest;
				}
			}
		}
		
		public void Start()
		{
			if (thread_ != null)
			{
				thread_.Start();
			}
		}
		
		public void Interrupt()
		{
			if (thread_ != null)
			{
				thread_.Interrupt();
			}
		}
		
		public static void Sleep(long millis)
		{
			Thread.Sleep((int)millis);
		}
		
		public static void Yield()
		{
			Thread.Sleep(0);
		}
		
		public static JThread CurrentThread()
		{
			lock (threadBuffer_) {
			for (int i = 0; i < threadBuffer_.Count; i++) {
				if (threadBuffer_[i].thread_ == Thread.CurrentThread) {
					return threadBuffer_[i];
				}
			}
			
			if (threadBuffer_.Count > 6) {
				for (int i = threadBuffer_.Count - 1; i >= 0; i--)
				{
					ThreadState ts = threadBuffer_[i].thread_.ThreadState;
					if (ts != ThreadState.Running)
					{
						threadBuffer_.RemoveAt(i);
					}
				}
			}
			
			JThread thread = new JThread();
			thread.thread_ = Thread.CurrentThread;
			threadBuffer_.Add(thread);
			return thread;
			}
		}
		
		public static bool IsCurrentThread(JThread thread)
		{
			return thread != null && thread.thread_ == Thread.CurrentThread;
		}
		
		public override bool Equals(object obj)
		{
			if (obj is JThread)
			{
				return this.thread_ == ((JThread)obj).thread_;
			}
			else if (obj is Thread)
			{
				return this.thread_ == (Thread)obj;
			}
			
			return object.ReferenceEquals(this, obj);
		}
 
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		public static bool operator ==(JThread obj1, JThread obj2)
		{
			if (ReferenceEquals(obj1, null) || ReferenceEquals(obj2, null))
			{
				return ReferenceEquals(obj1, obj2);
			}
			 
			return obj1.Equals(obj2);
		}
		
		public static bool operator !=(JThread obj1, JThread obj2)
		{
			return !( obj1 == obj2 );
		}
	}
}
