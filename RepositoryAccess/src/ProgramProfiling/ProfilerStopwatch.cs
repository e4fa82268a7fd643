using System.Diagnostics;

namespace ProgramProfiling
{
    /// <summary>
    /// A custom stopwatch class extended with a call counter and average execution time calculations.
    /// </summary>
    public class ProfilerStopwatch : Stopwatch
    {
        /// <summary>
        /// Counts the total number of times that the Start() method was executed.
        /// </summary>
        public long NumberOfCalls { get; private set; }

        /// <summary>
        /// Calculates the average execution time per call.
        /// </summary>
        public long ElapsedMillisecondsPerCall
        {
            // Integer division truncates, e.g. 1000 ms over 3 calls gives 333; with zero calls it
            // throws DivideByZeroException.
            get { return ElapsedMilliseconds / NumberOfCalls; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ProfilerStopwatch() : base()
        {
            NumberOfCalls = 0;
        }

        /// <summary>
        /// Starts the custom stopwatch.
        /// </summary>
        public new void Start()
        {
            NumberOfCalls++;
            base.Start();
        }

        /// <summary>
        /// Resets the custom stopwatch.
        /// </summary>
        public new void Reset()
        {
            NumberOfCalls = 0;
            base.Reset();
        }
    }
}
