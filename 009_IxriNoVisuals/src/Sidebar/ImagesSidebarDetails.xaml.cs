/*
 * Shows the images attached to a record in a sidebar grid, with a preview panel for the selected
 * image, and lets the user open or download it. Initialize must run after construction: it
 * translates the labels, creates the open and download routed commands plus the context menu that
 * uses them, and renders the configured image columns. RenderExpanderContentDetails fills the grid
 * and selects the first row. From then on, each selection change goes through
 * DataGridImages_SelectionChanged, which fills the preview panel or puts back the placeholder.
 * Opening and downloading go through GeneralHandlerController, and errors are shown as a
 * translated popup and logged.
 */
namespace IxriNo.Visuals.Sidebar
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.Visuals.ContextMenu;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Handler;
    using Image = IxriNo.DataWarehouse.Models.Storable.Image;

    /// <summary>
    /// Interaction logic for ImagesSidebarDetails.xaml
    /// </summary>
    public partial class ImagesSidebarDetails : UserControl
    {
        public const string DATAGRID_TEMPLATE_COLUMN_DOCUMENT_TYPE = "DataGridTemplateColumnDocumentType";

        private DataCollection _dataCollection;

        /// <summary>
        /// Keys used when the commands are passed to ImageContextMenu; they are image-specific even
        /// though the command fields carry document names.
        /// </summary>
        public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandOpenDocument = new RoutedCommand();
        public RoutedCommand CommandDownloadDocument = new RoutedCommand();

        private Window _owner;

        private ImageContextMenu _contextMenu;

        public ImagesSidebarDetails()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            // Runs before HandleCommandBindings and reads _dataCollection, so the field assignment
            // above must come first.
            TranslateControls(dataCollection);
            HandleCommandBindings();

            DataGridControls.RenderDataGridColumns(DataGridImages, _dataCollection.Configuration.ImageColumns, true);
        }

        private void HandleCommandBindings()
        {
            // Open and download share CanOpenImage, so both are disabled whenever no row is
            // selected.
            var b = new CommandBinding(CommandOpenDocument, ViewImage_Executed, CanOpenImage);
            this.CommandBindings.Add(b);
            _commandCollection.Add("CommandOpenImage", CommandOpenDocument);

            var b2 = new CommandBinding(CommandDownloadDocument, DownloadImage, CanOpenImage);
            this.CommandBindings.Add(b2);
            _commandCollection.Add("CommandDownloadImage", CommandDownloadDocument);

            _contextMenu = new ImageContextMenu(_dataCollection, _commandCollection);
            DataGridImages.ContextMenu = _contextMenu.GetContextMenuImageSidebar(this);
        }

        /// <summary>
        /// Writes the selected image to a temporary folder and opens it. A failure shows the
        /// translated ErrorMessageErrorReadingFile popup over the owner window, and is also logged.
        /// </summary>
        private void ViewImage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridImages.SelectedItem != null)
                {
                    GeneralHandlerController.SaveImageToTemporaryFolderAndOpen(_dataCollection, (Image)DataGridImages.SelectedItem);
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }

        /// <summary>
        /// Saves the selected image to disk through SaveImageToHarddrive, passing the false flag
        /// unchanged, with the same error popup and logging as viewing.
        /// </summary>
        private void DownloadImage(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridImages.SelectedItem != null)
                {
                    GeneralHandlerController.SaveImageToHarddrive(_dataCollection, (Image)DataGridImages.SelectedItem, false);
                }
            }
            catch (Exception ex)
            {
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageErrorReadingFile"));
                ex.Log();
            }
        }

        private void CanOpenImage(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridImages.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Sets the culture and translates the preview labels and the empty-grid label through the
        /// translation keys given here.
        /// </summary>
        private void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            controlTranslator.TranslateLabel(LabelImageIsDefault, "FormIsDefault");
            controlTranslator.TranslateLabel(LabelImageDescription, "FormDescription");
            controlTranslator.TranslateLabel(LabelImageFilename, "FormFilename");
            controlTranslator.TranslateLabel(LabelImageFileSize, "FormFilesize");
            controlTranslator.TranslateLabel(LabelImageFormat, "FormFormat");
        }

        /// <summary>
        /// Clearing the source also clears the grid's selection, which through
        /// DataGridImages_SelectionChanged resets the preview panel to the placeholder.
        /// </summary>
        public void ResetExpanderContentDetails()
        {
            DataGridImages.ItemsSource = null;
        }

        /// <summary>
        /// Unlike the documents sidebar, every image passed in is shown without filtering.
        /// Selecting row 0 when there is at least one image raises SelectionChanged, so the preview
        /// panel shows the first image at once. An empty list leaves the selection and the preview
        /// panel as they were.
        /// </summary>
        public void RenderExpanderContentDetails(DataCollection dataCollection, List<Image> images)
        {
            AddReferencesForPersonUser(images);

            DataGridImages.ItemsSource = images;

            if (DataGridImages.Items.Count > 0)
            {
                DataGridImages.SelectedIndex = 0;
            }
        }

        private void DataGridImages_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (DataGridImages.SelectedItem != null)
                {
                    // Reuses the command handler, which reads only the grid selection and ignores
                    // the null arguments.
                    ViewImage_Executed(null, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Keeps the preview panel in step with the grid: a selected image fills it, and no
        /// selection resets it. Errors here are only logged, so a bad preview does not interrupt
        /// the grid.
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

        private void ResetImageDescription()
        {
            // The placeholder is loaded as a resource of the IxriNo.Visuals assembly, so the file
            // must be built into it.
            ImagePreviewImage.Source = new BitmapImage(new Uri("pack://application:,,,/IxriNo.Visuals;component/Images/preview-image-de.png", UriKind.RelativeOrAbsolute));
            // Null empties the text boxes, and the checkbox is explicitly unchecked, so no values
            // from the previous image remain.
            TextBoxImageDescription.Text = null;
            TextBoxImageFilename.Text = null;
            TextBoxImageFileSize.Text = null;
            TextBoxImageFormat.Text = null;
            CheckBoxImageIsDefault.IsChecked = false;
        }

        private void RenderImageDescription(Image image)
        {
            // The preview is decoded from the stored ImagePreview bytes, not from the full image
            // file.
            ImagePreviewImage.Source = FileController.ByteToImage(image.ImagePreview);
            TextBoxImageDescription.Text = image.Description;
            TextBoxImageFilename.Text = image.Filename;
            // FileSizeView is shown instead of a raw byte count.
            TextBoxImageFileSize.Text = image.FileSizeView;
            TextBoxImageFormat.Text = image.Format;
            CheckBoxImageIsDefault.IsChecked = image.IsDefault;
        }

        /// <summary>
        /// Sets each image's CreatedBy from PersonUser by its CreatedByHashcode, for display in the
        /// grid columns.
        /// </summary>
        private void AddReferencesForPersonUser(List<Image> images)
        {
            foreach (var image in images)
            {
                image.CreatedBy = _dataCollection.PersonUser[image.CreatedByHashcode];
            }
        }
    }
}
