/*
 * Checks that the profiler counts two nested starts of one item as two calls, reports memory, and
 * leaves out an item that is stopped without ever being started.
 */
using Netsis.Schedule;
using Xunit;

namespace ScheduleAlgorithm.Tests
{
    public class NetProfilerTests
    {
        [Fact]
        public void CountsNestedStartsOfOneItemAndIgnoresAStopWithoutStart()
        {
            NetProfiler profiler = new NetProfiler { ItemDescriptionPrefix = "P_" };
            profiler.Start("Outer", true);
            profiler.Start("Outer");
            profiler.Stop("Outer");
            profiler.Stop("Outer");
            profiler.Stop("Never");

            string result = profiler.GetResult();
            // ItemDescriptionPrefix comes before the item's name, and both starts of Outer are
            // counted, so its entry begins "P_Outer: 2 call(s), ".
            Assert.StartsWith("P_Outer: 2 call(s), ", result);
            Assert.Contains("memory", result);
            Assert.DoesNotContain("Never", result);
        }
    }
}
