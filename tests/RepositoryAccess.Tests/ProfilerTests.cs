using System;
using System.Linq;
using ProgramProfiling;
using Xunit;

namespace RepositoryAccess.Tests
{
    public class ProfilerTests
    {
        [Fact]
        public void CountsCallsPerFunctionUntilReset()
        {
            // The counters are static and shared, so the test resets them first.
            Profiler.Reset();
            for (int i = 0; i < 3; i++)
            {
                Profiler.FunctionBeginning("Outer");
                Profiler.FunctionBeginning("Inner");
                Profiler.FunctionEnd("Inner");
                Profiler.FunctionEnd("Outer");
            }
            Profiler.FunctionBeginning("Inner");
            Profiler.FunctionEnd("Inner");

            string[] lines = Profiler.GetCounters().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^Outer +\| +3 +\d+ +\d+$", lines.Single(l => l.StartsWith("Outer")));
            // Inner runs three times nested in Outer and once alone, so four calls.
            Assert.Matches(@"^Inner +\| +4 +\d+ +\d+$", lines.Single(l => l.StartsWith("Inner")));

            Profiler.Reset();
            Assert.Equal("", Profiler.GetCounters());
        }
    }
}
