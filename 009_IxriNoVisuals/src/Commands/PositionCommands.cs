/*
 * Defines WPF routed commands that act on a selection of Position objects: toggling highlight,
 * setting a position's amount from time trackings or working days through a confirmation dialog,
 * exporting positions to Excel, and building a new service process from service positions'
 * articles. Each command is a static RoutedCommand paired with a CommandBinding that wires its
 * Executed and CanExecute handlers. Handlers resolve the selection with
 * GetData<Position>(e.Parameter), and CanExecute checks either the sender's read-only state or a
 * user right on the current DataCollection. After work is done, a sender implementing
 * ICommandPostProcessor is notified, and exceptions are logged instead of rethrown.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Commands
{
    public class PositionCommands : BaseCommands
    {
        public static RoutedCommand Highlight = new RoutedCommand();
        /// <summary>
        /// Static field initializers run in textual order, so each RoutedCommand must be declared
        /// above its CommandBinding; otherwise the binding would be built with a null command.
        /// </summary>
        public static CommandBinding HighlightBinding = new CommandBinding(Highlight, Highlight_Executed, Highlight_CanExecute);

        public static void Highlight_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // All returns true for an empty selection, so outside read-only mode the command is
            // enabled when nothing is selected.
            e.CanExecute = IsReadOnly(sender) ? false :
                           GetData<Position>(e.Parameter).All(p => p.CanSetIsHighlighted);
        }
        private static void Highlight_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Position> data = GetData<Position>(e.Parameter);
                foreach (var p in data)
                {
                    // Each position is flipped on its own, so in a mixed selection highlighted
                    // items become unhighlighted and the others become highlighted.
                    p.IsHighlighted = !p.IsHighlighted;
                }

                if (sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(Highlight, new CommandPostProcessorArgs(e) { DataContext = data });
                }
            }
            catch (Exception ex)
            {
                // Toggles applied before a failure stay in place; nothing is rolled back.
                ExceptionLog.Log(ex);
            }
        }
        public static RoutedCommand SetDurationFromTimeTrackings = new RoutedCommand();
        public static CommandBinding SetDurationFromTimeTrackingsBinding = new CommandBinding(SetDurationFromTimeTrackings, SetDurationFromTimeTrackings_Executed, SetDurationFromTimeTrackings_CanExecute);


        public static void SetDurationFromTimeTrackings_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Helper positions have no duration of their own to set, so a single helper position
            // in the selection disables the command.
            e.CanExecute = IsReadOnly(sender) ? false :
                           GetData<Position>(e.Parameter).All(p => p.IsHelperPosition == false);
        }

        private static void SetDurationFromTimeTrackings_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Position> data = GetData<Position>(e.Parameter);

                foreach (var ipos in data)
                {
                    // Scratch Position that only serves as the dialog's form model; its amount
                    // reaches the real position only if the dialog is saved.
                    Position ttr = new Position();
                    // Matches trackings by both the process and the same position reference; this
                    // query also feeds the person lookup below.
                    var personTimeTrackingsArticle = DataCollection.CurrentInstance.TimeTrackings.Where(tt => tt.Process == ipos.Process && tt.Position == ipos);
                    // Each tracking is rounded up to quarter hours before summing, e.g. 50 minutes
                    // gives 50/15 = 3.33, ceiling 4, /4 = 1.00 hours, and two 5-minute trackings
                    // give 0.25 + 0.25 = 0.50 rather than 0.25.
                    ttr.ChargedAmount = DataCollection.CurrentInstance.TimeTrackings.Where(tt => tt.Process == ipos.Process && tt.Position == ipos)
                                                    .Sum(tt => Math.Round(Math.Ceiling(tt.MinutesToCharge / 15) / 4, 2));
                    // Trackings without a person are ignored, and Distinct collapses repeated
                    // persons, so one person across many trackings still counts as one.
                    var persons = personTimeTrackingsArticle.Where(tt => tt.Person != null).Select(tt => tt.Person).Distinct();
                    // The person's name is shown only when exactly one distinct person tracked
                    // time; with none or several, the description is just the position's text.
                    string description = persons.Count() == 1
                                       ? persons.First().FirstnameLastname + " → " + ipos
                                       : ipos + "";
                    var posUpdateHandler = new PositionSetDurationFromTimeTrackingsHandler(
                                                    DataCollection.CurrentInstance, description)
                    { Owner = GetOwner(e.Source) };

                    posUpdateHandler.AugmentForm(ttr);
                    // One modal dialog is shown per selected position, in sequence, and the user
                    // may edit the proposed amount before saving.
                    posUpdateHandler.ShowDialog();
                    if (posUpdateHandler.Saved)
                    {
                        // The saved value goes to ChargedAmount for General positions and to
                        // DynamicAmount for Dynamic ones; any other calculation base leaves the
                        // position unchanged.
                        if (ipos.CalculationBase == DataWarehouse.Models.Enum.CalculationBase.General)
                        {
                            ipos.ChargedAmount = ttr.ChargedAmount;
                        }
                        else if (ipos.CalculationBase == DataWarehouse.Models.Enum.CalculationBase.Dynamic)
                        {
                            ipos.DynamicAmount = ttr.ChargedAmount;
                        }
                    }
                }
                if (sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(SetDurationFromTimeTrackings, new CommandPostProcessorArgs(e) { DataContext = data });
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }
        public static RoutedCommand SetDurationFromWorkingDays = new RoutedCommand();
        public static CommandBinding SetDurationFromWorkingDaysBinding = new CommandBinding(SetDurationFromWorkingDays, SetDurationFromWorkingDays_Executed, SetDurationFromWorkingDays_CanExecute);

        public static void SetDurationFromWorkingDays_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsReadOnly(sender) ? false :
                           GetData<Position>(e.Parameter).All(p => p.IsHelperPosition == false);
        }

        private static void SetDurationFromWorkingDays_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                IEnumerable<Position> data = GetData<Position>(e.Parameter);

                // Positions without working days are skipped entirely, so no dialog appears for
                // them.
                foreach (var ipos in data.Where(p => p.WorkingDays != null && p.WorkingDays.Count > 0))
                {
                    Position ttr = new Position();
                    // Only Charged and Configurable working days count toward the amount.
                    var personWorkingDays = ipos.WorkingDays.Where(wd => wd.WorkingDayType == WorkingDayType.Charged || wd.WorkingDayType == WorkingDayType.Configurable).ToList();
                    ttr.ChargedAmount = personWorkingDays
                                          .Sum(wd => (decimal)Math.Round(Math.Ceiling((wd.EndDate - wd.Date).TotalMinutes / 15) / 4, 2));
                    string description = ipos + "";
                    // Reuses the same dialog handler as the time-tracking command; only the
                    // proposed amount and description differ.
                    var posUpdateHandler = new PositionSetDurationFromTimeTrackingsHandler(
                                                    DataCollection.CurrentInstance, description)
                    { Owner = GetOwner(e.Source) };

                    posUpdateHandler.AugmentForm(ttr);
                    posUpdateHandler.ShowDialog();
                    if (posUpdateHandler.Saved)
                    {
                        if (ipos.CalculationBase == DataWarehouse.Models.Enum.CalculationBase.General)
                        {
                            ipos.ChargedAmount = ttr.ChargedAmount;
                        }
                        else if (ipos.CalculationBase == DataWarehouse.Models.Enum.CalculationBase.Dynamic)
                        {
                            ipos.DynamicAmount = ttr.ChargedAmount;
                        }
                    }
                }

                if (sender is ICommandPostProcessor)
                {
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(SetDurationFromWorkingDays, new CommandPostProcessorArgs(e) { DataContext = data });
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        public static RoutedCommand ExportExcelPositions = new RoutedCommand();
        public static CommandBinding ExportExcelPositionsBinding = new CommandBinding(ExportExcelPositions, ExportExcelPositions_Executed, ExportExcelPositions_CanExecute);
        /// <summary>
        /// The private handler only resolves the selection; the public overload lets other code
        /// supply its own position list.
        /// </summary>
        private static void ExportExcelPositions_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Position> data = GetData<Position>(e.Parameter);
            ExportExcelPositions_CanExecute(sender, e, data);
        }
        public static void ExportExcelPositions_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Position> data)
        {
            // Requires the READ right on the Process container and at least one position.
            e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "READ") && data.Any();
        }

        private static void ExportExcelPositions_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Position>(e.Parameter);
                // The overload catches its own exceptions, so this catch only sees failures from
                // GetData.
                ExportExcelPositions_Executed(sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        public static void ExportExcelPositions_Executed(object sender, ExecutedRoutedEventArgs e, IEnumerable<Position> data)
        {
            try
            {
                List<IExportable> exportables = new List<IExportable>();
                // Sorts by the process identifier, falling back to ProcessHashcode when the
                // position has no loaded process, then by Pos, so rows group by process in
                // position order.
                foreach (var pos in data.OrderBy(pos => pos.Process?.Identifier ?? pos.ProcessHashcode).ThenBy(pos => pos.Pos))
                {
                    exportables.Add(pos);
                }

                var finalExportableProperties = Position.GetExportablePropertiesIncludingTranslatables();

                CSVAndExcelHandler csvAndExcelHandler = new CSVAndExcelHandler();
                // Exports every exportable property including translatable ones, with translation
                // columns enabled and values not limited to list entries.
                csvAndExcelHandler.InitializeExcelMode(DataCollection.CurrentInstance, exportables, OwnerType.Position, finalExportableProperties, includeTranslations: true, onlyValuesFromList: false);
                // The dialog owner is derived from the sender here, whereas the duration commands
                // use e.Source.
                csvAndExcelHandler.Owner = BaseCommands.GetOwner(sender);
                csvAndExcelHandler.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public static RoutedCommand MoveServicePositionToNewServiceProcess = new RoutedCommand();
        public static CommandBinding MoveServicePositionToNewServiceProcessBinding = new CommandBinding(MoveServicePositionToNewServiceProcess, MoveServicePositionToNewServiceProcess_Executed, MoveServicePositionToNewServiceProcess_CanExecute);
        private static void MoveServicePositionToNewServiceProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<Position> data = GetData<Position>(e.Parameter);
            MoveServicePositionToNewServiceProcess_CanExecute(sender, e, data);
        }
        public static void MoveServicePositionToNewServiceProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e, IEnumerable<Position> data)
        {
            // Needs the CREATE right on the Process container, a non-empty selection and only
            // service positions; one non-service position disables the command.
            e.CanExecute = UserRightsController.ProoveUserRight(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "CREATE") && data.Any() && data.All(p => p.PositionType == PositionType.Service);
        }

        private static void MoveServicePositionToNewServiceProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var data = GetData<Position>(e.Parameter);
                MoveServicePositionToNewServiceProcess_Executed(sender, e, data);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        public static void MoveServicePositionToNewServiceProcess_Executed(object sender, ExecutedRoutedEventArgs e, IEnumerable<Position> data)
        {
            try
            {
                // The article list is flattened across all selected positions in order and keeps
                // repeats, while the condition map holds one entry per distinct article.
                DataCollection instance = DataCollection.CurrentInstance;
                // If the same article appears on more than one selected item, the condition of its
                // first occurrence is used. The project hashcode is taken from the first item only.
                Process articleServiceProcess = ArticleUIController.CreateArticleServiceProcess(GetOwner(sender), instance, data.SelectMany(pos => pos.Articles.Select(pa => pa.Article)).ToList(), true, data.FirstOrDefault()?.Process.ProcessProjectHashcode, data.SelectMany(pos => pos.Articles.Select(pa => new { ArticleCondition = pa.ArticleCondition, Article = pa.Article })).GroupBy(pa => pa.Article).ToDictionary(g => g.Key, g => g.First().ArticleCondition), true);

                // Notify the CommandPostProcessor about the newly created process
                if (sender is ICommandPostProcessor)
                {
                    // Unlike the other commands, the args are not built from e, and the data
                    // context is the newly created process rather than the selected positions.
                    CommandPostProcessorArgs args = new CommandPostProcessorArgs();
                    args.Successfull = true;
                    args.DataContext = articleServiceProcess;
                    (sender as ICommandPostProcessor).OnAfterCommandExecuted(MoveServicePositionToNewServiceProcess, args);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
