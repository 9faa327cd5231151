using System;

namespace java.lang
{
	public class JRuntime
	{
		private static JRuntime runtime_ = new JRuntime();

		public static JRuntime GetRuntime()
		{
			return runtime_;
		}

		public long FreeMemory()
		{
			return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetTotalMemory(false);
		}

		public void Exit(int status)
		{
			Environment.Exit(status);
		}

		public void Gc()
		{
			GC.Collect();
		}
	}
}
