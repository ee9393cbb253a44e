/*
 * Lets a user manage the images attached to one document in a WPF grid: list, add (by dialog or by
 * dropping files), edit, delete, view and download them. All changes stay in memory in the shared
 * _images list and in per-image flags (IsStored, IsLoaded, HasChanged, IsDefault), ready for a
 * caller to save. Stored images that get deleted are kept in RemovedImages. Initialize must run
 * once after construction: it translates the labels, builds the grid columns and wires the routed
 * commands, key gestures, context menu and buttons. Each add, edit or delete ends in
 * RefreshDataGrid, whose selection change refills the detail panel, and DefaultImageChangedEvent
 * reports the new default image.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.ContextMenu;
using Image = IxriNo.DataWarehouse.Models.Storable.Image;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ImagesUserControl.xaml
    /// </summary>
    public partial class ImagesUserControl : UserControl
    {
        #region Members

        /// <summary>
        /// Working list of images. The grid never binds to it directly, only to a sorted copy built
        /// by RefreshDataGrid, so after any change to it the grid must be refreshed.
        /// </summary>
        private List<Image> _images;
        private DataCollection _dataCollection;
        private Window _owner;
        private DataWarehouse.Models.Enum.OwnerType _documentOwnerType;
        /// <summary>
        /// Text passed to the edit dialog so it can explain why the form is read-only; it may be
        /// null.
        /// </summary>
        private string _readOnlyMessage;

        /// <summary>
        /// Built in HandleCommandBindings from _commandCollection, so its items run the same
        /// command bindings as the buttons.
        /// </summary>
        private ImageContextMenu _contextMenu;

        #endregion

        #region Properties

        /// <summary>
        /// Assigning a list rebuilds the grid at once. A non-empty list assigned before Initialize
        /// would resolve CreatedBy against a null _dataCollection, so callers must assign images
        /// after Initialize.
        /// </summary>
        public List<Image> Images
        {
            get
            {
                return _images;
            }

            set
            {
                _images = value;
                RefreshDataGrid();
            }
        }

        /// <summary>
        /// Receives only deleted images whose IsStored is true. New images that were never saved
        /// simply disappear when deleted, so the caller has nothing to remove for them.
        /// </summary>
        public List<Image> RemovedImages { get; set; }

        /// <summary>
        /// Maps command names to commands for the context menu. Dictionary.Add throws on a
        /// duplicate key, so HandleCommandBindings, and with it Initialize, can run only once per
        /// instance.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        public RoutedCommand CommandNewImage = new RoutedCommand();
        public RoutedCommand CommandEditImage = new RoutedCommand();
        public RoutedCommand CommandDeleteImage = new RoutedCommand();
        public RoutedCommand CommandViewImage = new RoutedCommand();
        public RoutedCommand CommandDownloadImage = new RoutedCommand();

        #endregion

        #region Events

        /// <summary>
        /// Raised with the new default image when an added or edited image is marked default, and
        /// with null when the default image is deleted.
        /// </summary>
        public event DefaultImageChangedHandler DefaultImageChangedEvent;

        public delegate void DefaultImageChangedHandler(Image image);

        #endregion

        #region Initialization

        /// <summary>
        /// Assigning Images here triggers RefreshDataGrid on an empty list. This is harmless before
        /// Initialize because the reference loop has no items to visit.
        /// </summary>
        public ImagesUserControl()
        {
            InitializeComponent();
            Images = new List<Image>();
            RemovedImages = new List<Image>();
        }

        /// <summary>
        /// Same as the three-argument overload, then applies the read-only flag without a message.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, DataWarehouse.Models.Enum.OwnerType documentOwnerType, bool readOnly)
        {
            Initialize(dataCollection, owner, documentOwnerType);
            EnableReadOnlyForm(readOnly);
        }

        public void Initialize(DataCollection dataCollection, Window owner, DataWarehouse.Models.Enum.OwnerType documentOwnerType)
        {
            #region Data Collection

            _dataCollection = dataCollection;
            _owner = owner;
            _documentOwnerType = documentOwnerType;

            #endregion
            #region Render Form

            // Translation comes first because it also sets the culture from the _dataCollection
            // assigned above.
            HandleTranslation();
            //Reset Table Columns
            DataGridImages.Columns.Clear();
            //Change Column Layout
            DataGridControls.RenderDataGridColumns(DataGridImages, _dataCollection.Configuration.ImageColumns, true);
            // Wires commands only after the columns exist; the context menu it creates is attached
            // to this grid.
            HandleCommandBindings();

            #endregion
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Disables only New, Edit, Delete and file dropping; View and Download stay usable. The
        /// CanExecute handlers below also read IsReadOnly, so the flag gates the keyboard and
        /// context-menu paths too.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            _readOnlyMessage = readOnlyMessage;
            this.ButtonDelete.IsEnabled = !isReadOnly;
            this.ButtonNew.IsEnabled = !isReadOnly;
            this.ButtonEdit.IsEnabled = !isReadOnly;
            DataGridImages.AllowDrop = !isReadOnly;
        }

        private void HandleTranslation()
        {
            //Culture
            CultureControls.InitializeCulture(_dataCollection);

            var t = ControlTranslator.Instance(_dataCollection);

            t.TranslateLabel(LabelDescription, "FormDescription");
            t.TranslateLabel(LabelFilename, "FormFilename");
            t.TranslateLabel(LabelFileSize, "FormFilesize");
            t.TranslateLabel(LabelFormat, "FormFormat");
            t.TranslateLabel(LabelIsDefault, "FormIsDefault");

            t.TranslateButton(ButtonNew, "ButtonNew");
            ButtonNew.ToolTip = t.TranslateCode("ToolTipButtonNewImage");

            t.TranslateButton(ButtonEdit, "ButtonEdit");
            ButtonEdit.ToolTip = t.TranslateCode("ToolTipButtonEditImage");

            t.TranslateButton(ButtonDelete, "ButtonDelete");
            ButtonDelete.ToolTip = t.TranslateCode("ToolTipButtonDeleteImage");

            t.TranslateButton(ButtonView, "ButtonView");
            ButtonView.ToolTip = t.TranslateCode("ToolTipButtonViewImage");

            t.TranslateButton(ButtonDownload, "ButtonDownload");
            ButtonDownload.ToolTip = t.TranslateCode("ToolTipButtonDownloadImage");

            // These two texts are looked up straight in the translation collection instead of
            // going through the control translator.
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            TextBlockInfoNotice.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDescriptionImages");
        }

        #endregion

        #region DataGridImages

        private void DataGridImages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Handle a mouse double click in Datagrid only when there is a DataGridRow in event source
                System.Windows.IInputElement source = e.MouseDevice.DirectlyOver;
                // Runs the edit only when the element under the mouse sits inside a DataGridRow.
                // Double clicks on headers or empty grid space are ignored.
                if (source != null && source is FrameworkElement && ((FrameworkElement)source).FindAncestor<DataGridRow>() != null)
                {
                    // Calls the handler directly, which skips CanEditImage. In read-only mode the
                    // dialog still opens, but as read-only, because ButtonEdit_Click passes
                    // IsReadOnly along.
                    ButtonEdit_Click(sender, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Any failure while writing the temporary copy or opening it shows a translated read-error
        /// popup and is logged; the grid is left unchanged.
        /// </summary>
        private void CommandViewImage_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridImages.SelectedItem != null)
                {
                    GeneralHandlerController.SaveImageToTemporaryFolderAndOpen(_dataCollection, (Image)this.DataGridImages.SelectedItem);
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }

        /// <summary>
        /// Same error handling as viewing; the image comes from the current grid selection.
        /// </summary>
        private void CommandDownloadImage_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridImages.SelectedItem != null)
                {
                    GeneralHandlerController.SaveImageToHarddrive(_dataCollection, (Image)this.DataGridImages.SelectedItem, true);
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the dialog for a new image. Nothing changes unless the dialog reports Saved.
        /// </summary>
        private void ButtonNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ImageHandler imageHandler = new ImageHandler(_dataCollection, _documentOwnerType);
                imageHandler.Owner = _owner;
                imageHandler.ShowDialog();

                if (imageHandler.Saved)
                {
                    if (imageHandler.Image.IsDefault == true)
                    {
                        // Keeps at most one default. Example: with A (default) and B in the list,
                        // saving a new default C sets A.IsDefault to false and A.HasChanged to
                        // true, then raises the event with C. The loop stops at the first match,
                        // so it relies on there being no more than one earlier default.
                        for (int i = 0; i < _images.Count; i++)
                        {
                            if (_images[i] != imageHandler.Image && _images[i].IsDefault == true)
                            {
                                _images[i].IsDefault = false;
                                _images[i].HasChanged = true;
                                break;
                            }
                        }
                        if (DefaultImageChangedEvent != null)
                        {
                            this.DefaultImageChangedEvent(imageHandler.Image);
                        }
                    }
                    // Marks the image as new and unsaved but with its content in memory, and
                    // stamps the current user as creator and last modifier.
                    imageHandler.Image.IsStored = false;
                    imageHandler.Image.IsLoaded = true;
                    imageHandler.Image.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    imageHandler.Image.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                    _images.Add(imageHandler.Image);
                    // RefreshDataGrid then clears ItemsSource and selects index 0, so the
                    // selection ends on the first image by Position rather than on the new one.
                    DataGridImages.SelectedItem = imageHandler.Image;
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridImages.SelectedItem != null)
                {
                    // A null File means the content has not been loaded yet. It is loaded under a
                    // splash screen before the dialog needs it.
                    if (((Image)DataGridImages.SelectedItem).File == null)
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                        ((Image)DataGridImages.SelectedItem).LoadFile();
                        SplashScreenFactory.StopSplashScreen();                        
                    }

                    ImageHandler imageHandler = new ImageHandler(_dataCollection, (Image)DataGridImages.SelectedItem);
                    imageHandler.Owner = _owner;
                    // The dialog inherits this control's read-only state and message, so a double
                    // click in read-only mode only shows the image.
                    imageHandler.EnableReadOnlyForm(this.IsReadOnly, _readOnlyMessage);
                    imageHandler.ShowDialog();

                    if (imageHandler.Saved)
                    {
                        if (imageHandler.Image.IsDefault == true)
                        {
                            for (int i = 0; i < _images.Count; i++)
                            {
                                // The reference comparison stops the edited image from clearing
                                // its own default flag when it is the same instance as the list
                                // entry.
                                if (_images[i] != imageHandler.Image && _images[i].IsDefault == true)
                                {
                                    _images[i].IsDefault = false;
                                    _images[i].HasChanged = true;
                                    break;
                                }
                            }
                            if (DefaultImageChangedEvent != null)
                            {
                                this.DefaultImageChangedEvent(imageHandler.Image);
                            }
                        }
                        // Flags the image for saving and refreshes the detail panel. Unlike New,
                        // the selection is restored after the refresh, so the edited image stays
                        // selected.
                        imageHandler.Image.HasChanged = true;
                        imageHandler.Image.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                        RenderImageDescription(imageHandler.Image);
                        RefreshDataGrid();
                        DataGridImages.SelectedItem = imageHandler.Image;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Contains check skips selections that are not in _images, for example a stale
                // item left from an earlier ItemsSource.
                if (DataGridImages.SelectedItem != null && _images.Contains((Image)DataGridImages.SelectedItem))
                {
                    Image image = ((Image)DataGridImages.SelectedItem);
                    _images.Remove(image);
                    // Removing the default leaves no default image, which the event signals with
                    // null.
                    if (image.IsDefault && DefaultImageChangedEvent != null)
                    {
                        this.DefaultImageChangedEvent(null);
                    }
                    if (image.IsStored)
                    {
                        this.RemovedImages.Add(image);
                    }
                    RefreshDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridImages_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Checked here as well as through AllowDrop, so a drop is ignored whenever the
                // form is read-only.
                if (IsReadOnly == false)
                {
                    // Passing true lets data convertible to a file-drop list qualify as well.
                    if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop, true) == true)
                    {
                        // Note that you can have more than one file.
                        string[] files = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);

                        if (files != null && files.Length > 0)
                        {
                            FileInfo fileInfo;
                            foreach (var filePath in files)
                            {
                                fileInfo = new FileInfo(filePath);
                                // Case-insensitive extension filter. Files with any other
                                // extension are skipped without a message.
                                if (fileInfo.Extension.ToLower() == ".jpg" || fileInfo.Extension.ToLower() == ".jpeg" || fileInfo.Extension.ToLower() == ".png" || fileInfo.Extension.ToLower() == ".gif")
                                {
                                    // The limit is strictly below 5 * 1024 * 1024 = 5,242,880
                                    // bytes, so a file of exactly 5,242,880 bytes is rejected.
                                    // Each oversized file shows its own popup while the remaining
                                    // files are still processed.
                                    if (fileInfo.Length < 5 * 1024 * 1024)
                                    {
                                        Image image = FileController.CreateImage(_dataCollection.Configuration, _dataCollection.Client, filePath);
                                        image.IsStored = false;
                                        image.IsLoaded = true;
                                        image.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                                        image.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                                        _images.Add(image);
                                        // Refreshes after every added file, so the selection
                                        // returns to the first row each time.
                                        RefreshDataGrid();
                                    }
                                    else
                                    {
                                        PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFileSize5MB"));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Also fires while RefreshDataGrid nulls ItemsSource, which clears the panel, and again
        /// when it selects index 0, which renders that image.
        /// </summary>
        private void DataGridImages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataGridImages.SelectedItem != null)
                {
                    RenderImageDescription((Image)DataGridImages.SelectedItem);
                }
                else
                {
                    ResetImageDescription();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        #region Table Content

        private void RefreshDataGrid()
        {
            // Clearing ItemsSource first forces the grid to bind to a fresh sorted sequence
            // instead of keeping the old one.
            DataGridImages.ItemsSource = null;
            // Fills CreatedBy from the creator hash on every refresh, so newly added images show
            // their creator in the grid.
            AddReferencesForPersonUser(_images);
            // OrderBy is stable, so images with equal Position keep their order from _images.
            DataGridImages.ItemsSource = _images.OrderBy(i => i.Position);

            if (DataGridImages.Items.Count > 0)
            {
                DataGridImages.SelectedIndex = 0;
            }
        }

        #endregion

        #region Image Rendering

        private void RenderImageDescription(Image image)
        {
            // The detail preview uses the image's stored preview bytes, not the full file, so it
            // works even when File has not been loaded.
            ImagePreviewImage.Source = FileController.ByteToImage(image.ImagePreview);

            TextBoxDescription.Text = image.Description;
            TextBoxFilename.Text = image.Filename;
            TextBoxFileSize.Text = image.FileSizeView;
            TextBoxFormat.Text = image.Format;
            CheckBoxIsDefault.IsChecked = image.IsDefault;
        }

        /// <summary>
        /// Used when nothing is selected. The checkbox is set to false rather than null, so it
        /// never shows an indeterminate state.
        /// </summary>
        private void ResetImageDescription()
        {
            ImagePreviewImage.Source = null;

            TextBoxDescription.Text = null;
            TextBoxFilename.Text = null;
            TextBoxFileSize.Text = null;
            TextBoxFormat.Text = null;
            CheckBoxIsDefault.IsChecked = false;
        }

        private void AddReferencesForPersonUser(List<Image> images)
        {
            foreach (var image in images)
            {
                // Uses the indexer of the PersonUser collection with the creator hash, which
                // CreatedByHashcode must therefore hold.
                image.CreatedBy = _dataCollection.PersonUser[image.CreatedByHashcode];
            }
        }

        #endregion

        #region Command Controls

        private void HandleCommandBindings()
        {
            //Command New Image
            var commandBindingNewPerson = new CommandBinding(CommandNewImage, ButtonNew_Click, CanCreateImage);
            CommandBindings.Add(commandBindingNewPerson);
            _commandCollection.Add("CommandNewImage", CommandNewImage);
            // N and E gestures are attached to the whole control, so they work from any focused
            // child.
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNewImage);

            //Command Edit Image
            var commandBindingEditPerson = new CommandBinding(CommandEditImage, ButtonEdit_Click, CanEditImage);
            CommandBindings.Add(commandBindingEditPerson);
            _commandCollection.Add("CommandEditImage", CommandEditImage);
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEditImage);

            //Command Delete Image
            var commandBindingDeletePerson = new CommandBinding(CommandDeleteImage, ButtonDelete_Click, CanDeleteImage);
            CommandBindings.Add(commandBindingDeletePerson);
            _commandCollection.Add("CommandDeleteImage", CommandDeleteImage);
            // Delete is attached only to the grid, so it fires only while focus is inside the
            // grid, not while the user is typing in the text boxes.
            Auxiliaries.AddKeyGesture(DataGridImages, Key.Delete, ModifierKeys.None, CommandDeleteImage);

            //Command View Image
            var commandBindingViewImage = new CommandBinding(CommandViewImage, CommandViewImage_Executed, CanOpenImage);
            // View and Download have no key gesture and share CanOpenImage.
            CommandBindings.Add(commandBindingViewImage);
            _commandCollection.Add("CommandViewImage", CommandViewImage);

            //Command Download Image
            var commandBindingDownloadImage = new CommandBinding(CommandDownloadImage, CommandDownloadImage_Executed, CanOpenImage);
            CommandBindings.Add(commandBindingDownloadImage);
            _commandCollection.Add("CommandDownloadImage", CommandDownloadImage);

            //Context Menu
            _contextMenu = new ImageContextMenu(_dataCollection, _commandCollection);
            // The menu gets the command dictionary, so its entries share the CanExecute rules set
            // above.
            DataGridImages.ContextMenu = _contextMenu.GetContextMenuImageTab(this);

            //Button Controls - Bind to Commands
            ButtonNew.Command = CommandNewImage;
            ButtonEdit.Command = CommandEditImage;
            ButtonDelete.Command = CommandDeleteImage;
            ButtonView.Command = CommandViewImage;
            ButtonDownload.Command = CommandDownloadImage;
        }

        /// <summary>
        /// Needs exactly one selected row, because the handlers act on SelectedItem alone. It
        /// ignores IsReadOnly, so viewing works in read-only mode.
        /// </summary>
        private void CanOpenImage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (DataGridImages.SelectedItems.Count == 1);
        }

        private void CanEditImage(object sender, CanExecuteRoutedEventArgs e)
        {
            // Multiple selection enables the command, but the handler edits only SelectedItem.
            e.CanExecute = (IsReadOnly == false && DataGridImages.SelectedItems.Count > 0);
        }

        private void CanDeleteImage(object sender, CanExecuteRoutedEventArgs e)
        {
            // As with editing, only SelectedItem is deleted even when several rows are selected.
            e.CanExecute = (IsReadOnly == false && DataGridImages.SelectedItems.Count > 0);
        }

        private void CanCreateImage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsReadOnly == false;
        }

        #endregion

        #region Garbage Collector

        /// <summary>
        /// Call this when the control is discarded. It detaches the button commands only; the
        /// CommandBindings and the dictionary remain in place.
        /// </summary>
        public void CleanUpGarbage()
        {
            CleanUpCommandBindings();
        }


        private void CleanUpCommandBindings()
        {
            Auxiliaries.ClearCommandsForButton(ButtonNew);
            Auxiliaries.ClearCommandsForButton(ButtonEdit);
            Auxiliaries.ClearCommandsForButton(ButtonDelete);
            Auxiliaries.ClearCommandsForButton(ButtonView);
            Auxiliaries.ClearCommandsForButton(ButtonDownload);
        }

        #endregion
    }
}
