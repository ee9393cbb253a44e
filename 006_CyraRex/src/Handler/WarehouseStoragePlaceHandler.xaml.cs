namespace CyraRex.Handler
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Buttons;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Handler;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Interaktionslogik für WarehouseStoragePlaceHandler.xaml
    /// </summary>
    public partial class WarehouseStoragePlaceHandler : Window
    {
        #region private member                                     

        /// <summary>
        /// Cleared for good once the place being edited turns out to be a parent itself; from then
        /// on, picking a warehouse no longer enables or fills the parent list, so a parent can
        /// never get a parent.
        /// </summary>
        private bool _enableParent = true;

        /// <summary>
        /// The data collection.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// The current warehouse storage place.
        /// </summary>
        private WarehouseStoragePlace _currentWarehouseStoragePlace;

        /// <summary>
        /// The edit mode.
        /// </summary>
        private EditMode _editMode;

        /// <summary>
        /// The control translator.
        /// </summary>
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// The save.
        /// </summary>
        private bool _saved;

        #endregion

        #region constructor                                        

        /// <summary>
        /// Initializes a new instance of the <see cref="WarehouseStoragePlaceHandler"/> class.
        /// </summary>
        /// <param name="dataCollection">
        /// The data Collection.
        /// </param>
        public WarehouseStoragePlaceHandler(DataCollection dataCollection)
        {
            // Must run first: it builds the controls and fills the lists, and every later line in
            // this constructor touches those controls.
            this.Initialize(dataCollection);

            // The new place is made before the barcode control is filled, so AugmentForm reads the
            // barcode values of this same object.
            this._currentWarehouseStoragePlace = new WarehouseStoragePlace();
            this._editMode = EditMode.Create;

            this.BarcodeUserControl.AugmentForm(this._currentWarehouseStoragePlace.Barcode, this._currentWarehouseStoragePlace.BarcodeGenericNumber?.Hashcode, this._currentWarehouseStoragePlace.BarcodeGenericNumber);
            // Apply stays off while creating, so Ctrl+S does nothing (CanApply reads this flag)
            // until the place has been saved once through Save.
            this.ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WarehouseStoragePlaceHandler"/> class.
        /// </summary>
        /// <param name="dataCollection">
        /// The data Collection.
        /// </param>
        /// <param name="selectedWarehouseStoragePlace">
        /// The selected warehouse storage place.
        /// </param>
        public WarehouseStoragePlaceHandler(DataCollection dataCollection, WarehouseStoragePlace selectedWarehouseStoragePlace)
        {
            this.Initialize(dataCollection);

            // The given object is edited in place, not copied, so a Save or Apply changes the
            // caller's instance directly.
            this._currentWarehouseStoragePlace = selectedWarehouseStoragePlace;
            this._editMode = EditMode.Edit;

            this.BarcodeUserControl.AugmentForm(this._currentWarehouseStoragePlace.Barcode, this._currentWarehouseStoragePlace.BarcodeGenericNumber?.Hashcode, this._currentWarehouseStoragePlace.BarcodeGenericNumber);
            // Runs after the lists are filled in Initialize, otherwise the chosen warehouse and
            // parent would have no matching item to select.
            this.RenderPropertiesContainerControl(selectedWarehouseStoragePlace);
        }
        #endregion

        #region properties                                         

        /// <summary>
        /// Gets the current warehouse storage place.
        /// </summary>
        /// <returns>
        /// Returns current warehouse storage place.
        /// </returns>
        public WarehouseStoragePlace CurrentWarehouseStoragePlace
        {
            get { return this._currentWarehouseStoragePlace; }
        }

        /// <summary>
        /// Gets a value indicating whether save.
        /// </summary>
        public bool Saved
        {
            get { return this._saved; }
        }

        /// <summary>
        /// Each window gets its own command objects, so the bindings and key gestures of one dialog
        /// never reach another.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        public void HandleCommandBindings()
        {
            CommandBinding cSave = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(cSave);
            this.ButtonSave.Command = this.CommandSave;

            CommandBinding cCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cCancel);
            this.ButtonCancel.Command = this.CommandCancel;

            CommandBinding cApply = new CommandBinding(CommandApply, this.CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cApply);
            this.ApplyButton.Command = this.CommandApply;

            // Ctrl+S applies and keeps the window open, Ctrl+Return saves and closes, and Escape
            // cancels, which still goes through the closing question.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Tied to the button state, so read-only mode and create mode also turn off the Ctrl+S
            // shortcut.
            e.CanExecute = this.ApplyButton.IsEnabled;
        }
        #endregion

        #region methods                                            

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="dataCollection">
        /// The data collection.
        /// </param>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();

            // Stays disabled until a warehouse is picked, because the parent list is filtered by
            // warehouse.
            this.ComboBoxParentWarehouseStoragePlace.IsEnabled = false;
            this._dataCollection = dataCollection;

            this.BarcodeUserControl.Initialize(this, dataCollection, GenericNumberType.StoragePlaceBarcode);
            this._controlTranslator = ControlTranslator.Instance(dataCollection);
            // Translation runs before the lists are filled, and the barcode control has to be
            // initialized before its label is translated here.
            this.TranslateControls();
            this.RenderComboBoxes();
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Enables/Disables the read-only mode for the form ocntrols.
        /// </summary>
        /// <param name="isReadOnly">If true; the form controls will be disabled.</param>
        /// <param name="readOnlyMessage">The Read-Only info message on the form.</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = default)
        {
            // The parent combo box is left alone here; the warehouse selection handler decides
            // whether it is enabled.
            IsReadOnly = isReadOnly;
            // show/hide info notice
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            this.TextBoxStoragePlace.IsReadOnly = isReadOnly;
            this.BarcodeUserControl.EnableReadOnlyForm(isReadOnly);
            this.ButtonSave.IsEnabled = !isReadOnly;
            // Turning read-only off enables Apply again, even in create mode.
            this.ApplyButton.IsEnabled = !isReadOnly;
            this.ComboBoxWarehouse.IsEnabled = !isReadOnly;
            this.ButtonNewWarehouse.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Copy.
        /// </summary>
        /// <param name="originalWarehouseStoragePlace">
        /// The original.
        /// </param>
        /// <returns>
        /// Returns a copied warehouse storage place.
        /// </returns>
        public WarehouseStoragePlace Copy(WarehouseStoragePlace originalWarehouseStoragePlace)
        {
            // Returns null and saves nothing when the original is null.
            WarehouseStoragePlace copiedRecipeOrder = null;

            if (originalWarehouseStoragePlace != null)
            {
                copiedRecipeOrder = new WarehouseStoragePlace();
                originalWarehouseStoragePlace.Clone(ref copiedRecipeOrder);

                // The copy counts as made by the current user, whoever made or changed the
                // original.
                copiedRecipeOrder.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                copiedRecipeOrder.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                // From here on the window works on the copy, so a later Save affects the copy and
                // not the original.
                this._currentWarehouseStoragePlace = copiedRecipeOrder;

                // Saved as a new entry: it is added to the collection and queued for storage.
                this.Save(copiedRecipeOrder);
                HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.WarehouseStoragePlace, this._currentWarehouseStoragePlace);
            }

            return copiedRecipeOrder;
        }
        /// <summary>
        /// Translate controls.
        /// </summary>
        private void TranslateControls()
        {
            this.Title = this._controlTranslator.TranslateCode("TitleWarehouseStoragePlacesHandler");

            this._controlTranslator.TranslateLabel(this.LabelWarehouse, "FormWarehouse");
            this._controlTranslator.TranslateLabel(this.LabelStoragePlace, "FormStoragePlace");
            this._controlTranslator.TranslateLabel(this.LabelParentWarehouseStoragePlace, "FormParentWarehouseStoragePlace");

            this._controlTranslator.TranslateToolTipOfButton(this.ButtonNewWarehouse, "ToolTipButtonNewWareHouse");
            this._controlTranslator.TranslateLabel(this.BarcodeUserControl.LabelBarcode, "FormStoragePlaceBarcode");
            // Matches the 200-wide first column, so the barcode label lines up with the other
            // labels.
            this.BarcodeUserControl.LabelBarcode.Width = 200;

            this._controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            this._controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            this._controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Render property container controls.
        /// </summary>
        /// <param name="warehouseStoragePlace">
        /// The warehouse storage place.
        /// </param>
        private void RenderPropertiesContainerControl(WarehouseStoragePlace warehouseStoragePlace)
        {
            this.TextBoxStoragePlace.Text = warehouseStoragePlace.StoragePlace;
            this.ComboBoxWarehouse.SelectedItem = warehouseStoragePlace.Warehouse;
            this.ComboBoxParentWarehouseStoragePlace.SelectedItem = warehouseStoragePlace.ParentWarehouseStoragePlace;
            // A place that other places already point to as parent may not get a parent itself,
            // which keeps the nesting one level deep.
            if (this._dataCollection.WarehouseStoragePlaces.Any(wsp => wsp.ParentWarehouseStoragePlace == warehouseStoragePlace))
            {
                this.ComboBoxParentWarehouseStoragePlace.SelectedItem = null;
                this.ComboBoxParentWarehouseStoragePlace.IsEnabled = false;
                _enableParent = false;
            }
        }

        /// <summary>
        /// Is valid form.
        /// </summary>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        /// <returns>
        /// Return a valid form.
        /// </returns>
        private bool IsValid(out string errorMessage)
        {
            var isValid = true;
            var stringBuilder = new StringBuilder();

            if (this.ComboBoxWarehouse.SelectedItem == null)
            {
                stringBuilder.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidWarehouse"));
                isValid = false;
            }

            if (string.IsNullOrEmpty(this.TextBoxStoragePlace.Text))
            {
                stringBuilder.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidStoragePlace"));
                isValid = false;
            }

            // A place chosen as its own parent fails validation without adding any text, so the
            // popup shows no reason for this case.
            if (_currentWarehouseStoragePlace == ComboBoxParentWarehouseStoragePlace.SelectedItem)
            {
                isValid = false;
            }

            errorMessage = stringBuilder.ToString();

            return isValid;
        }

        /// <summary>
        /// Save.
        /// </summary>
        private void Save()
        {
            // Writes the form values onto the current object itself; the out parameter hands back
            // that same reference.
            this.AugmentProductionTypeByForm(out this._currentWarehouseStoragePlace);

            if (this._editMode == EditMode.Create)
            {
                this.Save(this._currentWarehouseStoragePlace, false);
                HistoryHandlerController.CreateHistoryCreated(this._dataCollection, HistoryParticipatorType.WarehouseStoragePlace, this._currentWarehouseStoragePlace);
            }
            else if (this._editMode == EditMode.Edit)
            {
                // An existing place is marked as changed rather than added again, so it is never
                // in the collection twice.
                this.Save(this._currentWarehouseStoragePlace, true);
                HistoryHandlerController.CreateHistoryEdited(this._dataCollection, HistoryParticipatorType.WarehouseStoragePlace, this._currentWarehouseStoragePlace);
            }
        }

        /// <summary>
        /// Save/update warehouse storage place.
        /// </summary>
        /// <param name="warehouseStoragePlaceToSave">
        /// The warehouse storage place to save.
        /// </param>
        /// <param name="isUpdated">
        /// The is updated.
        /// </param>
        private void Save(WarehouseStoragePlace warehouseStoragePlaceToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                warehouseStoragePlaceToSave.HasChanged = true;
            }
            else
            {
                // A new place is marked not yet stored and added to the collection before it is
                // queued.
                warehouseStoragePlaceToSave.IsStored = false;
                this._dataCollection.WarehouseStoragePlaces.Add(warehouseStoragePlaceToSave);
            }

            this.BarcodeUserControl.Save(warehouseStoragePlaceToSave);
            warehouseStoragePlaceToSave.IsLoaded = true;
            // Queued for storing on both paths; nothing is written right here.
            this._dataCollection.Storables.Enqueue(warehouseStoragePlaceToSave);
        }

        /// <summary>
        /// Augment warehouse storage place by form.
        /// </summary>
        /// <param name="warehouseStoragePlaceToAugment">
        /// The warehouse storage place to augment.
        /// </param>
        private void AugmentProductionTypeByForm(out WarehouseStoragePlace warehouseStoragePlaceToAugment)
        {
            warehouseStoragePlaceToAugment = this._currentWarehouseStoragePlace;
            warehouseStoragePlaceToAugment.Warehouse = (Warehouse)this.ComboBoxWarehouse.SelectedItem;
            warehouseStoragePlaceToAugment.StoragePlace = this.TextBoxStoragePlace.Text;
            // The "as" cast turns an empty choice into null, meaning no parent.
            warehouseStoragePlaceToAugment.ParentWarehouseStoragePlace = this.ComboBoxParentWarehouseStoragePlace.SelectedItem as WarehouseStoragePlace;

            if (this._editMode == EditMode.Create)
            {
                // The creator is set only in create mode; the last editor is updated on every
                // save.
                warehouseStoragePlaceToAugment.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
            }

            warehouseStoragePlaceToAugment.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;
        }
        #endregion

        #region eventhandling                                      

        /// <summary>
        /// Click event for the ButtonSave.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Arguments of the event.
        /// </param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = default;
                if (this.IsValid(out errorMessage))
                {
                    this.Save();
                    // Set before closing so the closing handler skips its save question.
                    this._saved = true;
                    this.Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Click event for the ButtonCancel.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Arguments of the event.
        /// </param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Executed event for the apply command.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Arguments of the event.
        /// </param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = default;
                if (this.IsValid(out errorMessage))
                {
                    this.Save();
                    // The window stays open after applying, and the edit mode switches to edit, so
                    // another Apply updates the place instead of adding it again.
                    this._editMode = EditMode.Edit;
                    this._saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Click event for the button new warehouse.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Arguments of the event.
        /// </param>
        private void ButtonNewWarehouse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opened as a modal child; the warehouse list is refreshed only when that dialog
                // reports a save.
                WarehouseHandler warehouseHandler = new WarehouseHandler(this._dataCollection) { Owner = this };

                warehouseHandler.ShowDialog();
                if (warehouseHandler.Saved)
                {
                    this.RenderComboBoxes();
                }

                // Runs even when the dialog was cancelled, so the selection follows whatever the
                // dialog returns as its current warehouse.
                this.ComboBoxWarehouse.SelectedItem = warehouseHandler.CurrentWarehouse;
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Render combo boxes.
        /// </summary>
        private void RenderComboBoxes()
        {
            try
            {
                List<Warehouse> warehouse = new List<Warehouse>();
                warehouse.AddRange(this._dataCollection.Warehouse);
                // Clearing the source first makes the combo box rebuild its items from the new
                // list.
                this.ComboBoxWarehouse.ItemsSource = null;
                this.ComboBoxWarehouse.ItemsSource = warehouse;
                // The place being edited is left out, so it cannot be chosen as its own parent.
                this.ComboBoxParentWarehouseStoragePlace.ItemsSource = this._dataCollection.GetOrderedWarehouseStoragePlaces().Where(wsp => wsp != this._currentWarehouseStoragePlace).CreateNullableSource();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Loaded event for the window.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Arguments of the event.
        /// </param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends the splash screen shown while the window was loading and brings this window
                // to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Closed event for the window.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Arguments of the event.
        /// </param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    // Gives focus back to the owner, so the user does not land in another
                    // application after closing.
                    this.Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Closing event for the window.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Arguments of the event.
        /// </param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question is asked only if saving is possible (not read-only), the user has
                // turned the prompt on, and nothing was saved yet; after one Apply, closing no
                // longer asks.
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && (this.Saved == false))
                {
                    var result = PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = default;
                        if (this.IsValid(out errorMessage))
                        {
                            this.Save();
                            this._saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                            // Invalid input keeps the window open so the user can fix it rather
                            // than lose the changes.
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open; No closes it without saving.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Change event for the combo box warehouse.
        /// </summary>
        /// <param name="sender">
        /// Sender of the event.
        /// </param>
        /// <param name="e">
        /// Arguments of the event.
        /// </param>
        private void ComboBoxWarehouse_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                Warehouse warehouse = this.ComboBoxWarehouse.SelectedItem as Warehouse;
                // With no warehouse, or when this place is itself a parent, the parent list is
                // emptied and disabled.
                if (warehouse != null && _enableParent)
                {
                    // Only top-level places in the same warehouse can be parents, which keeps the
                    // nesting to a single level.
                    this.ComboBoxParentWarehouseStoragePlace.ItemsSource = this._dataCollection.GetOrderedWarehouseStoragePlaces().Where(w => w.Warehouse == warehouse && w != this._currentWarehouseStoragePlace && w.ParentWarehouseStoragePlace == null).CreateNullableSource();
                    this.ComboBoxParentWarehouseStoragePlace.IsEnabled = true;
                }
                else
                {
                    this.ComboBoxParentWarehouseStoragePlace.ItemsSource = null;
                    this.ComboBoxParentWarehouseStoragePlace.IsEnabled = false;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion
    }
}
