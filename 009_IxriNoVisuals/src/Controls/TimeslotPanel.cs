/*
 * Places each child in a full-width band whose top and bottom are proportional to the child's
 * start and end time of day. The timeslot attached properties re-arrange the parent whenever they
 * change. Measuring gives the children the whole available size and reports that size back, with
 * infinite dimensions turned into zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Controls
{
    /// <summary>
    /// Lays its children out top to bottom over one day: each child spans the part of the height
    /// between its attached StartTime and EndTime (time of day; an end on a later day reaches the
    /// bottom).
    /// </summary>
    public class TimeslotPanel : Panel
    {
        /// <summary>
        /// With the default value (midnight) a child starts at the top edge.
        /// </summary>
        public static readonly DependencyProperty StartTimeProperty = DependencyProperty.RegisterAttached("StartTime", typeof(DateTime), typeof(TimeslotPanel),
            new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static readonly DependencyProperty EndTimeProperty = DependencyProperty.RegisterAttached("EndTime", typeof(DateTime), typeof(TimeslotPanel),
            new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static DateTime GetStartTime(DependencyObject element) => (DateTime)element.GetValue(StartTimeProperty);

        public static void SetStartTime(DependencyObject element, DateTime value) => element.SetValue(StartTimeProperty, value);

        public static DateTime GetEndTime(DependencyObject element) => (DateTime)element.GetValue(EndTimeProperty);

        public static void SetEndTime(DependencyObject element, DateTime value) => element.SetValue(EndTimeProperty, value);

        protected override Size MeasureOverride(Size availableSize)
        {
            // An unbounded dimension, as inside a ScrollViewer, is reported as 0, because the
            // panel has no content size of its own.
            var size = new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
            }
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // 1440 minutes; positions are fractions of a full day.
            double minutesPerDay = TimeSpan.FromDays(1).TotalMinutes;
            foreach (UIElement child in InternalChildren)
            {
                DateTime start = GetStartTime(child);
                DateTime end = GetEndTime(child);
                // A start of 06:00 is 360 / 1440 = 0.25 of the height, so it sits 200 from the top
                // of an 800 panel.
                double top = start.TimeOfDay.TotalMinutes / minutesPerDay * finalSize.Height;
                // An end at 18:00 on the same date lies at 600. An end at 02:00 on the next date
                // reaches the bottom at 800.
                double bottom = end.Date > start.Date ? finalSize.Height : end.TimeOfDay.TotalMinutes / minutesPerDay * finalSize.Height;
                // An end earlier than the start on the same date gives height 0 instead of a
                // negative height.
                child.Arrange(new Rect(0, top, finalSize.Width, Math.Max(0, bottom - top)));
            }
            return finalSize;
        }
    }
}
