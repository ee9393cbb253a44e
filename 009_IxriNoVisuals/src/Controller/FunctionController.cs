using System;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Helpers for calling delegates.
    /// </summary>
    public static class FunctionController
    {
        /// <summary>
        /// Runs the function and gives its result; an exception it throws is ignored and gives
        /// false.
        /// </summary>
        public static bool IgnoreExceptionInInvoke(Func<bool> function)
        {
            try
            {
                return function();
            }
            catch
            {
                return false;
            }
        }
    }
}
