using System;
using System.Linq;
using System.Text;

namespace DatabaseApi
{
    /// <summary>
    /// Formats an exception and all its inner exceptions to a string.
    /// </summary>
    public static class ExceptionFormatter
    {
        /// <summary>
        /// Formats an exception and all its inner exceptions to a string.
        /// </summary>
        public static string FormattedString(this Exception exception)
        {
            // A null exception yields the literal text "(null)" rather than throwing, so callers
            // can log any caught value.
            if (exception == null)
            {
                return "(null)";
            }

            var stringBuilder = new StringBuilder();

            AppendExceptionDetails(exception, stringBuilder);

            return stringBuilder.ToString();
        }

        private static void AppendExceptionDetails(Exception exception, StringBuilder result)
        {
            result.Append(exception.GetType().FullName);
            result.Append(": ");
            result.Append(exception.Message);

            if (exception.InnerException != null)
            {
                // Inner exceptions are written inline after the outer message, recursing until
                // InnerException is null; each level adds its own end marker.
                result.Append(" ---> ");

                AppendExceptionDetails(exception.InnerException, result);

                result.AppendLine("--- End of inner exception stack trace ---");
            }

            // The stack trace of each level follows its inner chain, so the innermost trace comes
            // first.
            if (exception.StackTrace != null)
            {
                result.AppendLine(exception.StackTrace);
            }
        }
    }
}
