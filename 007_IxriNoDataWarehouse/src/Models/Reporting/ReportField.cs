using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Reporting
{
    public class ReportField : ReportQueryObject
    {
        /// <summary>
        /// This Property sets the DataTemplate with the properties. When empty the value will be shown otherwise the ContentPresenter 
        /// Content will be this Content
        /// </summary>
        public string DataTemplateAxis { get; set; }

        /// <summary>
        /// This Property sets the DataTemplate with the properties. When empty the value will be shown otherwise the ContentPresenter 
        /// Content will be this Content
        /// </summary>
        public string DataTemplateData { get; set; }

        /// <summary>
        /// Per-field hooks; grouping and group naming default to the standard methods below.
        /// </summary>
        public IReportResultConverter ResultConverter;
        public ReportField.FillMethodDelegate FillMethod;
        public ReportField.ComposeMethodDelegate ComposeMethod;
        public string Format { get; set; }
        public bool IsNumeric { get; set; }

        public ReportField.GroupingMethodDelegate GroupingMethod = GroupingStandard;
        public ReportField.GroupNameMethodDelegate GroupNameMethod = GroupNameStandard;

        /// <summary>
        /// DelegateMethods for the Cell. These Methods calculate the Group Name from the SOrtableObject (called once for each SortableObject 
        /// in the list)
        /// </summary>
        /// <param name="field"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public delegate SortableObject GroupNameMethodDelegate(ReportField field, SortableObject obj);

        public static SortableObject GroupNameStandard(ReportField field, SortableObject obj)
        {
            return obj;
        }

        /// <summary>
        /// Content must be a DateTime, or the cast throws; the label is formatted, the sort key
        /// stays the date.
        /// </summary>
        public static SortableObject GroupNameDate(ReportField field, SortableObject obj)
        {
            return new SortableObject(((DateTime) obj.Content).ToString(field.Format), obj.Content);
        }


        /// <summary>
        /// DelegateMethods for the Cell. These Methods Groups the values according to its content (called once for a list of values)
        /// </summary>
        /// <param name="field"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public delegate System.Collections.Generic.IEnumerable<IGrouping<SortableObject, ReportDataRow>>
            GroupingMethodDelegate(ReportField field, List<ReportDataRow> objects, int columnIndex);

        public static IEnumerable<IGrouping<SortableObject, ReportDataRow>> GroupingStandard(ReportField field,
            List<ReportDataRow> objects, int columnIndex)
        {
            var comparerObj = new SortableObjectComparer();
            // Groups by the cell at columnIndex, so every row needs at least columnIndex + 1
            // items.
            return objects.GroupBy(r => r.Items[columnIndex].Content, comparerObj);
        }

        public static IEnumerable<IGrouping<SortableObject, ReportDataRow>> GroupingDate(ReportField field,
            List<ReportDataRow> objects, int columnIndex)
        {
            var comparerObj = new SortableObjectComparer();
            // Groups by the formatted date, so a month format such as "MM.yyyy" merges all days of
            // a month.
            return objects.GroupBy(r => GroupNameDate(field, r.Items[columnIndex].Content), comparerObj);
        }


        /// <summary>
        /// Methods for Final Grouping. These Methods Groups the values and compose them into one single element. (called once for a list of values)
        /// </summary>
        /// <param name="field"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public delegate SortableObject ComposeMethodDelegate(ReportField field, List<SortableObject> objects);


        /// <summary>
        /// One line per value; dates use field.Format, nulls are skipped.
        /// </summary>
        public static SortableObject ComposeStringConcat(ReportField field, List<SortableObject> objects)
        {
            var result = new StringBuilder();
            foreach (var sortableObject in objects)
            {
                if (sortableObject.Content is DateTime)
                    result.AppendLine(((DateTime) sortableObject.Content).ToString(field.Format));
                else if (sortableObject.Content != null) result.AppendLine(sortableObject.Content.ToString());
            }

            return new SortableObject(result.ToString());
        }

        public static SortableObject ComposeSum(ReportField field, List<SortableObject> objects)
        {
            // An empty group still yields a formatted zero so the cell is never blank.
            if (objects == null || objects.Count == 0)
                return new SortableObject(0.ToString(field.Format), 0);

            var result = 0d;
            foreach (var sortableObject in objects)
            {
                if (sortableObject.Content != null)
                {
                    var value = 0d;
                    // Values are summed by parsing their text; anything that does not parse counts
                    // as zero.
                    if (double.TryParse(sortableObject.Content.ToString(), out value))
                        result += value;
                }
            }

            return new SortableObject(result.ToString(field.Format), result);
        }

        public static SortableObject ComposeListCount(ReportField field, List<SortableObject> objects)
        {
            // An empty list yields a count of 0, the same as null.
            if (objects == null)
                return new SortableObject(0.ToString(field.Format), 0);
            return new SortableObject(objects.Count.ToString(field.Format), objects.Count);
        }

        public static SortableObject ComposeTakeFirst(ReportField field, List<SortableObject> objects)
        {
            // Empty input yields the text "0", ignoring Format.
            if (objects == null || objects.Count == 0)
                return new SortableObject(0.ToString(), 0);

            if (!String.IsNullOrEmpty(field.Format))
            {
                var ObjTemp = objects[0].Content as IFormattable;
                // Formats the first object's Content in place, so the caller's list item is
                // changed too.
                if (ObjTemp != null) objects[0].Content = ObjTemp.ToString(field.Format, null);
            }

            // Returns the original instance, not a copy.
            return objects[0];
        }

        public static SortableObject ComposeTakeAll(ReportField field, List<SortableObject> objects)
        {
            // Content becomes the projected sequence and the sort key is the count, e.g. three
            // values sort as 3.
            return new SortableObject(objects.Select(o => o.Content), objects.Count);
        }

        public delegate void FillMethodDelegate(Models.Storable.Report report, ReportField field,
            List<ReportDataRow> rows);

        /// <summary>
        /// Adds one row per base-list item from an enabled filler filter, with the value only in
        /// this field's column and empty cells elsewhere.
        /// </summary>
        public static void FillMonth(Models.Storable.Report report, ReportField field, List<ReportDataRow> rows)
        {
            List<object> baseList = null;

            foreach (var filter in report.ReportQuery.ReportFilter)
            {
                var filler = filter.Modifier as IReportFilterFiller;
                // When several enabled filters have fillers, the last one wins.
                if (filter.IsEnabled && filler != null) baseList = filler.GetBaseList();
            }

            if (baseList != null)
            {
                foreach (var baseItem in baseList)
                {
                    var row = new ReportDataRow();
                    for (var colI = 0; colI < report.ReportQuery.ReportFields.Count; colI++)
                    {
                        // IndexOf is -1 if the field is not in the query, so no column gets the
                        // value.
                        if (colI == report.ReportQuery.ReportFields.IndexOf(field))
                        {
                            row.Items.Add(new ReportData {Content = new SortableObject(baseItem)});
                        }
                        else
                        {
                            row.Items.Add(new ReportData {Content = new SortableObject()});
                        }
                    }

                    rows.Add(row);
                }
            }
        }
    }
}
