/*
 * Describes display cells of an article usage grid and rows of such cells per date. A cell derives
 * what it shows from its flags: a fill brush from its booked or reserved state, with a see-through
 * variant for odd cells, a one-letter marker for ordered or reserved positions, a left border for
 * the first unused cell, and a tooltip from its process. A row carries a date, booked, reserved,
 * total, available, broken and external amounts, and its list of cells.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxriNo.DataWarehouse.Models
{
    public class ArticleSummaryEmploymentData
    {
        /// <summary>
        /// The odd variants keep the same RGB as the base colours but use alpha 88 instead of FF,
        /// so alternating cells look lighter.
        /// </summary>
        public static SolidColorBrush BookedColor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FF83D0E4"));
        public static SolidColorBrush BookedColorOdd = (SolidColorBrush)(new BrushConverter().ConvertFrom("#8883D0E4"));
        public static SolidColorBrush ReservedColor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFFFC900"));
        public static SolidColorBrush ReservedColorOdd = (SolidColorBrush)(new BrushConverter().ConvertFrom("#88FFC900"));
        /// <summary>
        /// Shared static thicknesses: Left draws a 3-unit border on the left side only, and None
        /// draws no border.
        /// </summary>
        private static Thickness None = new Thickness(0, 0, 0, 0);
        private static Thickness Left = new Thickness(3, 0, 0, 0);
        public bool IsBooked { get; set; }
        public bool IsReservedInPosition { get; set; }
        public bool IsOrderedInPosition { get; set; }
        public bool IsReserved { get; set; }
        public bool IsFirstUnused { get; set; }
        public bool IsOdd { get; set; }
        public Process Process { get; set; }
        public string Positions { get; set; }
        public string ToolTip
        {
            get
            {
                if (Process != null)
                {
                    // A null Person leaves the name part blank, and the position text follows
                    // after a blank line. Without a process there is no tooltip.
                    return string.Format("{0} - {1} - {2}\r\n\r\n{3}", Process.Identifier, Process.EventName, Process.Person?.Name, Positions);
                }
                return null;
            }
        }
        public SolidColorBrush Color
        {
            get
            {
                // Booked takes priority over reserved, so a cell with both flags gets a booked
                // brush. A cell with neither flag returns null and gets no fill.
                if (IsBooked && !IsOdd)
                {
                    return BookedColor;
                }
                if (IsBooked && IsOdd)
                {
                    return BookedColorOdd;
                }
                if (IsReserved && !IsOdd)
                {
                    return ReservedColor;
                }
                if (IsReserved && IsOdd)
                {
                    return ReservedColorOdd;
                }
                return null;
            }
        }
        public string Char
        {
            get
            {
                // Ordered takes priority over reserved, so a position that is both shows Z.
                // Neither flag gives an empty string.
                if (IsOrderedInPosition)
                {
                    return "Z";
                }
                if (IsReservedInPosition)
                {
                    return "R";
                }
                return string.Empty;
            }
        }

        public Thickness BorderThickness
        {
            get
            {
                if (IsFirstUnused)
                {
                    return Left;
                }
                return None;
            }
        }
    }
    public class ArticleSummaryEmploymentDataRow
    {
        public DateTime Date { get; set; }
        public decimal AmountBooked { get; set; }
        public decimal AmountReserved { get; set; }
        public decimal AmountTotal { get; set; }
        public decimal AmountAvailable { get; set; }
        public decimal AmountBroken { get; set; }
        public decimal AmountExternal { get; set; }
        public List<ArticleSummaryEmploymentData> Data { get; set; }
        /// <summary>
        /// Data starts as an empty list, so cells can be added without a null check.
        /// </summary>
        public ArticleSummaryEmploymentDataRow()
        {
            Data = new List<ArticleSummaryEmploymentData>();
        }
    }
}
