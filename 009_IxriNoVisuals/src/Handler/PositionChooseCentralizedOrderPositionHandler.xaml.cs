/*
 * Links a position, held in CurrentStorable, to a centralized order position. It can create a new
 * one in a chosen subgroup or select an existing one for the same article summary. After
 * construction, the caller sets AllPositions and AllGroups and then calls AugmentForm, which
 * decides whether to ask the user, go straight to creation, or do nothing. The three-state
 * _makeNew field records the chosen mode. CanSave reads it to enable saving, and
 * CommandSave_Executed reads it to pick the branch. Saving stores the changed storables through
 * StoringProcessor and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;

using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PositionChooseCentralizedOrderPositionHandler.xaml
    /// </summary>
    public partial class PositionChooseCentralizedOrderPositionHandler : Window
    {
        #region fields
        private DataCollection _dataCollection;
        /// <summary>
        /// Null means no mode is chosen yet, so saving is disabled. True means a new position is
        /// created, and false means an existing one is selected.
        /// </summary>
        private bool? _makeNew = null;

        /// <summary>
        /// Stays null until ShowPositionSelection runs, which is the only path that sets _makeNew
        /// to false.
        /// </summary>
        private List<SelectionHelper<Position>> positionSelectionHelper;
        #endregion fields

        #region properties
        public bool Saved { get; set; }
        /// <summary>
        /// AugmentForm reads AllPositions and AllGroups, so both must be assigned before it is
        /// called.
        /// </summary>
        public StorableDictionary<Position> AllPositions { get; set; }
        public List<PositionSubGroup> AllGroups { get; set; }
        #endregion properties

        #region commands
        private RoutedCommand CommandSave = new RoutedCommand();
        private RoutedCommand CommandCancel = new RoutedCommand();
        #endregion commands

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionChooseCentralizedOrderPositionHandler"/> class.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        public PositionChooseCentralizedOrderPositionHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            Initialize();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once the window has loaded, and the window is
                // activated so that it takes focus.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();

			}
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // On close, focus returns to the owner when one is set.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        #region methods
        /// <summary>
        /// initializes this instance
        /// </summary>
        public void Initialize()
        {
            // The checkbox column is added first, so it sits before the configured columns. It
            // binds to each SelectionHelper's IsSelected and IsSelectable.
            DataGridPositions.Columns.Add(DataGridFactory.CreateCheckBoxColumn("", "IsSelected", "IsSelectable", null, null, null, false));
            DataGridControls.RenderDataGridColumns(DataGridPositions,
                _dataCollection.Configuration.SelectableRentalPositionColumns, true);

            HandleCommandBindings();
            TranslateControls();
        }

        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            controlTranslator.TranslateButton(ButtonNew, "Neu erstellen");
            controlTranslator.TranslateButton(ButtonSelect, "Bestehende auswählen");

            controlTranslator.TranslateWindow(this, "PositionChooseCentralizedOrderPositionHandler");

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void HandleCommandBindings()
        {
            // Only the save command has a CanExecute handler, so cancel is always available.
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, CommandSave_Executed,CanSave);

            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);

            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // A new position starts from CurrentStorable.Clone and is marked as a centralized,
                // uncharged position in the chosen subgroup. If no subgroup is selected, both the
                // subgroup and its hashcode stay null. The new position is stored before
                // CurrentStorable, which references it, and it is added to AllPositions.
                if (_makeNew == true)
                {
                    PositionSubGroup pSg = ComboBoxSubGroup.SelectedItem as PositionSubGroup;
                    Position newPosition = new Position();

                    CurrentStorable.Clone(ref newPosition);
                    newPosition.PositionSubGroup = pSg;
                    newPosition.SubGroupHashcode = pSg?.Hashcode;
                    newPosition.IsCentralizedOrderPosition = true;
                    newPosition.IsCharged = false;

                    CurrentStorable.CentralizedOrderPosition = newPosition;
                    CurrentStorable.ShowOnPacklist = false;

                    StoringProcessor.HandleStorable(newPosition);
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
                    AllPositions.Add(newPosition);
                }
                else
                {
                    // CanSave allows this branch only when exactly one helper is selected, so
                    // FirstOrDefault returns that helper's position.
                    CurrentStorable.CentralizedOrderPosition = 
                        positionSelectionHelper.Where(sh => sh.IsSelected == true).FirstOrDefault()?.Content;
                    CurrentStorable.ShowOnPacklist = false;
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
                }

                // The window closes only on success. After an exception it stays open and the
                // error is logged.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // With no mode chosen, saving is disabled, and in creation mode it is always enabled.
            // In selection mode exactly one row must be checked: two checked rows or none disable
            // saving.
            e.CanExecute = _makeNew.HasValue && (_makeNew == true || positionSelectionHelper.Count(psh => psh.IsSelected) == 1);
        }

        public Position CurrentStorable { get; set; }

        /// <summary>
        /// Acts only when the position uses a centralized order position but has no hashcode for
        /// one yet. Otherwise no mode is set and saving stays disabled. If a centralized position
        /// for the same article summary already exists, the user is asked; if not, creation starts
        /// directly.
        /// </summary>
        public void AugmentForm(Position selectedPosition)
        {
            CurrentStorable = selectedPosition;
            ComboBoxSubGroup.ItemsSource = AllGroups;

            if (selectedPosition.UseCentralizedOrderPosition && string.IsNullOrEmpty(selectedPosition.CentralizedOrderPositionHashcode))
            {
                if (AllPositions.Any(p => p.IsCentralizedOrderPosition && p.ArticleSummary == selectedPosition.ArticleSummary))
                {
                    Both(selectedPosition);
                }
                else
                {
                    NewPosition();
                }
            }
        }

        /// <summary>
        /// Shows the question and both choice buttons. The mode stays null until the user clicks
        /// one of them.
        /// </summary>
        private void Both(Position selectedPosition)
        {
            QuestionLabel.Content = string.Format("Die Position '{0}' ist als Teil einer Sammelbestellung gekennzeichnet.\r\nWollen Sie eine neue Position anlegen oder eine bestehende Auswählen?", selectedPosition.Name);
            ButtonNew.Visibility = Visibility.Visible;
            ButtonSelect.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows the subgroup choice, hides the question and the choice buttons, and enables
        /// saving.
        /// </summary>
        private void NewPosition()
        {
            SubGroupGrid.Visibility = Visibility.Visible;
            ButtonNew.Visibility = Visibility.Collapsed;
            ButtonSelect.Visibility = Visibility.Collapsed;
            LabelGrid.Visibility = Visibility.Collapsed;
            _makeNew = true;
        }

        private void ShowPositionSelection(List<Position> positions)
        {
            LabelGrid.Visibility = Visibility.Collapsed;
            PositionSelectionGrid.Visibility = Visibility.Visible;
            ButtonNew.Visibility = Visibility.Collapsed;
            ButtonSelect.Visibility = Visibility.Collapsed;

            // Every candidate is made selectable. The helper list is bound, and the grid is
            // refreshed before _makeNew becomes false, so CanSave never sees a null list.
            positionSelectionHelper = positions.CreateSelectableObjectList();

            foreach (SelectionHelper<Position> sh in positionSelectionHelper)
            {
                sh.IsSelectable = true;
            }

            DataGridPositions.ItemsSource = positionSelectionHelper;
            DataGridPositions.Items.Refresh();
            _makeNew = false;
        }

        private void ButtonNew_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                NewPosition();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                // Uses the same filter as AugmentForm: centralized positions with the current
                // position's article summary.
                ShowPositionSelection(AllPositions.Where(p => p.IsCentralizedOrderPosition && p.ArticleSummary == CurrentStorable.ArticleSummary).ToList());
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

		#endregion methods
	}
}
