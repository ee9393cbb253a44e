/*
 * Edits one transport package in a WPF window, shown within a given transport process and
 * shipment. Both constructors run Initialize to set up the images control, combo box sources,
 * commands, translations and grid columns. AugmentForm then copies the package into the controls:
 * a new package starts empty, and an existing one is loaded through the generic controller first.
 * Save writes the form back onto the package, applies status rules that depend on a user right,
 * reserves an identifier for a package that was never stored, and hands it to StoringProcessor.
 * Choosing a template refills the dimensions and weight, and editing the weight spreads it across
 * the positions as override weights.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows;
using System.Windows.Input;
using Extensions = IxriNo.DataWarehouse.Controller.Extensions;

namespace CyraRex.Handler
{
    public partial class TransportPackageHandler : Window, IStorableHandlerUserControl<TransportPackage>
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Only the template combo box's selection handler sets this. While it stays null, Save
        /// leaves the package's template untouched and the weight spreading uses the package's own
        /// DeadWeight.
        /// </summary>
        private TransportPackageTemplate _selectedTemplate;

        /// <summary>
        /// AugmentForm replaces this, and every handler, Save and the weight spreading read it, so
        /// it must be set before any of them run.
        /// </summary>
        public TransportPackage CurrentStorable { get; set; }
        public TransportShipment CurrentShipment { get; set; }
        public TransportProcess CurrentTransportProcess { get; set; }

        /// <summary>
        /// The buttons and key gestures all route through these commands, which get their bindings
        /// in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        /// <summary>
        /// Only set to true, at the end of Save; nothing in this class resets it.
        /// </summary>
        public bool Saved { get; set; }
        /// <summary>
        /// Disables the save command while set; the apply command follows ButtonApply.IsEnabled
        /// instead.
        /// </summary>
        public bool IsReadOnly { get; set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        public TransportPackageHandler(DataCollection dataCollection, TransportProcess process, TransportShipment shipment)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            CurrentTransportProcess = process;
            CurrentShipment = shipment;

            // Initialize must come before AugmentForm, which selects a status in the combo box
            // whose items Initialize supplies.
            Initialize();

            CurrentStorable = new TransportPackage { IsLoaded = true };

            AugmentForm(CurrentStorable);
        }

        public TransportPackageHandler(DataCollection dataCollection, TransportProcess process, TransportShipment shipment, TransportPackage package)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            CurrentTransportProcess = process;
            CurrentShipment = shipment;

            Initialize();

            // Loads the package's data before AugmentForm reads its fields into the controls.
            _dataCollection.GenericStorableController.Load(package);

            // AugmentForm also makes this package the CurrentStorable.
            AugmentForm(package);
        }

        private void Initialize()
        {
            ImagesUserControl.Initialize(_dataCollection, this, OwnerType.TransportPackage);

            ComboBoxTransportPackageTemplate.ItemsSource = _dataCollection.TransportPackageTemplates;
            // The status combo box holds TransportPackageStatus objects, which AugmentForm selects
            // and Save reads back with a cast.
            ComboBoxTransportPackageStatus.ItemsSource = StaticTranslatableEnumCollection<TransportPackageStatus>.GetObjects();

            // The command bindings are added before the window is used, so the buttons' CanExecute
            // checks see IsReadOnly and ButtonApply.
            HandleCommandBindings();
            Translate();
            InitializeDataGrid();
        }
        private void Translate()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TransportPackageHandler");
            translator.TranslateLabel(LabelCommission, "FormCommission");
            translator.TranslateLabel(LabelName, "FormName");
            translator.TranslateLabel(LabelHeight, "FormDimensionHeight");
            translator.TranslateLabel(LabelImages, "GridImages");
            translator.TranslateLabel(LabelInfo, "FormInfo");
            translator.TranslateLabel(LabelLength, "FormDimensionLength");
            translator.TranslateLabel(LabelTransportPackageNumber, "FormTransportPackageNumber");
            translator.TranslateLabel(LabelTransportPackageTemplate, "FormTransportPackageTemplate");
            translator.TranslateLabel(LabelTransportPositions, "GridTransportPositions");
            translator.TranslateLabel(LabelTransportProcessIdentifier, "FormTransportProcessIdentifier");
            translator.TranslateLabel(LabelTransportShipmentIdentifier, "FormTransportShipmentIdentifier");
            translator.TranslateLabel(LabelWeight, "FormWeight");
            translator.TranslateLabel(LabelMaxWeight, "FormMaxWeight");
            translator.TranslateLabel(LabelMaxVolume, "FormMaxVolume");
            translator.TranslateLabel(LabelWidth, "FormDimensionWidth");
            translator.TranslateLabel(LabelIdentifier, "FormIdentifier");
            translator.TranslateLabel(LabelPackedBy, "FormPackedBy");
            translator.TranslateLabel(LabelTransportPackageStatus, "FormStatus");
            translator.TranslateButton(ButtonApply, "ButtonApply");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
            translator.TranslateButton(ButtonSave, "ButtonSave");
        }

        private void InitializeDataGrid()
        {
            // Removes the existing columns before the configured position columns are rendered.
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.TransportPositionColumns, true);
        }
        private void ReRenderDataGridParts()
        {
            // Clearing ItemsSource first makes the grid rebind even when Positions is the same
            // collection object as before.
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = CurrentStorable.Positions;
            DataGrid.Items.Refresh();
        }
        private void HandleCommandBindings()
        {
            var cb = new CommandBinding(CommandSave, CommandSave_Executed, (s, e) => e.CanExecute = !IsReadOnly);
            CommandBindings.Add(cb);
            ButtonSave.Command = CommandSave;

            cb = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(cb);
            ButtonCancel.Command = CommandCancel;

            cb = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(cb);
            ButtonApply.Command = CommandApply;

            // Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, and Escape
            // cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Numbers are shown with the N2 format, so a height of 1.5 appears as "1.50", with
        /// separators from the current culture.
        /// </summary>
        public void AugmentForm(TransportPackage storable)
        {
            CurrentStorable = storable;

            TextBoxIdentifier.Text = CurrentStorable.Identifier;

            TextBoxName.Text = CurrentStorable.Name;
            TextBoxInfo.Text = CurrentStorable.Info;
            TextBoxHeight.Text = CurrentStorable.Height.ToString("N2");
            TextBoxLength.Text = CurrentStorable.Length.ToString("N2");
            TextBoxWidth.Text = CurrentStorable.Width.ToString("N2");
            TextBoxWeight.Text = CurrentStorable.Weight.ToString("N2");
            TextBoxMaxWeight.Text = CurrentStorable.MaxWeight.ToString("N2");
            TextBoxMaxVolume.Text = CurrentStorable.MaxVolume.ToString("N2");

            TextBoxTransportPackageNumber.Text = CurrentStorable.PackageNumber;
            // Requires CurrentShipment and CurrentTransportProcess to be non-null, since their
            // identifiers are read without a check.
            TextBoxShipmentIdentifier.Text = CurrentShipment.Identifier;
            TextBoxTransportProcessIdentifier.Text = CurrentTransportProcess.Identifier;
            // With no source process the commission label keeps whatever content it had before.
            if (CurrentStorable.SourceProcess != null)
            {
                TextBoxCommission.Content = CurrentStorable.SourceProcess.EventName;
            }

            ComboBoxTransportPackageStatus.SelectedItem = CurrentStorable.Status;

            ImagesUserControl.Images = CurrentStorable.Images;

            ReRenderDataGridParts();

            // A package already packed can be moved back to another status only by a user holding
            // this right; without it the status combo box is locked.
            if(CurrentStorable.Status == TransportPackageStatus.Packed && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportProcess, "RESETPACKEDTRANSPORTPACKAGESTATUS"))
            {
                ComboBoxTransportPackageStatus.IsEnabled = false;
            }
        }

        /// <summary>
        /// The identifier and package number boxes are not switched here. Passing false enables the
        /// status combo box again, even where AugmentForm had locked it.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            IsReadOnly = readOnly;
            ImagesUserControl.EnableReadOnlyForm(readOnly, message);

            TextBoxName.IsReadOnly = readOnly;
            TextBoxHeight.IsReadOnly = readOnly;
            TextBoxInfo.IsReadOnly = readOnly;
            TextBoxLength.IsReadOnly = readOnly;
            TextBoxPackedBy.IsReadOnly = readOnly;
            TextBoxWeight.IsReadOnly = readOnly;
            TextBoxMaxWeight.IsReadOnly = readOnly;
            TextBoxMaxVolume.IsReadOnly = readOnly;
            TextBoxWidth.IsReadOnly = readOnly;
            ComboBoxTransportPackageStatus.IsEnabled = !readOnly;
            ComboBoxTransportPackageTemplate.IsEnabled = !readOnly;
        }
        /// <summary>
        /// Each number box is read back through Extensions.ToDecimal, in the same order the form
        /// shows them.
        /// </summary>
        public bool Save()
        {
            CurrentStorable.Name = TextBoxName.Text;
            CurrentStorable.Info = TextBoxInfo.Text;
            CurrentStorable.Height = Extensions.ToDecimal(TextBoxHeight.Text);
            CurrentStorable.Length = Extensions.ToDecimal(TextBoxLength.Text);
            CurrentStorable.Weight = Extensions.ToDecimal(TextBoxWeight.Text);
            CurrentStorable.MaxWeight = Extensions.ToDecimal(TextBoxMaxWeight.Text);
            CurrentStorable.MaxVolume = Extensions.ToDecimal(TextBoxMaxVolume.Text);
            CurrentStorable.Width = Extensions.ToDecimal(TextBoxWidth.Text);
            if (_selectedTemplate != null)
            {
                CurrentStorable.Template = _selectedTemplate;
            }
            // This must run before the status assignment below: it compares the stored status,
            // which would already read Packed afterwards. PackedBy and the date are stamped only
            // on the change into Packed.
            if (CurrentStorable.Status != TransportPackageStatus.Packed && ComboBoxTransportPackageStatus.SelectedItem == TransportPackageStatus.Packed)
            {
                CurrentStorable.PackedBy = _dataCollection.CurrentUser;
                CurrentStorable.PackedByDate = DateTime.Now;
            }

            // The status is written when the package is not yet packed. A packed package takes a
            // new status only if the selection differs and the user holds the reset right;
            // otherwise it stays Packed.
            if((CurrentStorable.Status != TransportPackageStatus.Packed )
                || (CurrentStorable.Status == TransportPackageStatus.Packed && ComboBoxTransportPackageStatus.SelectedItem != TransportPackageStatus.Packed && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.TransportProcess, "RESETPACKEDTRANSPORTPACKAGESTATUS")))
            {
                // The as cast yields null when the selected item is not a TransportPackageStatus,
                // for example when nothing is selected.
                CurrentStorable.Status = ComboBoxTransportPackageStatus.SelectedItem as TransportPackageStatus;
            }

            CurrentStorable.Images = ImagesUserControl.Images;

            // A package already stored is only flagged as changed. A new one gets its Identifier
            // reserved from the number assignment for transport packages, which the identifier
            // text box does not show until AugmentForm runs again.
            if (CurrentStorable.IsStored)
            {
                CurrentStorable.HasChanged = true;
            }
            else
            {
                var gn = GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, GenericNumberTargetType.TransportPackage, null);
                CurrentStorable.Identifier = gn.ReserveNumber();
            }

            StoringProcessor.HandleStorable(CurrentStorable);

            Saved = true;
            // Always returns true; exceptions from parsing or storing reach the caller.
            return true;
        }
        public bool Validate()
        {
            // No checks are made, so this always reports the form as valid.
            return true;
        }
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Apply saves without closing; any exception is logged against the current
                // package.
                Save();
            }
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Close runs only when Save completes without throwing.
                Save();
                Close();
            }
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }

        private void ComboBoxTransportPackageTemplate_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // The dimensions and limits are overwritten from the template, while Save later
                // copies the template onto the package.
                var template = ComboBoxTransportPackageTemplate.SelectedItem as TransportPackageTemplate;
                _selectedTemplate = template;
                TextBoxWidth.Text = template.Width.ToString("N2");
                TextBoxHeight.Text = template.Height.ToString("N2");
                TextBoxLength.Text = template.Length.ToString("N2");
                TextBoxMaxVolume.Text = template.MaxVolume.ToString("N2");
                TextBoxMaxWeight.Text = template.MaxWeight.ToString("N2");

                // The weight becomes the template's dead weight plus the positions' stored
                // weights. For example, a dead weight of 2.5 and positions of 1.0 and 3.0 give
                // 6.50.
                decimal newWeight = template.DeadWeight;
                foreach(var position in CurrentStorable.Positions)
                {
                    newWeight += position.Weight;
                }
                TextBoxWeight.Text = newWeight.ToString("N2");
            }
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }

        /// <summary>
        /// Spreads the entered total weight across the positions in proportion to each one's
        /// charged amount times its article weight.
        /// </summary>
        private void TextBoxWeight_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // The parse result is used as the total to spread, whatever value
                // Extensions.ToDecimal returns for the text.
                var weight = TextBoxWeight.Text.ToDecimal();

                if (CurrentStorable != null && CurrentStorable.Positions != null)
                {
                    // DeadWeight starts the sum so the package's own share stays out of the
                    // spread; without it the positions would take the whole entered weight.
                    // A template picked in this session supplies the dead weight before it is
                    // stored on the package.
                    var sumOfWeights = _selectedTemplate != null ? _selectedTemplate.DeadWeight : CurrentStorable.DeadWeight;
                    foreach (var position in CurrentStorable.Positions)
                    {
                        // Positions without a charged amount or without an article summary add
                        // nothing to the sum.
                        if(position.ChargedAmount > 0 && position.ArticleSummary != null)
                        {
                            if (position.ArticleSummary.Weight > 0)
                                sumOfWeights += position.ChargedAmount * position.ArticleSummary.Weight;
                            else
                                sumOfWeights += position.ChargedAmount * 0.001m;
                        }
                            
                    }

                    // Example: a total of 10 and a dead weight of 2, with A charged 2 at 1.5 and B
                    // charged 4 at weight 0, give a sum of 2 + 3 + 0.004 = 5.004. A gets 3 × 10 /
                    // 5.004 ≈ 5.995 and B ≈ 0.008, leaving about 3.997 for the package itself.
                    foreach (var position in CurrentStorable.Positions)
                    {
                        // The sumOfWeights check avoids a division by zero; with a zero or
                        // negative sum, every position gets an override weight of zero.
                        if (position.ChargedAmount > 0 && position.ArticleSummary != null && sumOfWeights > 0)
                        {
                            if (position.ArticleSummary.Weight > 0)
                                position.OverrideWeight = position.ChargedAmount * position.ArticleSummary.Weight * weight / sumOfWeights;
                            else
                                position.OverrideWeight = position.ChargedAmount * 0.001m * weight / sumOfWeights;
                        }
                        else
                            position.OverrideWeight = 0M;
                    }
                }
            }
            catch (Exception ex) { ex.Log(CurrentStorable); }
        }
    }
}
