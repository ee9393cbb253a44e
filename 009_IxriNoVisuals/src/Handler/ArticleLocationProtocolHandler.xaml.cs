/*
 * A WPF dialog for creating or editing an article location protocol: its header fields (name,
 * identifier, date, comment, process, storage place) and a grid of entries that each carry images.
 * The constructor resolves a protocol client and a mapper, binds commands and key gestures, fills
 * the form from the given protocol or a new one, and translates the captions. Entries are added,
 * edited and removed in memory through a child entry dialog. Image ownership and deletions are
 * written out when the grid selection changes and during saving. Save, Apply and the closing
 * question all validate first, then map the protocol to a DTO, create or update it through the
 * client, and store every entry's images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Models.Storable;
using RenreTra.LocalData.Clients;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using RenreTra.TransferModels.DTOs;
using Image = IxriNo.DataWarehouse.Models.Storable.Image;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ArticleLocationProtocolHandler.xaml
    /// </summary>
    public partial class ArticleLocationProtocolHandler : Window
    {
        /// <summary>
        /// Set in the constructor to Edit when a protocol is passed and to New otherwise; Save
        /// turns New into Edit after the first create, so a later Apply or Save sends an update
        /// instead of a second create.
        /// </summary>
        EditMode _editMode;
        /// <summary>
        /// True after any successful save, whether from Save, Apply or the closing question;
        /// Window_Closing reads it to skip the save question, and it is public so code holding the
        /// window can read it.
        /// </summary>
        public bool Saved { get; set; }
        public ArticleLocationProtocol CurrentProtocol { get; set; }
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewImage = new RoutedCommand();
        private ArticleLocationProtocolClient _protocolClient;
        private IMapper _mapper;
        /// <summary>
        /// The chosen process, taken from the protocol in AugmentForm or from the selection dialog;
        /// Save copies it and its hashcode onto the protocol.
        /// </summary>
        private Process _process;

        public ArticleLocationProtocolHandler(Window owner, ArticleLocationProtocol protocol = null)
        {
            InitializeComponent();
            // GetRequiredService throws when the type is not registered, so a missing registration
            // stops the window from being built rather than failing at save time.
            _protocolClient = DataCollection.CurrentInstance.ServiceProviderOwnDatabase.GetRequiredService<ArticleLocationProtocolClient>();
            _mapper = DataCollection.CurrentInstance.ServiceProviderOwnDatabase.GetRequiredService<IMapper>();

            // Runs after InitializeComponent because it assigns commands to buttons that only
            // exist once the XAML is loaded.
            HandleCommandBindings();

            ProcessChooseUserControl.Initialize(this, DataCollection.CurrentInstance);
            // Clicking the process image opens the selection dialog handled in
            // ImageChooseProcess_MouseLeftButtonUp.
            ProcessChooseUserControl.ImageChooseProcess.Click += ImageChooseProcess_MouseLeftButtonUp;

            // The image control works per entry, not per protocol; its image list is swapped
            // whenever the grid selection changes.
            ImageUserControl.Initialize(DataCollection.CurrentInstance, this, OwnerType.ArticleLocationProtocolEntry);

            // The entry grid gets a single column, captioned by the "Barcode" key and bound to
            // GridScanCode.
            var gridColumnRepresentatives = new GridColumnRepresentative("Barcode", "GridScanCode").SingleObjectToList();

            Controller.DataGridControls.RenderDataGridColumns(DataGridProtocolEntries, gridColumnRepresentatives, true, 0);
            DataGridProtocolEntries.SelectionChanged += DataGridProtocolEntries_SelectionChanged;

            if (protocol != null)
            {
                _editMode = EditMode.Edit;
                CurrentProtocol = protocol;
                AugmentForm();
            }
            else
            {
                _editMode = EditMode.New;
                CurrentProtocol = new ArticleLocationProtocol();
                AugmentForm();

                // Replaces the date that AugmentForm copied from the fresh protocol, so a new
                // protocol starts with the current date and time.
                DatePickerDate.SelectedDate = DateTime.Now;
            }

            var translator = ControlTranslator.Instance(DataCollection.CurrentInstance);

            translator.TranslateWindow(this, "ArticleLocationProtocol");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApply");
            translator.TranslateButton(ButtonNewEntry, "ButtonNew");
            translator.TranslateButton(ButtonEditEntry, "ButtonEdit");
            translator.TranslateButton(ButtonDeleteEntry, "ButtonDelete");
            translator.TranslateLabel(LabelComment, "FormComment");
            translator.TranslateLabel(LabelDate, "FormDate");
            translator.TranslateLabel(LabelName, "FormName");
            translator.TranslateLabel(LabelIdentifier, "FormIdentifier");

            // Owner is set last; Window_Closed activates it again when this window closes.
            Owner = owner;
        }
 
        private void OnNewImage()
        {
       

        }

        /// <summary>
        /// When an entry loses the selection, its unowned images are given its hashcode and the
        /// images removed in the control are marked deleted and stored at once. The newly selected
        /// entry's images are then shown. Example: select entry A, add two images, then select B;
        /// both images get A's hashcode and the control shows B's list. RemovedImages is cleared on
        /// every change so no deletion is handled twice.
        /// </summary>
        private void DataGridProtocolEntries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // set owner hashcode
            if (e.RemovedItems.Count > 0)
            {
                ArticleLocationProtocolEntry protocolEntry = (ArticleLocationProtocolEntry)e.RemovedItems[0];
                foreach (Image image in ImageUserControl.Images)
                {
                    if (image.OwnerHashcode == null)
                    {
                        image.OwnerHashcode = protocolEntry.Hashcode;
                    }
                }

                foreach (Image image in ImageUserControl.RemovedImages)
                {
                    image.IsDeleted = true;
                    StoringProcessor.HandleStorable(image);
                }
            }
            if (e.AddedItems.Count > 0)
            {
                ImageUserControl.Images = ((ArticleLocationProtocolEntry)e.AddedItems[0]).Images;
            }
            ImageUserControl.RemovedImages.Clear();
        }

        /// <summary>
        /// Copies the protocol's fields into the controls, loads each entry's images from storage
        /// by its hashcode, and binds the grid to the entry list.
        /// </summary>
        private async void AugmentForm()
        {
            TextBoxName.Text = CurrentProtocol.Name;
            TextBoxIdentifier.Text = CurrentProtocol.Identifier;
            DatePickerDate.SelectedDate = CurrentProtocol.Date;
            TextBoxComment.Text = CurrentProtocol.Comment;
            // The chained assignment keeps the control and _process in step, so Save writes back
            // the process shown on screen.
            ProcessChooseUserControl.SelectedItem = _process = CurrentProtocol.Process;
            StorageplaceChooseUserControl.Value = CurrentProtocol.WarehouseStoragePlace;

            foreach (ArticleLocationProtocolEntry entry in CurrentProtocol.LocationProtocolEntries)
            {
                entry.Images = Image.LoadImagesForOwner
                    (Configuration.Instance, DataCollection.CurrentInstance.Client, entry.Hashcode, OwnerType.ArticleLocationProtocolEntry);      
            }

            DataGridProtocolEntries.ItemsSource = CurrentProtocol.LocationProtocolEntries;
            // Refresh re-reads the bound list so that changes made to it in place become visible.
            DataGridProtocolEntries.Items.Refresh();
        }

        private void HandleCommandBindings()
        {
            var saveBinding = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(saveBinding);
            ButtonSave.Command = CommandSave;

            var cancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cancelBinding);
            ButtonCancel.Command = CommandCancel;

            var applyBinding = new CommandBinding(CommandApply, CommandApply_Executed);
            this.CommandBindings.Add(applyBinding);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies (saves and keeps the window open), Ctrl+Enter saves and closes, and
            // Escape closes through the cancel path, which still passes through Window_Closing.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #region CONTROL_EVENTS

        /// <summary>
        /// Handles the image's Click event despite its name. Opens the process selection dialog
        /// modally with its filter grid shown; only when that dialog reports Saved do the selection
        /// and _process change. Any exception is logged and the current process stays.
        /// </summary>
        private void ImageChooseProcess_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                IProcessChooseHandler processChooseHandler = Di.Get<IProcessChooseHandler>();
                processChooseHandler.FilterGridProperty.Visibility = Visibility.Visible;
                processChooseHandler.Filter();
                processChooseHandler.Owner = this;
                processChooseHandler.ShowDialog();

                if (processChooseHandler.Saved)
                {
                    Process process = processChooseHandler.SelectedItem;
                    _process = process;
                    ProcessChooseUserControl.SelectedItem = processChooseHandler.SelectedItem;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        private void ButtonNewEntry_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleLocationProtocolEntryHandler articleLocationProtocolEntryHandler =
                    new ArticleLocationProtocolEntryHandler(DataCollection.CurrentInstance);

                articleLocationProtocolEntryHandler.Owner = this;
                articleLocationProtocolEntryHandler.ShowDialog();

                if (articleLocationProtocolEntryHandler.Saved)
                {
                    // The new entry is linked to the protocol by hashcode and added only to the
                    // in-memory list; nothing is stored until Save sends the whole protocol.
                    articleLocationProtocolEntryHandler.CurrentStorable.ArticleLocationProtocolHashcode = CurrentProtocol.Hashcode;
                    CurrentProtocol.LocationProtocolEntries.Add(
                        articleLocationProtocolEntryHandler.CurrentStorable);

                    DataGridProtocolEntries.ItemsSource = CurrentProtocol.LocationProtocolEntries;
                    DataGridProtocolEntries.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonEditEntry_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridProtocolEntries.SelectedItem != null)
                {
                    // The selected entry object itself is passed on; no entry in the list is
                    // replaced, so the refresh after saving shows changes only where that dialog
                    // altered this object.
                    ArticleLocationProtocolEntryHandler articleLocationProtocolEntryHandler =
                        new ArticleLocationProtocolEntryHandler(DataCollection.CurrentInstance, 
                        DataGridProtocolEntries.SelectedItem as ArticleLocationProtocolEntry)
                    {
                        Owner = this
                    };

                    articleLocationProtocolEntryHandler.ShowDialog();

                    if (articleLocationProtocolEntryHandler.Saved)
                    {
                        DataGridProtocolEntries.ItemsSource = CurrentProtocol.LocationProtocolEntries;
                        DataGridProtocolEntries.Items.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        
        private void ButtonDeleteEntry_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridProtocolEntries.SelectedItem != null)
                {
                    // Removal happens only in memory; the protocol without this entry reaches the
                    // client on the next Save or Apply.
                    CurrentProtocol.LocationProtocolEntries.Remove(DataGridProtocolEntries.SelectedItem as ArticleLocationProtocolEntry);
                    DataGridProtocolEntries.ItemsSource = CurrentProtocol.LocationProtocolEntries;
                    DataGridProtocolEntries.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private async void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsValid fills this through ref with one translated line per failed check.
                string errorMessage = null;

                if (IsValid(ref errorMessage) == true)
                {
                    // The window closes only after a successful save and stays open otherwise.
                    if (await Save())
                    {
                        Saved = true;
                        Close();
                    }
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, DataCollection.CurrentInstance, errorMessage);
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
        /// Same path as ButtonSave_Click but the window stays open; Saved still becomes true, so
        /// the closing question is skipped afterwards.
        /// </summary>
        private async void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage) == true)
                {
                    if (await Save())
                    {
                        Saved = true;
                    }
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, DataCollection.CurrentInstance, errorMessage);
                }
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
                // The splash screen is stopped once this window has loaded, and Activate brings
                // the window to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                Activate();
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
                // Returns focus to the owning window after this one closes.
                if (Owner != null)Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Asks before closing only when saving is enabled, the user has the save question turned
        /// on, and nothing was saved yet. Yes saves if the data is valid; if it is not, the close
        /// is cancelled so the errors can be fixed. The close waits for the save and is done again
        /// only when it succeeded. Cancel keeps the window open, and No closes without saving.
        /// </summary>
        private async void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled == true && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing == true && this.Saved == false)
                {
                    // Question and headline texts come from the translation collection by key; the
                    // answer decides among the three branches below.
                    var result = PopupControls.YesNoCancelDialogue(this, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (IsValid(ref errorMessage) == true)
                        {
                            // The close is cancelled before the await and done again once the save
                            // succeeded; it is queued, since Save may finish while this handler runs.
                            e.Cancel = true;
                            if (await Save())
                            {
                                Saved = true;
                                this.Dispatcher.BeginInvoke(new Action(this.Close));
                            }
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, DataCollection.CurrentInstance, errorMessage);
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
                ex.Log();
            }
        }

        #endregion

        #region MYMETHODS

        /// <summary>
        /// True once the protocol is created or updated and its images stored; a failure is logged.
        /// </summary>
        private async Task<bool> Save()
        {
            try
            {
                // Copies the form back onto CurrentProtocol before mapping; the entry list is
                // already up to date because the grid edits it in place.
                CurrentProtocol.Name = TextBoxName.Text;
                CurrentProtocol.Process = _process;
                CurrentProtocol.ProcessHashcode = _process?.Hashcode;

                CurrentProtocol.WarehouseStoragePlace = StorageplaceChooseUserControl.Value;
                CurrentProtocol.WarehouseStoragePlaceHashcode = StorageplaceChooseUserControl.Value?.Hashcode;

                // SelectedDate.Value throws when no date is chosen; each caller runs IsValid
                // first, which rejects a missing date.
                CurrentProtocol.Date = DatePickerDate.SelectedDate.Value;
                CurrentProtocol.Comment = TextBoxComment.Text;

                // The selected entry's new images have not been assigned yet, because that only
                // happens when the selection moves away, so the same ownership and deletion steps
                // are done here for it.
                if (DataGridProtocolEntries.SelectedItem != null)
                {
                    ArticleLocationProtocolEntry protocolEntry = ((ArticleLocationProtocolEntry)DataGridProtocolEntries.SelectedItem);
                    foreach (Image image in ImageUserControl.Images)
                    {
                        if (image.OwnerHashcode == null)
                        {
                            image.OwnerHashcode = protocolEntry.Hashcode;
                        }
                    }

                    foreach (Image image in ImageUserControl.RemovedImages)
                    {
                        image.IsDeleted = true;
                        StoringProcessor.HandleStorable(image);
                    }
                }
                // The DTO is built after all fields are copied, so it reflects the current form
                // state.
                var dto = _mapper.Map<ArticleLocationProtocolDto>(CurrentProtocol);


                if (_editMode == EditMode.New)
                {
                    // The created DTO returned by the client is mapped back and added to the
                    // shared protocol list; CurrentProtocol itself is kept and not replaced by the
                    // returned object.
                    var newDto = await _protocolClient.CreateAsync(dto);
                    var articleLocationProtocol = _mapper.Map<ArticleLocationProtocol>(newDto);
                    DataCollection.CurrentInstance.ArticleLocationProtocols.Add(articleLocationProtocol);
                    _editMode = EditMode.Edit;
                }
                else if (_editMode == EditMode.Edit)
                {
                    await _protocolClient.UpdateAsync(dto);
                }
                // Stores the images of every entry in one call, after the protocol itself was
                // created or updated.
                StoringProcessor.HandleStorable(CurrentProtocol.LocationProtocolEntries.SelectMany(entry => entry.Images));
                return true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            // Reached only after a logged failure; callers then leave Saved unchanged and keep the
            // window open.
            return false;
        }

        /// <summary>
        /// Runs every check rather than stopping at the first, so all problems show together.
        /// Example: with no date and an empty name, both translated messages end up in
        /// errorMessage, each on its own line, and false is returned. A name made of spaces passes,
        /// since only null or empty text is rejected.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            StringBuilder sb = new StringBuilder();
            bool isValid = true;
            Configuration configuration = DataCollection.CurrentInstance.Configuration;

            if (DatePickerDate.SelectedDate == null)
            {
                sb.AppendLine(configuration.TranslationCollection.GetTranslation("ErrorMessageNoDateSelected"));
                isValid = false;
            }

            if (String.IsNullOrEmpty(TextBoxName.Text))
            {
                sb.AppendLine(configuration.TranslationCollection.GetTranslation("ErrorMessageMissingName"));
                isValid = false;
            }

            errorMessage = sb.ToString();
            return isValid;
        }

        #endregion

    }
}
