/*
 * Part of a WPF user control that shows employment processes with a Gantt control and a set of
 * filter controls. This part fills labels, captions, legends and tool tips from the configured
 * translation collection. It also attaches the search, reset, export and week-shift commands to
 * their buttons and implements their handlers. Searching, pressing Return in the search box and
 * shifting the period by a week all end in a call to RenderData. Reset and the week shifts raise
 * the shared _resetting and _filtering flags while they change control values in bulk. The export
 * reads the same filters, lets the user confirm the range and folder in a dialogue, and hands the
 * result to the technician deployment export controller.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using IxriNo.Visuals.Handler;
using IxriNo.DataWarehouse.Controller.Export.TechnicianDeployment;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for PersonHandlerEmploymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerEmploymentUserControl : UserControl
    {
        #region Private fields


        #endregion Private fields


        #region Private methods

        /// <summary>
        /// Looks up each label, check box caption, tool tip and legend text by key in the
        /// translation collection. _dataCollection and its Configuration must therefore already be
        /// set when this runs; a null there throws at the first assignment. Each call reassigns
        /// every text, so calling it again simply re-reads all keys.
        /// </summary>
        private void TranslateControls()
        {
            // The zoom slider of the Gantt control gets its hint from the same translation
            // collection as the controls of this view.
            GanttControl.SliderToolTipImage.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipGanttZoomInfo");

            LabelFirstDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormFirstDay");
            LabelLastDay.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormLastDay");

            CheckBoxShowOnlyPorcessesInsideDateRange.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ShowOnlyProcessesInsideDateRange");

            MultiSelectComboBoxProcessVariation.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipFilterProcessVariation");

            LabelLegendOffers.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("LegendOffersAndInquiries");
            LabelLegendConfirmations.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("LegendConfirmationsAndOrders");

            CheckBoxShowArchived.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ShowArchived");
            CheckBoxShowArchived.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipShowArchivedEmploymentProcesses");

            CheckBoxShowCancelled.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ShowCancelled");
            CheckBoxShowCancelled.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipShowCancelledEmploymentProcesses");

            CheckBoxFormatCellShowCrew.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxEmploymentShowCrew");
            CheckBoxFormatCellShowCrew.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentShowCrew");

            CheckBoxOrderSubGroupsByDate.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxEmploymentOrderSubGroupsByDate");
            CheckBoxOrderSubGroupsByDate.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentOrderSubGroupsByDate");

            CheckBoxFormatCellShowTransport.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxEmploymentShowTransport");
            CheckBoxFormatCellShowTransport.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentShowTransport");

            CheckBoxFormatCellShowArticlePosition.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxEmploymentShowArticlePosition");
            CheckBoxFormatCellShowArticlePosition.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentShowArticlePosition");

            CheckBoxOnlyRequestedChangedPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxEmploymentOnlyRequestedChangedPositions");
            CheckBoxOnlyRequestedChangedPositions.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentOnlyRequestedChangedPositions");

            CheckBoxExcludeFinishedPlanningPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxEmploymentExcludeFinishedPlanningPositions");
            CheckBoxExcludeFinishedPlanningPositions.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentExcludeFinishedPlanningPositions");

            CheckBoxExcludeAssignedDisposalPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxEmploymentExcludeAssignedDisposalPositions");
            CheckBoxExcludeAssignedDisposalPositions.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentExcludeAssignedDisposalPositions");

            CheckBoxExcludeNotRequiredDisposalPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxEmplymentExcludeNotRequiredDisposalPositions");
            CheckBoxExcludeNotRequiredDisposalPositions.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipCheckBoxExcludeNotRequiredDisposalPositions");

            CheckBoxExcludePlanningPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxEmploymentExcludePlanningPositions");
            CheckBoxExcludePlanningPositions.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipCheckBoxExcludePlanningPositions");

            CheckBoxShowOnlyStartingOrEnding.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("OnlyStartingOrEndingProcesses");
            CheckBoxShowOnlyStartingOrEnding.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("OnlyStartingOrEndingProcessesToolTip");

            ComboBoxFilterType.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentFilterForProcessType");
            ComboBoxFilterProductionType.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentFilterForProductionType");
            ComboBoxFilterProcessContainsArticleTypeStatus.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentFilterForProcessContainsArticleTypeStatus");
            ComboBoxFilterShipping.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentFilterForShipping");
            ComboBoxFilterProjectManager.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipEmploymentFilterForProjectManager");

            // Two legends are filled here. The planning scale has three colour entries and the
            // position scale below has seven; each text block explains one colour.
            TextBlockPositionColorScalePlanning.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPositionColorScalePlanning");
            TextBlockDefinitionScalePlanningPurpleBlue.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScalePlanningPurpleBlue");
            TextBlockDefinitionScalePlanningGreen.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScalePlanningGreen");
            TextBlockDefinitionScalePlanningRed.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScalePlanningRed");

            TextBlockPositionColorScale.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPositionColorScale");
            TextBlockDefinitionScaleGreen.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScaleGreen");
            TextBlockDefinitionScaleYellow.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScaleYellow");
            TextBlockDefinitionScaleRed.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScaleRed");
            TextBlockDefinitionScalePurpleBlue.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScalePurpleBlue");
            TextBlockDefinitionScaleGray.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScaleGray");
            TextBlockDefinitionScaleBlue.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScaleBlue");
            TextBlockDefinitionScalePeachOrange.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DetailedInstanceAssignmentScalePeachOrange");

            // The auto-refresh check box and the interval box only get their texts here; the
            // refresh behaviour itself lies outside this method.
            CheckBoxAutoRefresh.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxAutoRefresh");
            CheckBoxAutoRefresh.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAutoRefresh");

            NumericUpDownAutoRefreshInterval.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAutoRefreshInterval");

            CheckBoxGroupByPersonnel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("CheckBoxGroupByPersonnel");

            ButtonChangeTimeForwards.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonChangeTimeForwards");
            ButtonChangeTimeForwards.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipChangeTimeForwards");

            ButtonExportCrewDeploymentData.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonExportCrewDeploymentData");
            ButtonExportCrewDeploymentData.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipExportCrewDeploymentData");

            ButtonChangeTimeBackwards.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonChangeTimeBackwards");
            ButtonChangeTimeBackwards.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipChangeTimeBackwards");
        }

        /// <summary>
        /// Connects each routed command to its handler and to the button that raises it. The named
        /// XAML elements must already exist when this is called, otherwise the first line throws.
        /// Calling it more than once adds duplicate bindings and a second KeyDown subscription, so
        /// one Return key press would render twice.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Return in the search box is handled through KeyDown rather than through a command,
            // so a search can start without the button.
            TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;

            // The binding sits on this control, so the command raised by ButtonSearch bubbles up
            // and reaches CommandSearchExecuted. Each command below repeats the same pattern:
            // create the binding, add it to this control and set it on the button.
            CommandBinding commandBindingSearch = new CommandBinding(CommandSearch, this.CommandSearchExecuted);
            this.CommandBindings.Add(commandBindingSearch);
            this.ButtonSearch.Command = CommandSearch;

            CommandBinding commandBindingReset = new CommandBinding(CommandReset, this.CommandResetExecuted);
            this.CommandBindings.Add(commandBindingReset);
            this.ButtonReset.Command = CommandReset;

            CommandBinding commandBindingExportCrewDeploymentDataExecuted = new CommandBinding(CommandExportCrewDeploymentData, this.CommandExportCrewDeploymentData_Executed);
            this.CommandBindings.Add(commandBindingExportCrewDeploymentDataExecuted);
            this.ButtonExportCrewDeploymentData.Command = CommandExportCrewDeploymentData;

            CommandBinding commandBindingChangeTimeBackwards = new CommandBinding(CommandChangeTimeBackwards, this.CommandChangeTimeBackwards_Executed);
            this.CommandBindings.Add(commandBindingChangeTimeBackwards);
            this.ButtonChangeTimeBackwards.Command = CommandChangeTimeBackwards;

            CommandBinding commandBindingChangeTimeForwards = new CommandBinding(CommandChangeTimeForwards, this.CommandChangeTimeForwards_Executed);
            this.CommandBindings.Add(commandBindingChangeTimeForwards);
            this.ButtonChangeTimeForwards.Command = CommandChangeTimeForwards;
        }

        /// <summary>
        /// Reacts only to Return; every other key passes through untouched. Exceptions from
        /// rendering are logged and swallowed, so a failed search does not escape into the key
        /// event.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    RenderData();
                    // Puts the keyboard focus back into the search box after rendering, so the
                    // user can go on typing.
                    TextBoxSearchUserControl.TextBoxSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same effect as Return in the search box, but raised by ButtonSearch. Errors are logged
        /// rather than rethrown.
        /// </summary>
        private void CommandSearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Returns every filter control handled here to its default and then selects the default
        /// period. Unlike the other handlers, this one has no try/catch.
        /// </summary>
        private void CommandResetExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // While _resetting is true, every control below changes its value; code that reads the
            // flag can tell these bulk changes apart from user edits.
            _resetting = true;
            ComboBoxPeriod.SelectedItem = null;
            TextBoxSearchUserControl.TextBoxSearch.Text = null;
            CheckBoxShowOnlyPorcessesInsideDateRange.IsChecked = false;
            // Reset does not empty the variation filter. It restores Confirmation and Order as the
            // selected variations.
            MultiSelectComboBoxProcessVariation.SelectedItems = new List<ProcessVariation>()
            {
                ProcessVariation.Confirmation,
                ProcessVariation.Order
            };
            CheckBoxShowArchived.IsChecked = false;
            CheckBoxShowCancelled.IsChecked = false;
            CheckBoxFormatCellShowCrew.IsChecked = false;
            CheckBoxFormatCellShowTransport.IsChecked = false;
            CheckBoxFormatCellShowArticlePosition.IsChecked = false;
            CheckBoxOnlyRequestedChangedPositions.IsChecked = false;
            CheckBoxExcludeFinishedPlanningPositions.IsChecked = false;
            CheckBoxExcludeAssignedDisposalPositions.IsChecked = false;
            CheckBoxExcludeNotRequiredDisposalPositions.IsChecked = false;
            CheckBoxShowOnlyStartingOrEnding.IsChecked = false;
            // Empty lists mean no selection in these filters. The export handler below treats an
            // empty selection as "no restriction" for variations and project managers.
            ComboBoxFilterType.SelectedItems = new List<ProcessType>();
            ComboBoxFilterProductionType.SelectedItems = new List<ProductionType>();
            ComboBoxFilterProcessContainsArticleTypeStatus.SelectedItems = new List<ProcessContainsArticleTypeStatus>();
            ComboBoxFilterShipping.SelectedItems = new List<Shipping>();
            ComboBoxFilterProjectManager.SelectedItems = new List<PersonUser>();
            CheckBoxGroupByPersonnel.IsChecked = false;
            // The flag is cleared before the period is set. Of all the changes made by reset, only
            // this final period assignment is therefore seen as a normal change.
            _resetting = false;
            ComboBoxPeriod.SelectedItem = SpecialDateRelativeToToday.Minus3Plus30;
        }

        /// <summary>
        /// Works out a default range and the filter lists, opens the export dialogue with that
        /// range, and runs the export only if the dialogue was saved. If the export finds nothing,
        /// it shows an information message instead of a file.
        /// </summary>
        private void CommandExportCrewDeploymentData_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DateTime start;
                DateTime end;

                // Both pickers must have a date. If either one is empty, the whole current
                // calendar month is used instead.
                if (DatePickerStart.SelectedDate != null &&
                    DatePickerEnd.SelectedDate != null)
                {
                    start = DatePickerStart.SelectedDate.Value;
                    end = DatePickerEnd.SelectedDate.Value;
                }
                else
                {
                    // The range runs from day 1 of the current month to its last day, using
                    // DaysInMonth. For example, in a 30-day month the range is day 1 to day 30,
                    // and in a 31-day month it is day 1 to day 31.
                    start = new DateTime(DateTime.Now.Year,
                        DateTime.Now.Month, 1);
                    end = new DateTime(DateTime.Now.Year,
                        DateTime.Now.Month,
                        DateTime.DaysInMonth(DateTime.Now.Year,
                            DateTime.Now.Month));
                }
                // If no variation is selected in the filter, the list held in _processVariations
                // is used instead.
                List<ProcessVariation> processVariations = _processVariations;
                List<ProcessVariation> filterProcessVariations = MultiSelectComboBoxProcessVariation.SelectedItems.OfType<ProcessVariation>().ToList();

                if (filterProcessVariations.Any())
                    processVariations = filterProcessVariations;

                // Only selected items that are Crew count as a crew filter. If none is selected,
                // every Crew found in _persons is exported.
                List<Crew> crews = _persons.OfType<Crew>().ToList();
                List<Crew> filterCrews = ComboBoxFilterProjectManager.SelectedItems.OfType<Crew>().ToList();
                if (filterCrews.Any())
                    crews = filterCrews;

                // Production types have no fallback. An empty selection is passed on as an empty
                // list.
                List<ProductionType> productionTypes =
                    ComboBoxFilterProductionType.SelectedItems.OfType<ProductionType>().ToList();

                // The dialogue is prefilled with the computed range and with prices shown; the
                // user can change all of these before saving.
                TimeRangeFolderPathSelectionHandler handler = new TimeRangeFolderPathSelectionHandler();
                handler.Owner = _owner;
                handler.DatePickerStart.SelectedDate = start;
                handler.DatePickerEnd.SelectedDate = end;
                handler.CheckBoxShowPrices.IsChecked = true;

                // ShowDialog blocks until the dialogue closes, so the Saved, Path, date and option
                // values read below are final.
                handler.ShowDialog();

                // If the dialogue was closed without saving, nothing is exported and no message
                // appears.
                if (handler.Saved)
                {
                    // The range is taken from the dialogue's pickers, not from start and end, so
                    // edits made in the dialogue win. If a picker was cleared there, .Value throws
                    // and the exception is only logged. The prices and supplier-grouping options
                    // also come from the dialogue.
                    if (!TechnicianDeploymentSupplierExportController.Export(handler.Path, 
                        handler.DatePickerStart.SelectedDate.Value, 
                        handler.DatePickerEnd.SelectedDate.Value, 
                        processVariations,
                        productionTypes,
                        crews,
                        handler.ShowPrices,
                        handler.GroupBySupplier))
                    {
                        // Export returned false, so the user is told that there is no data in the
                        // chosen range.
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration, "Im gewählten Zeitraum sind keine Daten vorhanden.");
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Moves the selected range seven days earlier and renders again. The splash screen is
        /// shown during the work and stopped in finally, so it also closes after an error.
        /// </summary>
        private void CommandChangeTimeBackwards_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // _filtering stays true while both pickers change. Code that reads the flag sees
                // the two date changes as one step, and a single RenderData follows.
                _filtering = true;
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading);

                DateTime? start = DatePickerStart.SelectedDate;
                DateTime? end = DatePickerEnd.SelectedDate;

                // The shift happens only when both dates are set. If either is empty, the dates
                // stay as they are but the data is still rendered.
                if (start != null && end != null)
                {
                    // Both ends move by the same amount, so the length of the range is kept. For
                    // example, day 8 to day 14 becomes day 1 to day 7.
                    DatePickerStart.SelectedDate = start.Value.AddDays(-7);
                    DatePickerEnd.SelectedDate = end.Value.AddDays(-7);
                }

                // The flag is cleared before RenderData, so rendering runs with _filtering false.
                _filtering = false;

                RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Mirror of the backward shift: moves the range seven days later, with the same flag,
        /// splash screen and error handling.
        /// </summary>
        private void CommandChangeTimeForwards_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                _filtering = true;
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading);

                DateTime? start = DatePickerStart.SelectedDate;
                DateTime? end = DatePickerEnd.SelectedDate;

                if (start != null && end != null)
                {

                    // For example, day 1 to day 7 becomes day 8 to day 14. The span is unchanged,
                    // and AddDays carries the dates across month and year ends.
                    DatePickerStart.SelectedDate = start.Value.AddDays(7);
                    DatePickerEnd.SelectedDate = end.Value.AddDays(7);
                }
                _filtering = false;

                // Renders even when no dates were shifted, just as the backward handler does.
                RenderData();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void CommandPdfEmploymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {

        }

        private void CommandPrintEmploymentExecuted(object sender, ExecutedRoutedEventArgs e)
        {

        }


        #endregion Private methods
    }
}
