/*
 * Appends exception and message records to a log file. The static Log overloads read the target
 * path from DataCollection.CurrentInstance.Configuration and construct an ExceptionLog.
 * Constructing one is the write itself: the constructor captures the message, the object's
 * ToString and, for IStorableBase instances, their Hashcode, then calls the private Log at once.
 * Every write takes the same static lock, so concurrent callers append whole records, and any file
 * error is swallowed so logging never throws. The extension methods at the end let any Exception
 * log itself with ex.Log(obj).
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    public class ExceptionLog
    {
        /// <summary>used to override version printed to error log</summary>
        public static string OverrideVersion { get; set; }

        private string _exceptionMessage;
        private string _objectString;
        private string _storableHashcode;
        private bool _storeToFile;
        private string _destinationPath;
        /// <summary>
        /// Builds the version text for each record header: VERSION_NAME, or a non-empty
        /// OverrideVersion, followed by VERSION_DATE in parentheses. For example, with
        /// OverrideVersion set to "2.1" the text is "2.1 (" + VERSION_DATE + ")".
        /// </summary>
        private static string _version
        {
            get
            {
                var result = Models.AppDataFiles.VERSION_NAME;
                if (!string.IsNullOrEmpty(OverrideVersion))
                {
                    result = OverrideVersion;
                }
                result = result + " (" + Models.AppDataFiles.VERSION_DATE + ")";
                return result;
            }
        }

        public ExceptionLog(string exceptionMessage, string destinationPath, object currentInstance = null)
        {
            // This check runs before any field is assigned, so _storeToFile stays false and the
            // Log call is never reached; nothing is written for such messages.
            if (exceptionMessage.Contains("VisualTreeChanged"))
            {
                // nasty exception!
                return;
            }
            _exceptionMessage = exceptionMessage;
            _storeToFile = true;
            _destinationPath = destinationPath;
            if (currentInstance != null)
            {
                _objectString = currentInstance.ToString();
                // Only storables add a hashcode line. Other objects contribute just their
                // ToString, and a null instance adds neither line.
                if (currentInstance is Models.IStorableBase storable)
                {
                    _storableHashcode = storable.Hashcode;
                }                
            }
            Log();
        }


        /// <summary>logs an exception - via the default destination file</summary>
        /// <param name="ex">exception to log</param>
        /// <param name="currentInstance">optional instance where error occured</param>
        public static void Log(Exception ex, object currentInstance = null)
        {
            // A null exception is dropped, and so is any call made before a configuration with a
            // log path exists. In that case nothing is written and no error is raised.
            if (ex != null &&
                DataCollection.CurrentInstance != null &&
                DataCollection.CurrentInstance.Configuration != null &&
                !string.IsNullOrEmpty(DataCollection.CurrentInstance.Configuration.LogPath))
            {
                new ExceptionLog(ex.ToString(), DataCollection.CurrentInstance.Configuration.LogPath, currentInstance);
            }
        }

        /// <summary>logs an message - via the default destination file</summary>
        /// <param name="message">message to log</param>
        /// <param name="currentInstance">optional instance where error occured</param>
        public static void Log(string message, object currentInstance = null)
        {
            if (DataCollection.CurrentInstance != null &&
                DataCollection.CurrentInstance.Configuration != null &&
                !string.IsNullOrEmpty(DataCollection.CurrentInstance.Configuration.LogPath))
            {
                new ExceptionLog(message, DataCollection.CurrentInstance.Configuration.LogPath, currentInstance);
            }
        }

        /// <summary>
        /// The body contains no await, so the write finishes before the call returns. When
        /// addStackTrace is true, the stack of the calling thread is appended after a newline.
        /// </summary>
        public static async void LogAsync(string message, object currentInstance = null, bool addStackTrace = false)
        {
            if (addStackTrace)
            {
                message = $"{message}{Environment.NewLine}{new StackTrace().ToString()}";
            }
            Log(message, currentInstance);
        }

        public static void LogDebug(Exception ex, object currentInstance = null)
        {
        }

        public static void LogDebug(string message, object currentInstance = null)
        {
        }

        /// <summary>
        /// Shared by every instance and by the static path overload, so records written from
        /// different threads do not interleave within a file.
        /// </summary>
        private static object _lockObject = new object();

        /// <summary>
        /// Record layout: "Date: …" and a tab, "Version: …", then the optional object and hashcode
        /// lines, then "Message: …", each line ending in CRLF, and finally a line of asterisks as a
        /// separator. The empty catch also covers failures to open the file, such as a missing
        /// folder or a file locked by another process.
        /// </summary>
        private void Log()
        {
            if (_storeToFile)
            {
                try
                {
                    lock (_lockObject)
                    {
                        var filePath = _destinationPath;

                        var text = new StringBuilder();
                        // Opens in append mode, which creates the file if it does not exist yet.
                        var file = new StreamWriter(filePath, true);
                        text.Append("Date: " + DateTime.Now.ToString() + "\t");
                        text.Append("Version: " + _version + "\r\n");
                        if (!string.IsNullOrEmpty(_objectString))
                        {
                            text.Append("Object string: " + _objectString + "\r\n");
                        }
                        if (!string.IsNullOrEmpty(_storableHashcode))
                        {
                            text.Append("Storable hashcode: " + _storableHashcode + "\r\n");
                        }
                        text.Append("Message: " + _exceptionMessage + "\r\n");
                        text.Append("*********************\r\n");
                        file.Write(text.ToString());
                        file.Close();
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Writes the same record layout straight to the given path, without the object and
        /// hashcode lines. It does not need a loaded configuration, and it shares the lock with
        /// instance writes.
        /// </summary>
        public static void Log(string message, string filepath)
        {
            try
            {
                lock (_lockObject)
                {
                    var file = new StreamWriter(filepath, true);
                    file.Write("Date: " + DateTime.Now.ToString() + "\t");
                    file.Write("Version: " + _version + "\r\n");
                    file.Write("Message: " + message + "\r\n");
                    file.Write("*********************\r\n");
                    file.Close();
                }
            }
            catch
            { }
        }
    }

    public static partial class ExceptionLogExtensions
    {
        /// <summary>
        /// Forwards to the static overload, so the same null and configuration checks apply.
        /// </summary>
        public static void Log(this Exception exception, object obj = null)
        {
            ExceptionLog.Log(exception, obj);
        }

        public static void LogDebug(this Exception exception, object obj = null)
        {
            ExceptionLog.LogDebug(exception, obj);
        }
    }
}
