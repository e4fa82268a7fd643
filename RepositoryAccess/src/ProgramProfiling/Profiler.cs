using System.Collections.Generic;
using System.Text;

namespace ProgramProfiling
{
    /// <summary>
    /// Counts the number of calls to a function as well as the amount of time
    /// spent in that function.
    /// </summary>
    public static class Profiler
    {
        /// <summary>
        /// Stores a dictionary of function names and their profile details
        /// </summary>
        private static Dictionary<string, ProfilerCounter> Counters = new Dictionary<string, ProfilerCounter>();

        /// <summary>
        /// Resets all the counters.
        /// </summary>
        public static void Reset()
        {
            Counters.Clear();
        }

        /// <summary>
        /// Marks the beginning of the execution of a function: counts one more call and starts
        /// its stopwatch. The counter is created on first use.
        /// </summary>
        /// <param name="functionName">The name of the function.</param>
        public static void FunctionBeginning(string functionName)
        {
            ProfilerCounter counter;
            if (!Counters.TryGetValue(functionName, out counter))
            {
                counter = new ProfilerCounter();
                Counters.Add(functionName, counter);
            }
            counter.NumberOfCalls++;
            counter.Stopwatch.Start();
        }

        /// <summary>
        /// Marks the end of the execution of a function: stops its stopwatch.
        /// </summary>
        /// <param name="functionName">The name of the function.</param>
        public static void FunctionEnd(string functionName)
        {
            Counters[functionName].Stopwatch.Stop();
        }

        /// <summary>
        /// Retrieves the counters as a string, one line per function name.
        /// </summary>
        /// <returns>The function name, number of calls, total milliseconds and milliseconds per
        /// call of each counter; an empty string while there are no counters.</returns>
        public static string GetCounters()
        {
            // Returns an empty string rather than null, so callers can concatenate or print the
            // result without a null check.
            StringBuilder result = new StringBuilder();
            foreach (KeyValuePair<string, ProfilerCounter> counter in Counters)
            {
                result.AppendLine(string.Format("{0,-40}|{1,25}{2,25}{3,25}", counter.Key,
                                                                              counter.Value.NumberOfCalls,
                                                                              counter.Value.Stopwatch.ElapsedMilliseconds,
                                                                              counter.Value.Stopwatch.ElapsedMilliseconds / counter.Value.NumberOfCalls));
            }
            return result.ToString();
        }
    }
}
