using System;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Resolves the %NAME% placeholders that paths in the settings may contain (see
    /// DirectoryPathPlaceholder) to the folders of the current user.
    /// </summary>
    public static class DirectoryPathController
    {
        /// <summary>
        /// Replaces each %NAME% by the value of the environment variable NAME; placeholders of
        /// unknown variables stay as they are. Null or empty paths are returned unchanged.
        /// </summary>
        public static string ReplacePlaceholder(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            return Environment.ExpandEnvironmentVariables(path);
        }
    }
}
