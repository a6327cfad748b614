using System;
using System.Diagnostics;

namespace DORDANOR.data
{
    /// <summary>
    /// Measures the time spent in the steps of a longer operation: each Stop writes to the debug
    /// output the time since the previous Stop (or since creation) under the given label.
    /// </summary>
    public class StopWatch
    {
        private Stopwatch watch;

        public StopWatch()
        {
            watch = Stopwatch.StartNew();
        }

        public void Stop(string label)
        {
            Debug.WriteLine(String.Format("{0}: {1} ms", label, watch.ElapsedMilliseconds));
            watch.Restart();
        }
    }
}
