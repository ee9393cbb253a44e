/*
 * Maps each button kind to the pack URI of its icon image, so callers can load the picture without
 * knowing where it is stored. All but one path point into the Images/Icon folder of the
 * IxriNo.Visuals assembly. Several kinds share one image, and any kind without a case gets an
 * empty string, which callers must treat as no icon.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.IO;
using System.Windows.Controls;

namespace IxriNo.Visuals.Models.Enums
{
    public static class ButtonTypeExtension
    {
        /// <summary>
        /// Returns a full pack URI, not a bare file name: the application:,,, authority with an
        /// assembly name before ;component means the file is a resource compiled into that
        /// assembly. The result is only a string, so callers still have to build a Uri or an image
        /// source from it.
        /// </summary>
        public static string GetButtonIconPath(this ButtonType buttonType)
        {
            // Starts empty, so the switch can only replace it; the default branch sets the same
            // empty value again.
            var returnPath = string.Empty;

            // Each case only assigns and breaks, so a ButtonType value with no case here returns
            // empty instead of failing.
            switch (buttonType)
            {
                case ButtonType.New:
                    // Every path repeats the same prefix in full, so moving the icon folder or
                    // renaming the assembly means changing every line.
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/new32.png";
                    break;
                case ButtonType.Edit:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/edit32.png";
                    break;
                case ButtonType.ExportExcel:
                    // Export kinds use file names with an export prefix: ExportExcel maps to
                    // exportxlsx32 and Pdf, further down, to exportpdf32.
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/exportxlsx32.png";
                    break;
                case ButtonType.History:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/history32.png";
                    break;
                case ButtonType.Info:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/info32.png";
                    break;
                case ButtonType.Delete:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/delete32.png";
                    break;
                case ButtonType.Employment:
                    // The file name here doesn't follow the kind name, so search by image name
                    // when replacing this icon.
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/dispo32.png";
                    break;
                case ButtonType.Order:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/order32.png";
                    break;
                case ButtonType.Select:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/select32.png";
                    break;
                case ButtonType.View:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/view32.png";
                    break;
                case ButtonType.Download:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/download32.png";
                    break;
                case ButtonType.Save:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/save32.png";
                    break;
                case ButtonType.Cancel:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/cancel32.png";
                    break;
                case ButtonType.Ok:
                // Ok, Tick and Apply fall through to one shared image, so changing that file
                // changes all three buttons.
                case ButtonType.Tick:
                case ButtonType.Apply:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/tick32.png";
                    break;
                case ButtonType.Email:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/email32.png";
                    break;
                case ButtonType.Web:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/web32.png";
                    break;
                case ButtonType.Clock:
                    // Another image whose file name doesn't match its kind; only Clock uses it.
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/stm32.png";
                    break;
                case ButtonType.Left:
                // Left and Previous share the left arrow, and Right and Next below share the right
                // arrow; Up and Down use the matching files of the same arrow232 set.
                case ButtonType.Previous:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/arrow232-left.png";
                    break;
                case ButtonType.Right:
                case ButtonType.Next:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/arrow232-right.png";
                    break;
                case ButtonType.Up:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/arrow232-up.png";
                    break;
                case ButtonType.Down:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/arrow232-down.png";
                    break;
                case ButtonType.Close:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/close32.png";
                    break;
                case ButtonType.Drag:
                    // Drag uses a maximize image whose name breaks the usual name32 pattern, with
                    // a prefix and a dash before the size.
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/icon-maximize-32.png";
                    break;
                case ButtonType.Reset:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/reset32.png";
                    break;
                case ButtonType.Search:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/search32.png";
                    break;
                case ButtonType.QuestionMark:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/questionmark32.png";
                    break;
                case ButtonType.DownPayment:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/downpayment32.png";
                    break;
                case ButtonType.Convert:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/convert32.png";
                    break;
                case ButtonType.Run:
                    // Run maps to a play image, not one named after the kind.
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/play32.png";
                    break;
                case ButtonType.Upload:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/upload32.png";
                    break;
                case ButtonType.Refresh:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/refresh32.png";
                    break;
                case ButtonType.Clone:
                // Clone and Copy share the copy image.
                case ButtonType.Copy:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/copy32.png";
                    break;
                case ButtonType.Archive:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/archive32.png";
                    break;
                case ButtonType.Unarchive:
                    // Unarchive has its own archive-back image, separate from the one Archive
                    // uses.
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/archiveBack32.png";
                    break;
                case ButtonType.Calendar:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/calendar32.png";
                    break;
                case ButtonType.Validate:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/validate32.png";
                    break;
                case ButtonType.Reserve:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/reserve32.png";
                    break;
                case ButtonType.Unreserve:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/unreserve32.png";
                    break;
                case ButtonType.Answer:
                    // Answer uses a plain arrow image, separate from the directional arrow232 set
                    // used by Left, Right, Up and Down.
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/arrow32.png";
                    break;
                case ButtonType.Calculator:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/calc32.png";
                    break;
                case ButtonType.Pdf:
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/exportpdf32.png";
                    break;
                case ButtonType.Directory:
                    // Directory's image name is longer than the kind name and doesn't follow it.
                    returnPath = @"pack://application:,,,/IxriNo.Visuals;component/Images/Icon/documentfolderdocument32.png";
                    break;
                // This icon is looked up in the IxriNo assembly, not IxriNo.Visuals, so that is
                // where the file has to live.
                case ButtonType.ProcessPayment:
                    returnPath = @"pack://application:,,,/IxriNo;component/Images/Icon/processpayment32.png";
                    break;
                // Covers every unlisted value, including an int cast to ButtonType that has no
                // named member, and yields an empty string.
                default:
                    returnPath = string.Empty;
                    break;
            }

            return returnPath;
        }
    }
}
