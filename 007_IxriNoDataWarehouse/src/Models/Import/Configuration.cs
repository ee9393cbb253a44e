/*
 * Settings for reading a delimited import file: its path, field delimiter, text encoding and
 * whether the first line holds headers.
 */
using System.Text;

namespace IxriNo.DataWarehouse.Models.Import
{
    public class Configuration
    {
        public char Delimiter { get; set; }

        public string FilePath { get; set; }

        public bool FirstLineIsHeader { get; set; }

        public Encoding Encoding { get; set; }
    }
}
