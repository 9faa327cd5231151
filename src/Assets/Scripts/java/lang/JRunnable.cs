/*
 * Task contract with a single parameterless Run method.
 */
namespace java.lang
{
	public interface JRunnable
	{
		void Run();
	}
}
