using System.Threading;

namespace CMD.Tests
{
	// xunit's generated Main returns while its shutdown watch is still setting up a timer on the
	// thread pool, and Mono aborts on exit when it catches that thread there: give it a moment.
	static class EntryPoint
	{
		static int Main(string[] args)
		{
			int Result = Xunit.Runner.InProc.SystemConsole.ConsoleRunner.Run(args).GetAwaiter().GetResult();
			Thread.Sleep(200);
			return Result;
		}
	}
}
