/*
 * Shows an order's positions as selectable rows and cancels the chosen ones. Each position is
 * wrapped in a selection helper. A property change on a helper recomputes a three-state select-all
 * checkbox, and that checkbox's Checked and Unchecked handlers push the choice back to every row.
 * A shared flag keeps these handlers from reacting to each other's changes. Saving first rejects
 * delivered or invoiced positions. It then cancels the whole process when every row is selected,
 * or otherwise moves the selected positions to the order's removed list. Closing without a
 * successful save may ask whether to save first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using static IxriNo.Visuals.Controller.DataGridControls;
using System.ComponentModel;
using System.Text;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für CancelOrderPositionsHandler.xaml
    /// </summary>
    public partial class CancelOrderPositionsHandler : IxrinoWindow
    {
        #region Instance Fields
        DataCollection _dataCollection;
        List<SelectionHelper<Position>> _positionSelectionHelper;
        /// <summary>
        /// Set while one side of the sync between the select-all checkbox and the row selections is
        /// writing, so the other side's handler skips its own update.
        /// </summary>
        bool _preventSelectAllChangeEvent;
        #endregion

        #region Properties
        public Process Order { get; set; }
        public bool Saved { get; set; }
        #endregion

        #region Constructors
        public CancelOrderPositionsHandler(DataCollection dataCollection, Process order, List<Position> preSelectedPositions)
        {
            InitializeComponent();
            Initialize(dataCollection, order, preSelectedPositions);
        }
        #endregion

        #region Methods
        public void Initialize(DataCollection dataCollection, Process order, List<Position> preSelectedPositions)
        {
            _dataCollection = dataCollection;
            Order = order;
            TextBlockOrderProcess.Text = order.ToString();
            InitializeDataGridPositions();
            // A row starts selected when its position is contained in preSelectedPositions,
            // compared with the default equality of Position.
            _positionSelectionHelper = Order.Positions.CreateSelectableObjectList(pos => preSelectedPositions.Contains(pos), pos => true);
            // Every helper property change reaches the handler, which does not look at the
            // property name.
            _positionSelectionHelper.ForEach(sh => 
            {
                sh.PropertyChanged += PoisitionSelectionHelper_SelectionChanged;
            });
            
            // The flag is raised around the first checkbox update, so a true or false state set
            // here does not run the select-all handlers and rewrite the preselection.
            _preventSelectAllChangeEvent = true;
            UpdateCheckBoxSelectAll();
            _preventSelectAllChangeEvent = false;

            DataGridPositions.ItemsSource = _positionSelectionHelper;
            base.Initialize();
        }

        /// <summary>
        /// The checkbox is recomputed only when no other sync is running. Setting the flag first
        /// stops the checkbox's own Checked or Unchecked handler from changing every row. The
        /// finally block clears the flag on every exit, including the case where the update was
        /// skipped.
        /// </summary>
        private void PoisitionSelectionHelper_SelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (_preventSelectAllChangeEvent == false)
                {
                    _preventSelectAllChangeEvent = true;
                    UpdateCheckBoxSelectAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _preventSelectAllChangeEvent = false;
            }
        }

        protected override void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TitelCancelOrderPositionsHandler");
            translator.TranslateLabel(LabelOrderProcess, "FormProcessOrder");
            translator.TranslateCheckbox(CheckBoxSelectAll, "SelectAll");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void InitializeDataGridPositions()
        {
            DataGridPositions.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.CancelOrderPositionColumns, true);
        }

        /// <summary>
        /// The incoming message seeds the builder, and a null seed gives an empty builder. A
        /// delivered position adds a translated line to the message, while an invoiced one shows an
        /// information dialog at once instead. Delivery is checked first, so a position that is
        /// both delivered and invoiced only produces the delivered line. Any such position makes
        /// the result false.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            var valid = true;
            var errorBuilder = new StringBuilder(errorMessage);
            foreach (var position in _positionSelectionHelper.Where(sh => sh.IsSelected).ToList())
            {
                if (ArticleDeliveryController.PositionIsDelivered(_dataCollection, Order, position.Content.Hashcode))
                {
                    errorBuilder.AppendLine(string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionNotDeletableAlreadyDelivered"), position.Content.Name));
                    valid = false;
                }
                else if (ArticleDeliveryController.PositionIsInvoiced(_dataCollection, Order, position.Content.Hashcode))
                {
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("PositionNotDeletableAlreadyInvoiced"), position.Content.Name));
                    valid = false;
                }
            }
            errorMessage = errorBuilder.ToString();
            return valid;
        }

        private bool Save()
        {
            var saved = false;
            string errorMessage = null;
            if (IsValid(ref errorMessage))
            {
                // All also returns true for an empty list, so an order with no positions goes to
                // CancelProcess. Saved is then true only if CancelProcess returns true.
                if (_positionSelectionHelper.All(sh => sh.IsSelected))
                {
                    if (ProcessUIController.CancelProcess(this, _dataCollection, Order))
                        saved = true;
                }
                else
                {
                    // The loop runs over the helpers, not Order.Positions, so positions can be
                    // removed from the order inside it. Each selected position is flagged deleted,
                    // moved to RemovedPositions and dropped from the collection's position list.
                    // If no row is selected, the order is still marked changed and stored.
                    foreach (var sh in _positionSelectionHelper)
                    {
                        if (sh.IsSelected)
                        {
                            var position = sh.Content;
                            position.IsDeleted = true;
                            Order.Positions.Remove(position);
                            Order.RemovedPositions.Add(position);
                            _dataCollection.Positions.Remove(position);
                        }
                    }
                    Order.HasChanged = true;
                    StoringProcessor.HandleStorable(Order);
                    saved = true;
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
            return saved;
        }
        #endregion

        #region Events
        /// <summary>
        /// Saved is set before Close so that Window_Closing skips its save prompt.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Acts only when the checkbox was changed outside a sync, and then sets IsSelected on
        /// every row.
        /// </summary>
        private void CheckBoxSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_preventSelectAllChangeEvent == false)
                {
                    _preventSelectAllChangeEvent = true;
                    _positionSelectionHelper.ForEach(sh => sh.IsSelected = true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _preventSelectAllChangeEvent = false;
            }
        }

        private void CheckBoxSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_preventSelectAllChangeEvent == false)
                {
                    _preventSelectAllChangeEvent = true;
                    _positionSelectionHelper.ForEach(sh => sh.IsSelected = false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _preventSelectAllChangeEvent = false;
            }
        }

        /// <summary>
        /// Maps the rows to the three checkbox states: all selected gives true, none selected gives
        /// false, and a mix gives null. With three rows and one selected, the result is null. An
        /// empty list counts as all selected.
        /// </summary>
        private void UpdateCheckBoxSelectAll()
        {
            if (_positionSelectionHelper.All(sh => sh.IsSelected))
                CheckBoxSelectAll.IsChecked = true;
            else if (_positionSelectionHelper.All(sh => sh.IsSelected == false))
                CheckBoxSelectAll.IsChecked = false;
            else
                CheckBoxSelectAll.IsChecked = null;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when the current user's setting asks for it and nothing
                // has been saved yet.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && Saved == false)
                {
                    var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and keeps the window open if the save fails. No closes without
                    // saving. Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged together with the order. The close then goes ahead unless
                // Cancel was already set.
                ex.Log(Order);
            }
        }
        #endregion
    }
}
