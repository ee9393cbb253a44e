using System;
using System.IO;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class PathHelper
    {
        /// <summary>
        /// Creates a relative path from one file or folder to another.
        /// </summary>
        /// <param name="fromPath">Contains the directory that defines the start of the relative path.</param>
        /// <param name="toPath">Contains the path that defines the endpoint of the relative path.</param>
        /// <returns>The relative path from the start directory to the end path.</returns>
        public static string MakeRelativePath(string fromPath, string toPath)
        {
            // An empty string is rejected the same way as null.
            if (String.IsNullOrEmpty(fromPath)) throw new ArgumentNullException("fromPath");
            if (String.IsNullOrEmpty(toPath)) throw new ArgumentNullException("toPath");

            // Both paths must be absolute, because the Uri constructor throws on relative paths.
            Uri fromUri = new Uri(fromPath);
            Uri toUri = new Uri(toPath);

            // Path can't be made relative for 2 uris with different schemes,
            // Return the toUri path.
            if (fromUri.Scheme != toUri.Scheme) { return toPath; }

            // The result is unescaped so that spaces and other escaped characters appear literally
            // in the returned path.
            string relativePath = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());

            // Relative URIs use forward slashes, so file paths are converted to the platform
            // separator, for example "../b/c.txt" becomes "..\b\c.txt" on Windows.
            if (toUri.Scheme.Equals("file", StringComparison.InvariantCultureIgnoreCase))
            {
                relativePath = relativePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            }

            return relativePath;
        }
    }
}
