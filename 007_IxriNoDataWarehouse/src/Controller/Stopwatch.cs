/*
 * Keeps named System.Diagnostics.Stopwatch timers in one static dictionary, so Start and Stop can
 * run in different places with only the name linking them. Start reuses or creates the timer and
 * restarts it; Stop halts it, prints the time and returns the elapsed milliseconds.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;


namespace IxriNo.DataWarehouse.Controller
{
    public class Stopwatch
    {
        /// <summary>
        /// Shared by all callers; this class never removes entries, so each name keeps its timer
        /// once it has been started.
        /// </summary>
        public static Dictionary<string, System.Diagnostics.Stopwatch> watches = new Dictionary<string, System.Diagnostics.Stopwatch>();


        /// <summary>
        /// Starts the named time measurement
        /// </summary>
        public static void Start(string name)
        {
            System.Diagnostics.Stopwatch sw;

            if (watches.ContainsKey(name)) { sw = watches[name]; }
            else
            {
                sw = new System.Diagnostics.Stopwatch();
                watches.Add(name, sw);
            }

            // Restart resets the elapsed time to zero, so a reused name measures only from this
            // call.
            sw.Restart();
        }

        /// <summary>
        /// Stops the named time measurement and returns the elapsed milliseconds
        /// </summary>
        public static double Stop(string name)
        {
            if (watches.ContainsKey(name))
            {
                System.Diagnostics.Stopwatch sw = watches[name];
                sw.Stop();

                System.Console.WriteLine("Stopwatch {0} measured {1} ms", name, sw.Elapsed.TotalMilliseconds);
                return sw.Elapsed.TotalMilliseconds;
            }

            // A name never passed to Start yields 0 and prints nothing.
            return 0;
        }
    }


}
