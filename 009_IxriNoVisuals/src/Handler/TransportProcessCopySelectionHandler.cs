namespace IxriNo.Visuals.Handler
{
    using System.Windows.Controls;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Controller.Generic;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.Models;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using IxriNo.Visuals.Buttons;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Wpf.Task.Position;

    /// <summary>
    /// The handler transport process copy selection.
    /// </summary>
    public partial class TransportProcessCopySelectionHandler : Window, IStorableHandlerUserControl<TransportProcess>
    {
        #region Fields

        /// <summary>
        /// The data collection.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// The is changing.
        /// </summary>
        private bool _isChanging;

        /// <summary>
        /// The command save.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// The command cancel.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// The command apply.
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TransportProcessCopySelectionHandler"/> class.
        /// </summary>
        public TransportProcessCopySelectionHandler()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The initialize.
        /// </summary>
        /// <param name="dataCollection">
        /// The data collection.
        /// </param>
        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            DataGridControls.RenderDataGridColumns(DataGrid, this._dataCollection.Configuration.SelectableTransportProcessCopyColumns, true, 0);
            this.HandleCommandBindings();
            this.TranslateControls();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The handle command bindings.
        /// </summary>
        private void HandleCommandBindings()
        {
            // Save Command
            var binding = new CommandBinding(this.CommandSave, this.CommandSave_Executed);
            this.CommandBindings.Add(binding);
            ButtonSave.Command = this.CommandSave;

            // Cancel Command
            var cancel = new CommandBinding(this.CommandCancel, this.CommandCancel_Executed);
            this.CommandBindings.Add(cancel);
            ButtonCancel.Command = this.CommandCancel;

            // Handle Control-S save
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandSave);

            // Handle Control-Enter save
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, this.CommandSave);

            // Handle Cancel via Escape
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }

        /// <summary>
        /// The translate controls.
        /// </summary>
        private void TranslateControls()
        {
            var translate = ControlTranslator.Instance(this._dataCollection);
            translate.TranslateWindow(this, "TransportProcessCopySelectionHandler");
            translate.TranslateButton(this.ButtonCancel, "ButtonCancel");
            translate.TranslateButton(this.ButtonSave, "ButtonSave");
        }

        /// <summary>
        /// The command cancel executed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (System.Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// The command save executed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Save runs before Close, so the caller can read Saved once the dialog returns; if
                // Save throws, the window stays open.
                Saved = this.Save();
                this.Close();
            }
            catch (System.Exception exc)
            {
                exc.Log(CurrentStorable);
            }
        }

        #endregion

        #region IStorableHanlderBase

        /// <summary>
        /// Gets or sets the current storable.
        /// </summary>
        public TransportProcess CurrentStorable { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether saved.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is read only.
        /// </summary>
        public bool IsReadOnly { get; set; }

        #region IStorableHandlerUserControl

        /// <summary>
        /// Gets or sets the target process.
        /// </summary>
        public TransportProcess TargetProcess { get; set; }

        /// <summary>
        /// Gets or sets the hierarchy.
        /// </summary>
        public List<CloneUserControlEntry> Hierarchy { get; set; }

        /// <summary>
        /// Gets or sets the tab to open.
        /// </summary>
        public object TabToOpen { get; set; }

        /// <summary>
        /// Gets or sets the object to select.
        /// </summary>
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// The augment form.
        /// </summary>
        /// <param name="storable">
        /// The storable.
        /// </param>
        public void AugmentForm(TransportProcess storable)
        {
            // The copy is built into fresh objects so unticked rows can be pruned in Save without
            // touching the source process; each child list is replaced because the shallow clone
            // would otherwise share the source lists.
            TargetProcess = new TransportProcess();
            GenericCloneController.Clone(storable, TargetProcess);
            TargetProcess.Shipments = new List<TransportShipment>();
            foreach (var s in storable.Shipments)
            {
                var ts = new TransportShipment();
                // The clone is added before its fields are copied; the order does not matter here
                // since the list holds the reference.
                TargetProcess.Shipments.Add(ts);
                GenericCloneController.Clone(s, ts);

                // Replaced after cloning so the copied shipment owns its own package list instead
                // of the source shipment's.
                ts.TransportPackages = new List<TransportPackage>();
                foreach (var p in s.TransportPackages)
                {
                    var tp = new TransportPackage();
                    ts.TransportPackages.Add(tp);
                    GenericCloneController.Clone(p, tp);

                    // Same rule one level down: positions get a new list so pruning the copy
                    // leaves the source package intact.
                    tp.Positions = new List<TransportPosition>();
                    foreach (var pos in p.Positions)
                    {
                        var tpos = new TransportPosition();
                        tp.Positions.Add(tpos);
                        GenericCloneController.Clone(pos, tpos);
                    }
                }
            }

            // Rows come out depth first (process, then each shipment followed by its packages and
            // their positions), which gives the grid a tree-like order.
            Hierarchy = this.FlattenHierarchy(new List<TransportProcess> { TargetProcess });
            foreach (var h in Hierarchy)
            {
                // Every row is subscribed, so one user tick can cascade to any other row through
                // the same handler.
                h.PropertyChanged += H_PropertyChanged;
            }

            DataGrid.ItemsSource = Hierarchy;
        }

        /// <summary>
        /// The h_ property changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void H_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // SelectUp and SelectDown set IsSelected on other rows, which raises this event again;
            // the flag stops that re-entry so a single tick is handled once.
            if (this._isChanging)
            {
                return;
            }

            this._isChanging = true;
            // Assumes the sender is always a CloneUserControlEntry, as only those rows are
            // subscribed in AugmentForm.
            var ucen = sender as CloneUserControlEntry;
            if (ucen.Content is TransportProcess)
            {
                // Ticking or unticking the process applies to every row, since all rows sit below
                // it.
                this.SelectDown(ucen.Content as TransportProcess, ucen.IsSelected);
            }

            if (ucen.Content is TransportShipment)
            {
                this.SelectDown(ucen.Content as TransportShipment, ucen.IsSelected);
                // Only a tick climbs upward: a selected child forces its parents on, but unticking
                // a child leaves its parents as they are, so a shipment can be kept with none of
                // its packages.
                if (ucen.IsSelected)
                {
                    this.SelectUp(ucen.Content as TransportShipment);
                }
            }

            if (ucen.Content is TransportPackage)
            {
                this.SelectDown(ucen.Content as TransportPackage, ucen.IsSelected);
                if (ucen.IsSelected)
                {
                    this.SelectUp(ucen.Content as TransportPackage);
                }
            }

            if (ucen.Content is TransportPosition)
            {
                this.SelectDown(ucen.Content as TransportPosition, ucen.IsSelected);
                if (ucen.IsSelected)
                {
                    this.SelectUp(ucen.Content as TransportPosition);
                }
            }

            // Refresh is needed because the cascaded IsSelected changes were made while the flag
            // suppressed handling, and the grid must show them.
            DataGrid.Items.Refresh();
            // Reset only after the refresh; an exception above would leave the flag set and block
            // all later cascades.
            this._isChanging = false;
        }

        /// <summary>
        /// The select up.
        /// </summary>
        /// <param name="process">
        /// The process.
        /// </param>
        private void SelectUp(TransportProcess process)
        {
            Hierarchy.First(h => h.Content == process).IsSelected = true;
        }

        /// <summary>
        /// The select up.
        /// </summary>
        /// <param name="shipment">
        /// The shipment.
        /// </param>
        private void SelectUp(TransportShipment shipment)
        {
            Hierarchy.First(h => h.Content == shipment).IsSelected = true;
            // Parents are found by list membership, so each object must appear in exactly one
            // parent list, which the copy in AugmentForm guarantees.
            var process = Hierarchy.FirstOrDefault(h => h.Content is TransportProcess && (h.Content as TransportProcess).Shipments.Contains(shipment));
            if (process != null)
            {
                this.SelectUp(process.Content as TransportProcess);
            }
        }

        /// <summary>
        /// The select up.
        /// </summary>
        /// <param name="package">
        /// The package.
        /// </param>
        private void SelectUp(TransportPackage package)
        {
            Hierarchy.First(h => h.Content == package).IsSelected = true;
            var shipment = Hierarchy.FirstOrDefault(h => h.Content is TransportShipment && (h.Content as TransportShipment).TransportPackages.Contains(package));
            if (shipment != null)
            {
                this.SelectUp(shipment.Content as TransportShipment);
            }
        }

        /// <summary>
        /// The select up.
        /// </summary>
        /// <param name="position">
        /// The position.
        /// </param>
        private void SelectUp(TransportPosition position)
        {
            Hierarchy.First(h => h.Content == position).IsSelected = true;
            var package = Hierarchy.FirstOrDefault(h => h.Content is TransportPackage && (h.Content as TransportPackage).Positions.Contains(position));
            if (package != null)
            {
                this.SelectUp(package.Content as TransportPackage);
            }
        }

        /// <summary>
        /// The select down.
        /// </summary>
        /// <param name="process">
        /// The process.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        private void SelectDown(TransportProcess process, bool value)
        {
            // First throws if the object has no row; every object reached here came from the same
            // tree that FlattenHierarchy walked.
            Hierarchy.First(h => h.Content == process).IsSelected = value;
            foreach (var s in process.Shipments)
            {
                this.SelectDown(s, value);
            }
        }

        /// <summary>
        /// The select down.
        /// </summary>
        /// <param name="shipment">
        /// The shipment.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        private void SelectDown(TransportShipment shipment, bool value)
        {
            Hierarchy.First(h => h.Content == shipment).IsSelected = value;
            foreach (var p in shipment.TransportPackages)
            {
                this.SelectDown(p, value);
            }
        }

        /// <summary>
        /// The select down.
        /// </summary>
        /// <param name="package">
        /// The package.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        private void SelectDown(TransportPackage package, bool value)
        {
            Hierarchy.First(h => h.Content == package).IsSelected = value;
            foreach (var p in package.Positions)
            {
                this.SelectDown(p, value);
            }
        }

        /// <summary>
        /// The select down.
        /// </summary>
        /// <param name="position">
        /// The position.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        private void SelectDown(TransportPosition position, bool value)
        {
            Hierarchy.First(h => h.Content == position).IsSelected = value;
        }

        /// <summary>
        /// The flatten hierarchy.
        /// </summary>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<CloneUserControlEntry> FlattenHierarchy(IEnumerable<TransportProcess> input)
        {
            var result = new List<CloneUserControlEntry>();
            foreach (var t in input)
            {
                var cloneEntry = new CloneUserControlEntry();
                cloneEntry.Content = t;
                result.Add(cloneEntry);
                result.AddRange(this.FlattenHierarchy(t.Shipments));
            }

            return result;
        }

        /// <summary>
        /// The flatten hierarchy.
        /// </summary>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<CloneUserControlEntry> FlattenHierarchy(IEnumerable<TransportShipment> input)
        {
            var result = new List<CloneUserControlEntry>();
            foreach (var t in input)
            {
                var cloneEntry = new CloneUserControlEntry();
                cloneEntry.Content = t;
                result.Add(cloneEntry);
                result.AddRange(this.FlattenHierarchy(t.TransportPackages));
            }

            return result;
        }

        /// <summary>
        /// The flatten hierarchy.
        /// </summary>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<CloneUserControlEntry> FlattenHierarchy(IEnumerable<TransportPackage> input)
        {
            var result = new List<CloneUserControlEntry>();
            foreach (var t in input)
            {
                var cloneEntry = new CloneUserControlEntry();
                cloneEntry.Content = t;
                result.Add(cloneEntry);
                result.AddRange(this.FlattenHierarchy(t.Positions));
            }

            return result;
        }

        /// <summary>
        /// The flatten hierarchy.
        /// </summary>
        /// <param name="input">
        /// The input.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        private List<CloneUserControlEntry> FlattenHierarchy(IEnumerable<TransportPosition> input)
        {
            var result = new List<CloneUserControlEntry>();
            foreach (var t in input)
            {
                var cloneEntry = new CloneUserControlEntry();
                cloneEntry.Content = t;
                result.Add(cloneEntry);
            }

            return result;
        }

        /// <summary>
        /// The enable read only form.
        /// </summary>
        /// <param name="readOnly">
        /// The read only.
        /// </param>
        /// <param name="message">
        /// The message.
        /// </param>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
        }

        /// <summary>
        /// The save.
        /// </summary>
        /// <returns>
        /// True if saved.
        /// </returns>
        public bool Save()
        {
            // Nothing is stored unless the process row itself is ticked; ticking a child always
            // ticks the process, so this is false only when nothing at all is selected.
            if (Hierarchy.Any(h => h.IsSelected && h.Content == TargetProcess))
            {
                // The identifier is cleared so the copy is stored as a new record rather than
                // overwriting the source process.
                TargetProcess.Identifier = string.Empty;
                // The selected subset is taken into a separate list first because clearing the
                // collection while enumerating it would fail.
                var shipments = TargetProcess.Shipments.Where(s => Hierarchy.Any(h => h.IsSelected && h.Content == s)).ToList();
                TargetProcess.Shipments.Clear();
                TargetProcess.Shipments.AddRange(shipments);
                foreach (var s in TargetProcess.Shipments)
                {
                    // Anonymous shipments keep their identifier; only named ones are reset so they
                    // become new records.
                    if (s.IsAnonymous == false)
                    {
                        s.Identifier = string.Empty;
                    }

                    var packages = s.TransportPackages.Where(p => Hierarchy.Any(h => h.IsSelected && h.Content == p)).ToList();
                    s.TransportPackages.Clear();
                    s.TransportPackages.AddRange(packages);
                    foreach (var p in s.TransportPackages)
                    {
                        if (p.IsAnonymous == false)
                        {
                            p.Identifier = string.Empty;
                        }

                        var positions = p.Positions.Where(pos => Hierarchy.Any(h => h.IsSelected && h.Content == pos)).ToList();
                        p.Positions.Clear();
                        p.Positions.AddRange(positions);
                    }
                }

                // The number is assigned after pruning so it is given to the final copy only.
                TransportController.AssignGenericNumber(this._dataCollection, this.TargetProcess);
                StoringProcessor.HandleStorable(this.TargetProcess);
                this._dataCollection.TransportProcesses.Add(TargetProcess);
                // Only shipments and packages are registered in the collection; positions travel
                // inside their packages.
                this._dataCollection.TransportShipments.AddRange(TargetProcess.Shipments);
                this._dataCollection.TransportPackages.AddRange(TargetProcess.Shipments.SelectMany(s => s.TransportPackages));
                return true;
            }

            // With no process selected, Saved becomes false yet the window still closes in
            // CommandSave_Executed.
            return false;
        }

        /// <summary>
        /// The validate.
        /// </summary>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool Validate()
        {
            return true;
        }

        #endregion

        #endregion
    }
}
