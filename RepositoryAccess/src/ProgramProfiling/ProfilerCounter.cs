using System.Diagnostics;

namespace ProgramProfiling
{
    /// <summary>
    /// Articulates a counter to be tracked by the profiler.
    /// </summary>
    class ProfilerCounter
    {
        /// <summary>
        /// The stopwatch timing the function that is being counted.
        /// </summary>
        internal Stopwatch Stopwatch { get; }

        /// <summary>
        /// The number of times that said function has been called.
        /// </summary>
        internal int NumberOfCalls { get; set; }

        /// <summary>
        /// Initializes the function profiler counter.
        /// </summary>
        public ProfilerCounter()
        {
            // A new Stopwatch is stopped with zero elapsed time, so a counter records nothing
            // until its stopwatch is started.
            Stopwatch = new Stopwatch();
            // Redundant with the int default, but states that a fresh counter has seen no calls.
            NumberOfCalls = 0;
        }
    }
}
