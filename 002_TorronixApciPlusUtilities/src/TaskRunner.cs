namespace Torronix.ApciPlus.Utilities
{
	/// <summary>
	/// Runs asynchronous work to completion from synchronous code. The work runs on the thread
	/// pool, so a caller's synchronization context cannot deadlock it; exceptions come out unwrapped.
	/// </summary>
	public static class TaskRunner
	{
		public static T RunSync<T>(Func<Task<T>> function) => Task.Run(function).GetAwaiter().GetResult();
	}
}
