/*
 * Renders a list of time-tracking entries as a landscape PDF report, saves it, logs each entry as
 * exported and opens the file. CreatePdfDocumentTimeTrackings moves a vertical cursor y down the
 * page, drawing the header, one shaded or plain row per entry, a block of hours grouped by hire
 * status, and a grand total. AddPage and AddTableHeader share that cursor through ref parameters.
 * Whenever the next block would cross the bottom margin, AddPage swaps in a fresh page and
 * graphics object. Footers are drawn last, once the total page count is known.
 */
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.ViewModels;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Windows.Automation.Peers;

namespace IxriNo.DataWarehouse.Controller {
    public static class TimeTrackingExportController {
        private const int PAGE_WIDTH_MILLIMETER = 297;
        private const int PAGE_HEIGHT_MILLIMETER = 210;
        private const int MARGIN_TOP = 20;
        private const int MARGIN_BOTTOM = 20;
        private const int MARGIN_LEFT = 20;
        private const int LINE_HEIGHT = 12;
        /// <summary>
        /// Sets the global PdfSharp font resolver only when none is set yet. Static initializers
        /// run in declaration order, so this field must stay above the XFont fields that request
        /// the Carlito family.
        /// </summary>
        private static PdfSharp.Fonts.IFontResolver _fontResolver = PdfSharp.Fonts.GlobalFontSettings.FontResolver ??= new Export.TimeTrackingExcel.CarlitoFontResolver(System.IO.Path.Combine(Models.AppDataFiles.CONTENT_FILES_FOLDER, "fonts"));
        private static XFont _font = new XFont("Carlito", 10);
        private static XFont _fontBold = new XFont("Carlito", 10, XFontStyleEx.Bold);
        private static XFont _fontTitle = new XFont("Carlito", 14, XFontStyleEx.Bold);
        private static XFont _fontFooter = new XFont("Carlito", 8);
        /// <summary>
        /// Each offset is relative to the previous column, so x positions add up. From MARGIN_LEFT
        /// = 20 the Start column is at 20, End at 100, Hours at 180, Person at 340 and Hire status
        /// at 560 points.
        /// </summary>
        private const int OFFSET_COL1 = 80;
        private const int OFFSET_COL2 = 80;
        private const int OFFSET_COL3 = 160;
        private const int OFFSET_COL4 = 220;
        private const int OFFSET_COL5 = 320;
        private const int OFFSET_COL6 = 440;
        public static string GetFilename(string customerName, string processNumber) {
            // The minute-precision timestamp prefix makes the names sort chronologically and keeps
            // exports for the same customer and process apart.
            var filename = $"{System.DateTime.Now.ToString("yyyyMMddHHmm")} {customerName} {processNumber}";
            // The extension is added after cleaning, so the cleanup cannot alter the ".pdf"
            // suffix.
            return $"{ExportFileController.ClearFileNameForWindowsWithoutExtension(filename)}.pdf";
        }
        public static void Export(List<TimeTracking> timeTrackings, string customerName, System.DateTime start, System.DateTime end, string processNumber, string processName, string filePath, string fileName) {
            var doc = CreatePdfDocumentTimeTrackings(timeTrackings, customerName, start, end, processNumber, processName);
            var pdfFileName = System.IO.Path.Combine(filePath, fileName);
            // FileMode.Create overwrites an existing file of the same name.
            using(var stream = new System.IO.FileStream(pdfFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
                doc.Save(stream);
            }
            // History entries are written only after the save succeeded, so an exception while
            // writing the file leaves no export records.
            for(var i = 0; i < timeTrackings.Count; i++) {
                HistoryHandlerController.CreateHistoryExported(DataCollection.CurrentInstance, HistoryParticipatorType.TimeTracking, timeTrackings[i], false);
            }
            // UseShellExecute hands the path to the shell, which opens the PDF in the user's
            // default viewer.
            System.Diagnostics.Process.Start(new ProcessStartInfo(pdfFileName) { UseShellExecute = true });
        }
        public static PdfDocument CreatePdfDocumentTimeTrackings(List<TimeTracking> timeTrackings, string customerName, System.DateTime start, System.DateTime end, string processNumber, string processName) {
            PdfDocument document = new PdfDocument();
            // pages and graphics grow in step, so index i in both lists refers to the same page.
            // The footer loop at the end relies on this.
            List<PdfPage> pages = new List<PdfPage>();
            List<XGraphics> graphics = new List<XGraphics>();
            var page = document.AddPage();
            page.Width = XUnit.FromMillimeter(PAGE_WIDTH_MILLIMETER);
            page.Height = XUnit.FromMillimeter(PAGE_HEIGHT_MILLIMETER);
            pages.Add(page);
            var gfx = XGraphics.FromPdfPage(page);
            graphics.Add(gfx);

            // y is measured in points from the top edge. After the header it sits at 20 + 17 + 30
            // + 12 = 79.
            double y = MARGIN_TOP;
            AddTableHeader(customerName, start, end, processNumber, processName, gfx, page, ref y);

            var idx = 0;
            foreach(var timeTracking in timeTrackings) {
                // A row is checked before drawing. On A4 landscape (about 595 points high, 575
                // usable) the first row starts at 79, and 41 rows fit before the 42nd forces a new
                // page.
                if(y + LINE_HEIGHT > page.Height - MARGIN_BOTTOM) {
                    AddPage(customerName, start, end, processNumber, processName, document, pages, graphics, ref gfx, ref page, ref y);
                }

                // Zeile zeichnen
                var yRow = y;
                // DrawString with a point places text on its baseline, so 9 points down keeps the
                // text inside the 12-point row.
                var fontHeight = 9;
                // Rows with an even idx (first, third, ...) get a grey band. idx is not reset on a
                // new page, so the striping continues across page breaks.
                if((idx + 1) % 2 == 1) {
                    // The band starts 2 points left of the margin and is 4 points wider than the
                    // space between the margins, so it frames the text slightly.
                    gfx.DrawRectangle(XBrushes.LightGray, MARGIN_LEFT - 2, yRow, (double)(page.Width - (MARGIN_LEFT * 2) + 4), LINE_HEIGHT);
                }

                gfx.DrawString(timeTracking.StartRounded?.ToString("dd.MM.yyyy HH:mm"), _font, XBrushes.Black, MARGIN_LEFT, y + fontHeight);
                gfx.DrawString(timeTracking.EndRounded?.ToString("dd.MM.yyyy HH:mm"), _font, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1, y + fontHeight);
                gfx.DrawString($"{timeTracking.HoursToChargeRounded:N2}", _font, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2, y + fontHeight);
                // Names longer than 40 characters are cut to 37 plus " ..", so they never exceed
                // 40. For example, a 45-character name becomes its first 37 characters followed by
                // " ..".
                var personString = (timeTracking.Person?.FirstnameLastname ?? string.Empty).Length <= 40 ? timeTracking.Person?.FirstnameLastname ?? string.Empty : timeTracking.Person?.FirstnameLastname.Substring(0, 37) + " ..";
                gfx.DrawString(personString, _font, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2 + OFFSET_COL3, y + fontHeight);
                var hireStatus = string.Empty;
                // Only Crew persons carry a hire status. Every other person, and a missing person,
                // leaves the column empty.
                if(timeTracking.Person != null && timeTracking.Person is Crew && ((Crew)timeTracking.Person).HireStatus != null) {
                    hireStatus = ((Crew)timeTracking.Person).HireStatus.Name;
                }
                gfx.DrawString(hireStatus, _font, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2 + OFFSET_COL3 + OFFSET_COL4, y + fontHeight);
                // Same truncation rule as the name: anything over 103 characters becomes its first
                // 100 plus " ..", giving 103.
                var commentaryString = (timeTracking.Commentary ?? string.Empty).Length <= 103 ? timeTracking.Commentary ?? string.Empty : timeTracking.Commentary.Substring(0, 100) + " ..";
                gfx.DrawString(commentaryString, _font, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2 + OFFSET_COL3 + OFFSET_COL4 + OFFSET_COL5, y + fontHeight);
                y += LINE_HEIGHT;
                idx++;
            }
            y += LINE_HEIGHT; // LeerZeile
            if(y + LINE_HEIGHT > page.Height - MARGIN_BOTTOM) {
                AddPage(customerName, start, end, processNumber, processName, document, pages, graphics, ref gfx, ref page, ref y);
            }

            // Entries are grouped by hire status name. Persons without one are collected under the
            // translated "no status" label, so every entry lands in exactly one group.
            var timeTrackingHireStatusHelpers = new List<TimeTrackingHireStatusHelper>();
            foreach(var timeTracking in timeTrackings) {
                var hireStatus = DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportNoStatus");
                var minutes = timeTracking.MinutesToChargeRounded;
                var hours = timeTracking.HoursToChargeRounded;
                if(timeTracking.Person != null && timeTracking.Person is Crew && ((Crew)timeTracking.Person).HireStatus != null) {
                    hireStatus = ((Crew)timeTracking.Person).HireStatus.Name;
                }
                // Groups are matched by name string, so two hire statuses sharing a Name are
                // merged into one line.
                var timeTrackingHireStatusHelper = timeTrackingHireStatusHelpers.Where(tthsh => tthsh.HireStatus == hireStatus).FirstOrDefault();
                if(timeTrackingHireStatusHelper == null) {
                    timeTrackingHireStatusHelper = new TimeTrackingHireStatusHelper();
                    timeTrackingHireStatusHelper.HireStatus = hireStatus;
                    timeTrackingHireStatusHelpers.Add(timeTrackingHireStatusHelper);
                }
                timeTrackingHireStatusHelper.TotalHours = timeTrackingHireStatusHelper.TotalHours + hours;
                timeTrackingHireStatusHelper.TotalMinutes = timeTrackingHireStatusHelper.TotalMinutes + minutes;
            }
            // The summary needs one line for its heading, one per group, a blank line and the
            // total line: count + 3. Checking this up front keeps the whole block together on one
            // page. For example, 3 groups need 6 × 12 = 72 points.
            var minimalHeightNeeded = LINE_HEIGHT * (timeTrackingHireStatusHelpers.Count + 3);
            if(y + minimalHeightNeeded > page.Height - MARGIN_BOTTOM) {
                AddPage(customerName, start, end, processNumber, processName, document, pages, graphics, ref gfx, ref page, ref y);
            }
            y += LINE_HEIGHT;
            gfx.DrawString(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportHoursGroupedByHireStatus"), _fontBold, XBrushes.Black, MARGIN_LEFT, y);
            // Sorting uses the default string comparison of the hire status names.
            timeTrackingHireStatusHelpers = timeTrackingHireStatusHelpers.OrderBy(tthsh => tthsh.HireStatus).ToList();
            foreach(var timeTrackingHireStatusHelper in timeTrackingHireStatusHelpers) {
                y += LINE_HEIGHT;
                gfx.DrawString(timeTrackingHireStatusHelper.HireStatus, _font, XBrushes.Black, MARGIN_LEFT, y);
                // Group hours are the sum of each entry's already rounded hours.
                gfx.DrawString($"{timeTrackingHireStatusHelper.TotalHours:N2}", _font, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2, y);
            }
            y += LINE_HEIGHT;

            // The grand total is computed from the summed rounded minutes of all entries, not from
            // the group lines.
            var totalHours = timeTrackings.Sum(tt => (tt.MinutesToChargeRounded)) / 60;
            y += LINE_HEIGHT;
            gfx.DrawString(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportTotalHours"), _fontBold, XBrushes.Black, MARGIN_LEFT, y);
            gfx.DrawString($"{totalHours:N2}", _fontBold, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2, y);

            // Footers are drawn last because "page i of n" needs the final count. Every graphics
            // object stays open until this point.
            var pageCount = pages.Count;
            for(int i = 0; i < pageCount; i++) {
                AddTableFooter(graphics[i], pages[i], i + 1, pageCount);
            }
            return document;
        }
        /// <summary>
        /// Replaces the caller's current page, graphics and cursor through ref. It registers the
        /// new page in both lists at the same index, then redraws the full header so each page
        /// shows its own column titles.
        /// </summary>
        private static void AddPage(string customerName, System.DateTime start, System.DateTime end, string processNumber, string processName, PdfDocument doc, List<PdfPage> pages, List<XGraphics> graphics, ref XGraphics gfxRef, ref PdfPage pageRef, ref double y) {
            pageRef = doc.AddPage();
            pageRef.Width = XUnit.FromMillimeter(PAGE_WIDTH_MILLIMETER);
            pageRef.Height = XUnit.FromMillimeter(PAGE_HEIGHT_MILLIMETER);
            gfxRef = XGraphics.FromPdfPage(pageRef);
            pages.Add(pageRef);
            graphics.Add(gfxRef);
            y = MARGIN_TOP;
            AddTableHeader(customerName, start, end, processNumber, processName, gfxRef, pageRef, ref y);
        }
        /// <summary>
        /// Draws the title and the subtitle with TopLeft alignment, so y is the top of their text,
        /// advancing 17 and then 30 points. The column titles use the point overload, so y is their
        /// baseline, and the final step of LINE_HEIGHT leaves y at the first row.
        /// </summary>
        private static void AddTableHeader(string customerName, System.DateTime start, System.DateTime end, string processNumber, string processName, XGraphics gfxRef, PdfPage pageRef, ref double y) {
            var headline = string.Format(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportHeadline"), customerName);
            gfxRef.DrawString(headline, _fontTitle, XBrushes.Black, new XRect(MARGIN_LEFT * 1, y, (double)pageRef.Width, 0), XStringFormats.TopLeft);
            y += 17;
            // The subtitle format receives four arguments in order: start date, end date, process
            // number and process name.
            var subheadline = string.Format(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportSubheadline"), start.ToString("dd.MM.yyyy"), end.ToString("dd.MM.yyyy"), processNumber, processName);
            gfxRef.DrawString(subheadline, _font, XBrushes.Black, new XRect(MARGIN_LEFT * 1, y, (double)pageRef.Width, 0), XStringFormats.TopLeft);
            y += 30;
            gfxRef.DrawString(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportTableHeadlineStart"), _fontBold, XBrushes.Black, MARGIN_LEFT, y);
            gfxRef.DrawString(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportTableHeadlineEnd"), _fontBold, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1, y);
            gfxRef.DrawString(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportTableHeadlineHours"), _fontBold, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2, y);
            gfxRef.DrawString(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportTableHeadlinePerson"), _fontBold, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2 + OFFSET_COL3, y);
            gfxRef.DrawString(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportTableHeadlineHireStatus"), _fontBold, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2 + OFFSET_COL3 + OFFSET_COL4, y);
            gfxRef.DrawString(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportTableHeadlineCommentary"), _fontBold, XBrushes.Black, MARGIN_LEFT + OFFSET_COL1 + OFFSET_COL2 + OFFSET_COL3 + OFFSET_COL4 + OFFSET_COL5, y);
            y += LINE_HEIGHT;
        }
        private static void AddTableFooter(XGraphics gfxRef, PdfPage pageRef, int pageNumber, int totalPages) {
            // The timestamp goes left-aligned in a band of height MARGIN_BOTTOM along the bottom
            // edge, limited to the left half of the page.
            var timestampString = string.Format(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportFooterTimestamp"), System.DateTime.Now.ToString("dd.MM.yyyy HH:mm"));
            gfxRef.DrawString(timestampString, _fontFooter, XBrushes.Black, new XRect(MARGIN_LEFT, pageRef.Height - MARGIN_BOTTOM, (double)(pageRef.Width / 2), MARGIN_BOTTOM), new XStringFormat { Alignment = XStringAlignment.Near });
            // The page number is right-aligned in a band spanning the width between both margins,
            // so it ends at the right margin.
            var pagenumberString = string.Format(DataCollection.CurrentInstance.GetTranslation("TimeTrackingExportFooterPagenumber"), pageNumber, totalPages);
            gfxRef.DrawString(pagenumberString, _fontFooter, XBrushes.Black, new XRect(MARGIN_LEFT, pageRef.Height - MARGIN_BOTTOM, (double)(pageRef.Width - MARGIN_LEFT - MARGIN_LEFT), MARGIN_BOTTOM), new XStringFormat { Alignment = XStringAlignment.Far });
        }

        /// <summary>
        /// Per-hire-status accumulator built while summarising. HireStatus is the grouping key and
        /// the totals grow as entries are added.
        /// </summary>
        internal class TimeTrackingHireStatusHelper {
            public string HireStatus { get; set; }
            public decimal TotalMinutes { get; set; }
            public decimal TotalHours { get; set; }
        }
    }
}
