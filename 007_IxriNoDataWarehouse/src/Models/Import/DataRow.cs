/*
 * One parsed import line holds its row number, its raw text, its cells each mapped to a target
 * property, and the errors collected while importing it. The lookups scan the cell list in order.
 * An identifier or property-name lookup returns the first match, or null when nothing matches.
 * Cells without a target property are skipped by every lookup. GetAllIdentifier returns an empty
 * list rather than null when no cell is an identifier.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Import
{
    public class DataRow
    {
        private List<DataRowContent> _dataRowContent;

        public DataRow()
        {
            _dataRowContent = new List<DataRowContent>();
            ImportErrors = new List<string>();
        }

        public int Row { get; set; }

        public string RowContent { get; set; }

        public List<DataRowContent> Content
        {
            get { return _dataRowContent; }
            set { _dataRowContent = value; }
        }

        /// <summary>
        /// A separate flag that nothing here derives from ImportErrors, so callers must keep the
        /// two in step themselves.
        /// </summary>
        public bool ImportHasErrors { get; set; }

        public List<string> ImportErrors { get; set; }

        public DataRowContent GetIdentifier()
        {
            DataRowContent result = null;

            for (var i = 0; i < Content.Count; i++)
            {
                if (Content[i].TargetProperty != null && Content[i].TargetProperty.IsIdentifier)
                {
                    result = Content[i];
                    break;
                }
            }

            return result;
        }

        public List<DataRowContent> GetAllIdentifier()
        {
            var result = new List<DataRowContent>();

            for (var i = 0; i < Content.Count; i++)
            {
                if (Content[i].TargetProperty != null && Content[i].TargetProperty.IsIdentifier)
                {
                    result.Add(Content[i]);
                }
            }

            return result;
        }

        public DataRowContent GetContentByPropertyName(string name)
        {

            // Property names are matched with ordinal, case-sensitive string equality.
            return Content?.FirstOrDefault(rowContent =>
            rowContent.TargetProperty != null && 
            rowContent.TargetProperty.Property == name);
        }
    }
}
