using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace IxriNo.DataWarehouse.Controller.Export.PDF
{
    /// <summary>
    /// The graphics side of the PDF output: Ghostscript renders PDF pages to images.
    /// </summary>
    public static class PdfGraphicsController
    {
        private static readonly string[] GhostscriptExecutables = { "gswin64c.exe", "gswin32c.exe", "gs" };

        /// <summary>
        /// True when a Ghostscript console program is found on the PATH or in a Ghostscript
        /// installation folder under the program files (gs\gsX.YY\bin).
        /// </summary>
        public static Task<bool> CheckGhostRscriptInstalled()
        {
            return Task.Run(() =>
            {
                var folders = (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator).ToList();
                foreach (var programFiles in new[] { Environment.SpecialFolder.ProgramFiles, Environment.SpecialFolder.ProgramFilesX86 })
                {
                    var root = Environment.GetFolderPath(programFiles);
                    var gsFolder = Path.Combine(root, "gs");
                    if (root.Length > 0 && Directory.Exists(gsFolder))
                    {
                        folders.AddRange(Directory.GetDirectories(gsFolder).Select(version => Path.Combine(version, "bin")));
                    }
                }
                return folders.Where(folder => !string.IsNullOrWhiteSpace(folder))
                    .Any(folder => GhostscriptExecutables.Any(executable => File.Exists(Path.Combine(folder.Trim(), executable))));
            });
        }
    }
}
