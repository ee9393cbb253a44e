/*
 * Holds a single image attachment: the user picks a file through an open-file dialog or drops one
 * onto the grid, and can then view it, save it to disk or clear it. Initialize must run before any
 * other use, because Filter, the error popups and HandleNewImage read the owner window and data
 * collection it stores, and it also translates tooltips and wires the routed commands. Both ways
 * of choosing a file go through HandleNewImage, which checks extension and size, builds an Image
 * through FileController and assigns SelectedImage. RemovedImage keeps the first image that was
 * replaced or cleared, and later changes leave it alone.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using static IxriNo.DataWarehouse.Models.UserRightContainer;
using Image = IxriNo.DataWarehouse.Models.Storable.Image;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for SingleImageUserControl.xaml
    /// </summary>
    public partial class SingleImageUserControl : UserControl
    {
        private Image _selectedImage;
        private DataCollection _dataCollection;
        private Window _owner;

        /// <summary>
        /// The setter also mirrors the file name into TextBoxFilename, so assigning null empties
        /// the text box.
        /// </summary>
        public Image SelectedImage
        {
            get => _selectedImage;
            set
            {
                _selectedImage = value;
                TextBoxFilename.Text = _selectedImage?.Filename;
            }
        }

        /// <summary>
        /// Only assigned while still null, so it keeps the image present before the first replace
        /// or delete until something else resets it to null.
        /// </summary>
        public Image RemovedImage { get; set; }
        /// <summary>
        /// Stamped onto every image created in HandleNewImage.
        /// </summary>
        public OwnerType OwnerType { get; set; }
        
        /// <summary>
        /// Entries are compared with List.Contains against Path.GetExtension output, so they need
        /// the leading dot and are case-sensitive: ".png" matches "a.png" but not "a.PNG". A null
        /// or empty list accepts any extension.
        /// </summary>
        public List<string> AllowedFileExtensions { get; set; }

        public string Filter
        {
            get
            {
                if (AllowedFileExtensions != null && AllowedFileExtensions.Count > 0)
                {
                    // With ".png" and ".jpg" this yields "<ImageFiles translation> (*.png, *.jpg)
                    // | *.png; *.jpg". It reads _dataCollection, so Initialize must have run.
                    return $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("ImageFiles")} ({string.Join(", ", AllowedFileExtensions.Select(s => "*" + s))}) | {string.Join("; ", AllowedFileExtensions.Select(s => "*" + s))}";
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Bound in HandleCommandBindings; the select command gets no CanExecute handler, so its
        /// binding reports it as executable.
        /// </summary>
        public RoutedCommand CommandSelectDocument = new RoutedCommand();
        public RoutedCommand CommandDeleteDocument = new RoutedCommand();
        public RoutedCommand CommandViewDocument = new RoutedCommand();
        public RoutedCommand CommandDownloadDocument = new RoutedCommand();

        public SingleImageUserControl()
        {
            InitializeComponent();

            // Starts empty, which means no extension restriction until the host adds entries.
            AllowedFileExtensions = new List<string>();
        }

        /// <summary>
        /// Each call adds another set of command bindings, so call it once per control.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, OwnerType ownerType)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            OwnerType = ownerType;

            TranslateControls();
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            var controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateToolTipOfButton(ButtonSelect, "ToolTipSelectImage");
            controlTranslator.TranslateToolTipOfButton(ButtonDelete, "ToolTipDeleteImage");
            controlTranslator.TranslateToolTipOfButton(ButtonView, "ToolTipViewImage");
            controlTranslator.TranslateToolTipOfButton(ButtonDownload, "ToolTipDownloadImage");
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBindingImportDocument = new CommandBinding(CommandSelectDocument, ButtonSelect_Click);
            CommandBindings.Add(commandBindingImportDocument); //Binds the command in the View
            ButtonSelect.Command = CommandSelectDocument;

            // Delete, view and download share CanDo, so those buttons stay disabled while no image
            // is selected.
            CommandBinding commandBindingDeleteDocument = new CommandBinding(CommandDeleteDocument, ButtonDelete_Click, CanDo);
            CommandBindings.Add(commandBindingDeleteDocument); //Binds the command in the View
            ButtonDelete.Command = CommandDeleteDocument;

            CommandBinding commandBindingViewDocument = new CommandBinding(CommandViewDocument, ButtonView_Click, CanDo);
            CommandBindings.Add(commandBindingViewDocument); //Binds the command in the View
            ButtonView.Command = CommandViewDocument;

            CommandBinding commandBindingDownloadDocument = new CommandBinding(CommandDownloadDocument, ButtonDownload_Click, CanDo);
            CommandBindings.Add(commandBindingDownloadDocument); //Binds the command in the View
            ButtonDownload.Command = CommandDownloadDocument;
        }

        private void CanDo(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedImage != null;
        }

        /// <summary>
        /// Read-only also clears AllowDrop on GridMain, which stops the drop path into
        /// HandleNewImage.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            GridMain.AllowDrop = !isReadOnly;
            ButtonSelect.IsEnabled = !isReadOnly;
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonView.IsEnabled = !isReadOnly;
            ButtonDownload.IsEnabled = !isReadOnly;
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();

                // Without allowed extensions the dialog keeps its default filter and shows every
                // file.
                if (AllowedFileExtensions != null && AllowedFileExtensions.Count > 0)
                {
                    dlg.Filter = this.Filter;
                }

                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    HandleNewImage(dlg.FileName);
                }
            }
            catch (Exception ex)
            {
                // Also catches failures from HandleNewImage, such as errors thrown by
                // FileController.CreateImage.
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"),false);
                ex.Log();
            }
        }

        private void ButtonView_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedImage != null)
                {
                    // Opens a temporary copy of the image.
                    GeneralHandlerController.SaveImageToTemporaryFolderAndOpen(_dataCollection, SelectedImage);
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"), false);
                ex.Log();
            }
        }

        private void ButtonDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (SelectedImage != null)
                {
                    // Saves a copy of the image to a location on disk.
                    GeneralHandlerController.SaveImageToHarddrive(_dataCollection, SelectedImage, false);
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"), false);
                ex.Log();
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If no image is selected and nothing was removed yet, RemovedImage stays null.
                if (RemovedImage == null)
                {
                    RemovedImage = SelectedImage;
                }

                // Clearing the selection makes CanDo return false, disabling view, delete and
                // download.
                SelectedImage = null;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Asks the select command, routed from ButtonSelect, whether selecting is allowed
                // before accepting the drop.
                if (CommandSelectDocument.CanExecute(null, ButtonSelect))
                {
                    if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
                    {
                        string[] data = (string[])e.Data.GetData(DataFormats.FileDrop);
                        // Only the first file is used when several are dropped.
                        if (data.Length > 0)
                        {
                            HandleNewImage(data[0]);
                        }
                    }
                    else if (e.Data.GetDataPresent("FileGroupDescriptorW"))
                    {
                        // Virtual file drops carry names under FileGroupDescriptorW and contents
                        // under FileContents; the first entry is written to a temp file and then
                        // checked like any other file.
                        OutlookDataObject outlookDataObject = new OutlookDataObject(e.Data);
                        string[] message = (string[])outlookDataObject.GetData("FileGroupDescriptorW");
                        MemoryStream[] messageStream = (MemoryStream[])outlookDataObject.GetData("FileContents");
                        string tempFileName = TempFileController.GetTempFileName(message[0]);
                        using (var mmsMailFileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.Write))
                        {
                            messageStream[0].CopyTo(mmsMailFileStream);
                        }

                        HandleNewImage(tempFileName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Drop errors are only logged; no popup is shown.
                ex.Log();
            }
        }

        private void HandleNewImage(string filePath)
        {
            // The extension check comes first, then size: the limit is 5 * 1024 * 1024 = 5,242,880
            // bytes and is strict, so a file of exactly that size is rejected. FileInfo.Length
            // throws for a missing file, which the callers catch.
            if (AllowedFileExtensions == null || AllowedFileExtensions.Count == 0 || AllowedFileExtensions.Contains(Path.GetExtension(filePath)))
            {
                FileInfo file = new FileInfo(filePath);
                if (file.Length < 5 * 1024 * 1024)
                {
                    Image newImage = FileController.CreateImage(_dataCollection.Configuration, _dataCollection.Client, filePath);
                    newImage.OwnerType = OwnerType;

                    // Same rule as in ButtonDelete_Click: only the first replaced image is
                    // remembered.
                    if (RemovedImage == null)
                    {
                        RemovedImage = SelectedImage;
                    }

                    SelectedImage = newImage;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFileSize5MB"), false);
                }
            }
            else
            {
                // Reached only when the list is non-null and non-empty, so the message always
                // lists at least one pattern.
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidFileExtension"), string.Join(", ", AllowedFileExtensions.Select(s => "*" + s))), false);
            }
        }
    }
}
