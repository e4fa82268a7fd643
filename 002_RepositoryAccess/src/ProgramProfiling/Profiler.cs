using System.Collections.Generic;

namespace ProgramProfiling
{
    /// <summary>
    /// Meant to count the number of calls to a function as well as the amount of time
    /// spent in that function; its operations currently do nothing.
    /// </summary>
    public static class Profiler
    {
        /// <summary>
        /// Stores a dictionary of function names and their profile details
        /// </summary>
        private static Dictionary<string, ProfilerCounter> Counters = new Dictionary<string, ProfilerCounter>();

        /// <summary>
        /// Meant to reset all the counters; currently does nothing.
        /// </summary>
        public static void Reset()
        {
        }

        /// <summary>
        /// Marks the beginning of the execution of a function; currently does nothing.
        /// </summary>
        /// <param name="functionName">The name of the function.</param>
        public static void FunctionBeginning(string functionName)
        {
        }

        /// <summary>
        /// Marks the end of the execution of a function; currently does nothing.
        /// </summary>
        /// <param name="functionName">The name of the function.</param>
        public static void FunctionEnd(string functionName)
        {
        }

        /// <summary>
        /// Retrieves the counters as a string; currently always empty.
        /// </summary>
        /// <returns>An empty string.</returns>
        public static string GetCounters()
        {
            // Returns an empty string rather than null, so callers can concatenate or print the
            // result without a null check. The Counters dictionary is never read or written here,
            // so no function name ever appears in this report.
            return "";
        }
    }
}
