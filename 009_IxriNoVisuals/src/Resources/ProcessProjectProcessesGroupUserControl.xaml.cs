/*
 * Edits one process group of a process project in a form with a name field, a variation box, a
 * grid of processes to tick and order, and a pre text and a post text. The host calls Initialize
 * first, then AugmentForm with the group to edit, then Save. Initialize loads the processes.
 * AugmentForm fills the fields and builds the grid rows. Save writes the ticked rows, their order
 * and the two text blocks back into CurrentStorable and hands it to StoringProcessor.
 */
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
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TextBlock = IxriNo.DataWarehouse.Models.Storable.TextBlock;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ProcessProjectProcessesGroupUserControl.xaml
    /// </summary>
    public partial class ProcessProjectProcessesGroupUserControl : UserControl
    {
        private ProcessProject _processProject;

        /// <summary>
        /// Processes of the project with cancelled ones already removed; every grid rebuild starts
        /// from this list.
        /// </summary>
        private List<IxriNo.DataWarehouse.Models.Storable.Process> _processes;
        /// <summary>
        /// One row per shown process, built in ReRenderDataGridProcesses; the rows' IsSelected and
        /// Order are the working state that Save copies back.
        /// </summary>
        private List<SelectionHelper<ProcessProjectProcessesGroupProcess>> _selectablePGProcesses;
        /// <summary>
        /// Builds a new list on every read, so MoveUp, MoveDown and CleanUpOrderNumbers work on the
        /// shared row objects while the list itself is thrown away.
        /// </summary>
        private List<SelectionHelper<ProcessProjectProcessesGroupProcess>> _selectedPGProcesses => _selectablePGProcesses?.Where(sh => sh.IsSelected).ToList();

        public ProcessProjectProcessesGroup CurrentStorable { get; private set; }

        DataCollection _dataCollection;
        Window _owner;
        /// <summary>
        /// Stays false while Initialize sets up the combo box, so the SelectionChanged event fired
        /// by setting SelectedIndex does not rebuild the grid before AugmentForm has supplied
        /// CurrentStorable.
        /// </summary>
        bool _isInitialized;

        /// <summary>
        /// Working copies of the texts that Save stores; the copy is the storable's own object when
        /// AugmentForm takes it from there, and a clone when it comes through SetPreText or
        /// SetPostText.
        /// </summary>
        TextBlock _preText;
        TextBlock _postText;

        public RoutedCommand CommandMoveProcessUp = new RoutedCommand();
        public RoutedCommand CommandMoveProcessDown = new RoutedCommand();

        public ProcessProjectProcessesGroupUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before AugmentForm: TranslateControls writes placeholder text into both text
        /// boxes, and AugmentForm then overwrites it when a text exists.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ProcessProject processProject,
            ProcessVariation groupVariation, List<IxriNo.DataWarehouse.Models.Storable.Process> processes)
        {
            _isInitialized = false;

            _owner = owner;
            _dataCollection = dataCollection;
            _processProject = processProject;

            // The combo box is given exactly the one variation passed in, and index 0 selects it.
            ComboBoxProcessVariation.SetItems(groupVariation.SingleObjectToList(), false);
            ComboBoxProcessVariation.SelectedIndex = 0;

            _processes = processes.Where(p => !p.IsCancelled).ToList();

            InitializeDataGridProcesses();
            TranslateControls();
            HandleCommandBindings();

            _isInitialized = true;
        }

        private void InitializeDataGridProcesses()
        {
            // Existing columns are cleared first, so each call renders the configured column set
            // onto an empty grid.
            DataGridProcesses.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridProcesses, _dataCollection.Configuration.ProcessProjectProcessesGroupProcessesColumns, true);
        }

        /// <summary>
        /// Each text is taken from the group only when it has a non-empty Text and a TextFormatted;
        /// otherwise the project's text is cloned in. If neither exists, the placeholder stays and
        /// the field keeps its earlier value.
        /// </summary>
        public void AugmentForm(ProcessProjectProcessesGroup storable)
        {
            CurrentStorable = storable;

            TextBoxName.Text = storable.Name;

            if (storable.PreText != null && !string.IsNullOrEmpty(storable.PreText.Text) && storable.PreText.TextFormatted != null)
            {
                _preText = storable.PreText;
                TextBoxPreText.IsEnabled = true;
                TextBoxPreText.Text = GetClearedTextBlock(_preText.Text);
            }
            else if (_processProject.PreText != null)
            {
                SetPreText(_processProject.PreText);
            }

            if (storable.PostText != null && !string.IsNullOrEmpty(storable.PostText.Text) && storable.PostText.TextFormatted != null)
            {
                _postText = storable.PostText;
                TextBoxPostText.IsEnabled = true;
                TextBoxPostText.Text = GetClearedTextBlock(_postText.Text);
            }
            else if (_processProject.PostText != null)
            {
                SetPostText(_processProject.PostText);
            }

            // ReRenderDataGridProcesses reads CurrentStorable.Processes, so it can only run after
            // CurrentStorable has been assigned above.
            ReRenderDataGridProcesses();
        }

        private void TranslateControls()
        {
            var ct = ControlTranslator.Instance(_dataCollection);

            ct.TranslateLabel(LabelName, "FormName");
            ct.TranslateLabel(LabelVariation, "FormProcessVariation");

            ct.TranslateLabel(NoDataLabel, "NoDataFound");

            ct.TranslateLabel(LabelPreText, "FormPreText");
            TextBoxPreText.Text = ct.TranslateCode("PlaceholderChoosePreText");
            ct.TranslateToolTipOfButton(ImageChoosePreText, "ToolTipChoosePreText");
            ct.TranslateToolTipOfButton(ImageNewPreText, "ToolTipNewPreText");
            ct.TranslateToolTipOfButton(ImageEditPreText, "ToolTipEditPreText");

            ct.TranslateLabel(LabelPostText, "FormPostText");
            TextBoxPostText.Text = ct.TranslateCode("PlaceholderChoosePostText");
            ct.TranslateToolTipOfButton(ImageChoosePostText, "ToolTipChoosePostText");
            ct.TranslateToolTipOfButton(ImageNewPostText, "ToolTipNewPostText");
            ct.TranslateToolTipOfButton(ImageEditPostText, "ToolTipEditPostText");
        }

        private void HandleCommandBindings()
        {
            // The bindings sit on this control, so the two buttons inside it find their handlers
            // when the routed command bubbles up.
            CommandBinding commandBindingMoveProcessesUp = new CommandBinding(CommandMoveProcessUp, CommandMoveProcessUp_Executed, CommandMoveProcessUp_CanExecute);
            this.CommandBindings.Add(commandBindingMoveProcessesUp);
            ButtonMoveProcessUp.Command = CommandMoveProcessUp;

            CommandBinding commandBindingMoveProcessesDown = new CommandBinding(CommandMoveProcessDown, CommandMoveProcessDown_Executed, CommandMoveProcessDown_CanExecute);
            this.CommandBindings.Add(commandBindingMoveProcessesDown);
            ButtonMoveProcessDown.Command = CommandMoveProcessDown;
        }

        private void CommandMoveProcessUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var sh = DataGridProcesses.SelectedItem as SelectionHelper<ProcessProjectProcessesGroupProcess>;
            // Movement is only offered for the focused grid row when its checkbox is ticked;
            // unticked rows have no position to change.
            e.CanExecute = sh != null && sh.IsSelected;
        }

        private void CommandMoveProcessDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var sh = DataGridProcesses.SelectedItem as SelectionHelper<ProcessProjectProcessesGroupProcess>;
            e.CanExecute = sh != null && sh.IsSelected;
        }

        #region ProcessesGroupProcesses

        /// <summary>
        /// The rows are rebuilt from _processes against the group's saved links. Unticked rows show
        /// the process without a link in the group, and ticked rows show processes that are already
        /// linked.
        /// </summary>
        private void ReRenderDataGridProcesses()
        {
            var processes = _processes;
            var processVariation = ComboBoxProcessVariation.SelectedItem as ProcessVariation;
            // With the Offer variation only offer and confirmation processes are listed; any other
            // variation lists them all.
            if (processVariation != null && processVariation == ProcessVariation.Offer)
            {
                processes = processes.Where(p => p.ProcessVariation.In(new[] { ProcessVariation.Offer, ProcessVariation.Confirmation })).ToList();
            }

            var processesGroupProcesses = new List<ProcessProjectProcessesGroupProcess>();
            foreach (var process in processes)
            {
                // Links are matched by the process Hashcode. A process with no link gets a new one
                // with Order 999, which places it behind any realistic ordering.
                ProcessProjectProcessesGroupProcess processesGroupProcess = CurrentStorable.Processes.FirstOrDefault(pg => pg.Process?.Hashcode == process.Hashcode);
                if (processesGroupProcess == null)
                {
                    processesGroupProcess = new ProcessProjectProcessesGroupProcess();
                    processesGroupProcess.Process = process;
                    processesGroupProcess.ProcessesGroup = CurrentStorable;
                    processesGroupProcess.Order = 999;
                }
                processesGroupProcesses.Add(processesGroupProcess);
            }

            // A row starts ticked only when its link object is in CurrentStorable.Processes, which
            // is never true for the links created just above.
            _selectablePGProcesses = processesGroupProcesses.CreateSelectableObjectList(pg => CurrentStorable?.Processes.Contains(pg) ?? false);
            _selectablePGProcesses.ForEach(sh =>
            {
                sh.Order = sh.Content.Order;
                // Each rebuild subscribes a handler on the new row objects, so ticking or
                // unticking a row re-sorts the grid immediately.
                sh.PropertyChanged += Sh_PropertyChanged;
            });

            _selectedPGProcesses.CleanUpOrderNumbers();

            DataGridProcesses.ItemsSource = null;
            // The source is cleared first so the grid drops the old rows. The new source is a lazy
            // query that puts ticked rows first, ascending by Order.
            DataGridProcesses.ItemsSource = _selectablePGProcesses.OrderByDescending(sh => sh.IsSelected).ThenBy(sh => sh.Order);
            DataGridFactory.SortDataGrid(DataGridProcesses);
        }

        private void Sh_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                if (e.PropertyName == "IsSelected")
                {
                    var selectionHelper = sender as SelectionHelper<ProcessProjectProcessesGroupProcess>;
                    if (selectionHelper != null)
                    {
                        // An unticked row gets Order 999 so it falls behind the ticked rows; the
                        // remaining ticked rows are then passed to CleanUpOrderNumbers.
                        if (!selectionHelper.IsSelected)
                        {
                            selectionHelper.Order = 999;
                        }
                        _selectedPGProcesses.CleanUpOrderNumbers();
                        DataGridFactory.SortDataGrid(DataGridProcesses);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Fires once while Initialize is still running; _isInitialized skips that call.
        /// </summary>
        private void ComboBoxProcessVariation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    ReRenderDataGridProcesses();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        #endregion ProcessesGroupProcesses

        #region ErrorHandling

        /// <summary>
        /// Appends to any message passed in instead of replacing it. Only the name is checked, and
        /// a name of spaces only passes.
        /// </summary>
        public bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;
            var sb = new System.Text.StringBuilder(errorMessage);

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                sb.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            errorMessage = sb.ToString();
            return isValid;
        }

        #endregion ErrorHandling

        /// <summary>
        /// Returns false and shows the collected errors in a popup when validation fails; nothing
        /// is stored in that case.
        /// </summary>
        public bool Save()
        {
            var success = false;

            var errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                if (CurrentStorable == null)
                {
                    CurrentStorable = new ProcessProjectProcessesGroup();
                }

                CurrentStorable.ProcessProject = _processProject;
                CurrentStorable.ProcessVariation = ComboBoxProcessVariation.SelectedItem as ProcessVariation;
                CurrentStorable.Name = TextBoxName.Text;

                // Order values live on the rows while editing and are copied into each link before
                // CleanUpOrderNumbers runs. Links of unticked rows are left out of Processes, so
                // unticking drops them from the group.
                var selectedPGProcesses = _selectedPGProcesses ?? new List<SelectionHelper<ProcessProjectProcessesGroupProcess>>();
                selectedPGProcesses.ForEach(sh => sh.Content.Order = sh.Order);
                selectedPGProcesses.CleanUpOrderNumbers();
                CurrentStorable.Processes = selectedPGProcesses.Select(s => s.Content).ToList();

                // Either text may still be null when neither the group nor the project supplied
                // one.
                CurrentStorable.PreText = _preText;
                CurrentStorable.PostText = _postText;

                StoringProcessor.HandleStorable(CurrentStorable);
                success = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, errorMessage);
            }

            return success;
        }

        #region TextBlocks

        private void ImageChoosePreText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new TextBlockChooseHandler(_dataCollection, null) { Owner = _owner };
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SetPreText(handler.Current);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void ImageNewPreText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new text block is pre-keyed with the project Hashcode plus "PreText";
                // SetPreText re-keys the clone to the group's Hashcode when a group is present.
                var handler = new TextBlockHandler(_dataCollection, false, true);
                handler.Exportable = CurrentStorable;
                if (_processProject != null)
                {
                    handler.TextBlock.Hashcode = _processProject.Hashcode + "PreText";
                }
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SetPreText(handler.TextBlock);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void ImageEditPreText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Editing needs a current pre text; without one the click does nothing. The dialog
                // edits _preText itself, and SetPreText then replaces it with a fresh clone.
                if (_preText != null)
                {
                    var handler = new TextBlockHandler(_dataCollection, _preText, false, true);
                    handler.Exportable = CurrentStorable;
                    handler.Owner = _owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        SetPreText(handler.TextBlock);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Null input leaves the field and text box unchanged. With a group Hashcode of "abc" the
        /// clone ends up keyed "abcPreText".
        /// </summary>
        private void SetPreText(TextBlock textBlock)
        {
            if (textBlock != null)
            {
                TextBlock textBlockTarget = new TextBlock();
                // Cloning keeps later edits from changing the chosen or project-level block.
                textBlock.Clone(ref textBlockTarget);

                _preText = textBlockTarget;

                // Die beiden TextBlocks Pre und Post haben die gleiche `Hashcode`.
                // Daher muss der `Hashcode` für _preText und _postText auf andere Werte gesetzt werden.
                if (CurrentStorable != null) _preText.Hashcode = $"{CurrentStorable.Hashcode}PreText";

                TextBoxPreText.IsEnabled = true;
                TextBoxPreText.Text = GetClearedTextBlock(textBlockTarget.Text);
                // Translations are copied from the source block to the clone after the Hashcode
                // has been replaced.
                TranslationController.CopyTranslations(textBlock, _preText);
            }
        }

        private void ImageChoosePostText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var handler = new TextBlockChooseHandler(_dataCollection, null) { Owner = _owner };
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SetPostText(handler.Current);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void ImageNewPostText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same flow as the pre text, keyed with the suffix "PostText".
                var handler = new TextBlockHandler(_dataCollection, false, true) { Exportable = CurrentStorable };
                if (_processProject != null)
                {
                    handler.TextBlock.Hashcode = _processProject.Hashcode + "PostText";
                }
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved)
                {
                    SetPostText(handler.TextBlock);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Does nothing without a current post text; otherwise edits it and stores a fresh clone
        /// through SetPostText.
        /// </summary>
        private void ImageEditPostText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_postText != null)
                {
                    var handler = new TextBlockHandler(_dataCollection, _postText, false, true) { Exportable = CurrentStorable };
                    handler.Owner = _owner;
                    handler.ShowDialog();

                    if (handler.Saved)
                    {
                        SetPostText(handler.TextBlock);
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Mirrors SetPreText: null input is ignored, and the clone of a group keyed "abc" becomes
        /// "abcPostText".
        /// </summary>
        private void SetPostText(TextBlock textBlock)
        {
            if (textBlock != null)
            {
                TextBlock textBlockTarget = new TextBlock();
                textBlock.Clone(ref textBlockTarget);

                _postText = textBlockTarget;

                // `Hashcode` von _postText manuell anstoßen, da es sonst denselben Hashcode wie `_preText` hat.
                if (CurrentStorable != null) _postText.Hashcode = $"{CurrentStorable.Hashcode}PostText";

                TextBoxPostText.IsEnabled = true;
                TextBoxPostText.Text = GetClearedTextBlock(textBlockTarget.Text);
                TranslationController.CopyTranslations(textBlock, _postText);
            }
        }

        /// <summary>
        /// Flattens text for the one-line text boxes: "A\r\nB" becomes "A B". Only CRLF pairs are
        /// replaced, and null gives null.
        /// </summary>
        private string GetClearedTextBlock(string input) => input?.Replace("\r\n", " ");

        #endregion TextBlocks

        /// <summary>
        /// MoveUp works on the ticked rows only; the grid is then re-sorted to show the changed
        /// Order values.
        /// </summary>
        private void CommandMoveProcessUp_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectionHelper<ProcessProjectProcessesGroupProcess> sh = DataGridProcesses.SelectedItem as SelectionHelper<ProcessProjectProcessesGroupProcess>;

                if (sh != null)
                {
                    _selectedPGProcesses.MoveUp(sh);
                    DataGridFactory.SortDataGrid(DataGridProcesses);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Counterpart of the move-up handler, using MoveDown on the ticked rows before re-sorting.
        /// </summary>
        private void CommandMoveProcessDown_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectionHelper<ProcessProjectProcessesGroupProcess> sh = DataGridProcesses.SelectedItem as SelectionHelper<ProcessProjectProcessesGroupProcess>;

                if (sh != null)
                {
                    _selectedPGProcesses.MoveDown(sh);
                    DataGridFactory.SortDataGrid(DataGridProcesses);
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
    }
}
