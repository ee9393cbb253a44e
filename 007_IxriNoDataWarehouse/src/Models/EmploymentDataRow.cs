/*
 * Represents one exportable row of an employment overview: either a page-break spacer, or an entry
 * for an article, person or transport together with its employments. GetProperty turns the row
 * into formatted text for the single Employment key. For most rows that text lists, per calendar
 * day, the employments held in EmploymentDataLists; for a full-process row it is a summary of
 * Process instead. GetEmploymentTemplateColumn builds the export column tied to that same key, and
 * GetDummyWeek produces a sample row filled with dummy processes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    public class EmploymentDataRow : IExportable
    {
        /// <summary>
        /// GetProperty answers this key with the text block, and GetEmploymentExportableProperty
        /// assigns it to the export column; matching is case-sensitive string equality.
        /// </summary>
        public static string EMPLOYMENT_PROPERTY_NAME = "Employment";
        public static string PAGEBREAK_PROPERTY_NAME = "PageBreak";
        /// <summary>
        /// When set, GetProperty returns the page-break marker for every key and ignores all other
        /// fields.
        /// </summary>
        public bool IsPageBreakSpacer { get; set; }

        public bool IsFullProcess { get; set; }


        public ArticleInstance Article { get; set; }

        public Person Person { get; set; }

        public Transport Transport { get; set; }

        public Process Process { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public List<EmploymentData> EmploymentData { get; set; }

        /// <summary>
        /// Holds one inner list per calendar day, counted from StartTime's date: entry 0 is
        /// StartTime's day, entry 1 the next day, and so on; a null or missing entry prints as a
        /// day without employment.
        /// </summary>
        public List<List<EmploymentData>> EmploymentDataLists { get; set; }

        public static Configuration Configuration { get; set; }

        public string ExportName => string.Empty;

        /// <summary>
        /// Counts the flat EmploymentData list when it is present, otherwise the number of day
        /// lists, otherwise 0; a row from GetDummyWeek reports 6.
        /// </summary>
        public int Length
        {
            get
            {
                if (EmploymentData != null)
                {
                    return EmploymentData.Count;
                }
                else if (EmploymentDataLists != null)
                {
                    return EmploymentDataLists.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Builds the export text for this row. An unknown key, or a row that reaches no branch,
        /// yields an empty string rather than null, and any exception is logged and then rethrown
        /// with its original stack trace.
        /// </summary>
        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                if (IsPageBreakSpacer)
                {
                    result = "$SPECIAL_PAGEBREAK";
                }
                else if (key == EMPLOYMENT_PROPERTY_NAME)
                {

                    var start = StartTime;
                    var end = EndTime;

                    var sb = new StringBuilder();
                    // Each header entity that is present adds a blank line and then its name
                    // between \b and \b0, the RTF control words that switch bold on and off.
                    if (Article != null)
                    {
                        sb.AppendLine(" ");
                        sb.AppendLine($"\\b {Article.NameAndNumber} \\b0 ");
                    }
                    if (Person != null)
                    {
                        sb.AppendLine(" ");
                        sb.AppendLine($"\\b {Person.LastnameFirstname} \\b0 ");
                    }
                    if (Transport != null)
                    {
                        sb.AppendLine(" ");
                        sb.AppendLine($"\\b {Transport.LicenceNumber} \\b0 ");
                    }
                    sb.AppendLine(" ");

                    // When IsFullProcess is false and EmploymentDataLists is null, neither branch
                    // runs and the text holds only the header lines.
                    if (!IsFullProcess && EmploymentDataLists != null)
                    {
                        // The day count is the difference of calendar dates, and the loop below runs
                        // numDays + 1 times, so both end dates are included. Example: Monday 08:00 to
                        // Sunday 07:00 spans 6 calendar days, giving seven day blocks.
                        var numDays = (int)(end.Date - start.Date).TotalDays;
                        var currentDay = start;

                        for (int day = 0; day <= numDays; day++)
                        {
                            // Day headings use the short date format of the current DataCollection
                            // configuration, not this class's static Configuration.
                            sb.AppendLine($"\\b {currentDay.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat)} \\b0 ");
                            sb.AppendLine(" ");
                            // The count check keeps a list that is shorter than the date range
                            // from being indexed out of range: with seven day blocks and five
                            // lists, days 5 and 6 print the no-employment line.
                            if (EmploymentDataLists != null && EmploymentDataLists.Count > day)
                            {
                                var employments = EmploymentDataLists[day];
                                if (employments != null && employments.Count > 0)
                                {
                                    foreach (var emp in employments)
                                    {


                                        // For each employment it writes the precalculated project
                                        // line if there is one, the event name and identifier, the
                                        // article name, and then the start and end times as
                                        // formatted by EmploymentData.
                                        if (emp.Process != null && !string.IsNullOrEmpty(emp.Process.ProjectPrecalculated))
                                        {
                                            sb.AppendLine(emp.Process.ProjectPrecalculated);
                                        }
                                        if (emp.Process != null)
                                        {
                                            sb.AppendLine($"{emp.Process.EventName} | {emp.Process.Identifier}");
                                        }
                                        if (emp.Article != null)
                                        {
                                            sb.AppendLine($"{emp.Article.Summary.Name}");
                                        }

                                        sb.AppendLine($"Start: {emp.StartTimeString} | Ende: {emp.EndTimeString}");

                                        // A blank separator follows every employment, the last one
                                        // included, but only when the day holds more than one.
                                        if (employments.Count > 1)
                                        {
                                            sb.AppendLine(" ");
                                        }
                                    }
                                }

                                else
                                {
                                    sb.AppendLine($"Kein Einsatz");
                                }
                            }
                            else
                            {
                                sb.AppendLine($"Kein Einsatz");
                            }
                            sb.AppendLine(" ");
                            currentDay = currentDay.AddDays(1);
                        }


                    }
                    else if (IsFullProcess && Process != null)
                    {
                        // Full-process rows print the process summary in place of the day blocks,
                        // and EmploymentDataLists is not read here.
                        if (!string.IsNullOrEmpty(Process.ProjectPrecalculated))
                        {
                            sb.AppendLine(Process.ProjectPrecalculated);
                        }
                        sb.AppendLine($"{Process.EventName} | {Process.Identifier}");
                        if (!string.IsNullOrEmpty(Process.WorkingDaysPrecalculated))
                        {
                            sb.AppendLine(Process.WorkingDaysPrecalculated);
                        }
                    }

                    result = sb.ToString();
                }
            }
            catch (Exception ex)
            {

                ExceptionLogExtensions.Log(ex, null);
                throw;
            }

            if (result == null)
            {
                result = string.Empty;
            }

            return result;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }

        /// <summary>
        /// Builds a preselected export column whose property key is the Employment name that
        /// GetProperty answers, using the given template, width and order.
        /// </summary>
        public static TemplateColumn GetEmploymentTemplateColumn(Template template, int width, int order)
        {
            return new TemplateColumn()
            {
                Template = template,
                ColumnOrder = order,
                ColumnWidth = width,
                IsSelected = true,
                ExportableProperty = GetEmploymentExportableProperty()
            };
        }

        static Property GetEmploymentExportableProperty()
        {
            return new Property()
            {
                PropertyName = EMPLOYMENT_PROPERTY_NAME,
                PropertyTranslationCode = "GridEmployment",
                IsSelected = true,
                ContentType = Property.PropertyContentType.String
            };

        }

        /// <summary>
        /// Creates a sample row that starts now and ends six days later. It holds six entries, each
        /// with a dummy process and a span from 00:00:00 to 23:59:59 on 1 January of year 1, so
        /// only the time of day differs from the default date.
        /// </summary>
        public static EmploymentDataRow GetDummyWeek(Configuration configuration, Database client)
        {
            var ba = new EmploymentDataRow()
            {
                StartTime = DateTime.Now,
                EmploymentData = new List<EmploymentData>()
            };
            ba.EndTime = ba.StartTime.AddDays(6);

            for (int i = 0; i < 6; i++)
            {
                var data = new EmploymentData()
                {
                    Process = Process.GetDummyProcess(configuration, client),
                    StartTime = new DateTime(1, 1, 1, 0, 0, 0),
                    EndTime = new DateTime(1, 1, 1, 0, 0, 0).AddHours(23).AddMinutes(59).AddSeconds(59),
                };


                // Entries go into the flat EmploymentData list, which Length counts, whereas
                // GetProperty's day blocks read only EmploymentDataLists.
                ba.EmploymentData.Add(data);

            }


            return ba;
        }


    }
}
