using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Controls refreshing. 
    /// </summary>
    public class RefreshController
    {
        /// <summary>
        /// A dictionary containing all currently logged timings.
        /// </summary>
        public static Dictionary<string, DateTime> LastExecutionDates = new Dictionary<string, DateTime>();

        /// <summary>
        /// A default value in seconds where the refreshrate is limited to, to prevent spamming.
        /// </summary>
        private static double _defaultRefreshRate = 0.2;

        /// <summary>
        /// A default value in seconds where the refreshrate is limited to, to prevent spamming.
        /// </summary>
        public static double DefaultRefreshRate
        {
            get
            {
                return _defaultRefreshRate;
            }
            private set { _defaultRefreshRate = value; }
        }

        /// <summary>
        /// Checks the (optional) provided seed value and the method name if the method should be executed or not.
        /// </summary>
        /// <param name="seed"></param>
        /// <returns>
        /// <c>True</c> the method should be executed. <c>False</c> the method should not be executed.
        /// </returns>
        public static bool CanExecute(int seed = 0)
        {
            // Frame 1 is the direct caller, so the throttle key is per calling method; a call from
            // a helper or lambda is keyed by that helper instead.
            MethodBase methodBase = new StackTrace().GetFrame(1).GetMethod();
            // The seed becomes part of the key, so one method can throttle separate targets
            // independently, e.g. "Ns.Type.Refresh.3".
            string methodName = string.Format("{0}.{1}.{2}", methodBase.ReflectedType.FullName, methodBase.Name, seed);

            // A key that has never been logged yields DateTime.MinValue and so always passes;
            // otherwise at most one call per 0.2 s returns true.
            if (LastExecutionDates.GetValueOrDefault(methodName) < DateTime.Now.AddSeconds(-DefaultRefreshRate))
            {
                // The static dictionary is shared and updated without locking, so concurrent
                // callers can race on it.
                LastExecutionDates[methodName] = DateTime.Now;
                return true;
            }
            return false;
        }
    }
}
