/*
 * Shows one image of a list at a time, with left and right buttons that cycle through the list and
 * wrap around at both ends. Setting Images renders the first image, or shows a placeholder with
 * navigation disabled when the list is null or empty. _currentIndex and _selectedImage track the
 * image on screen, and RenderImage updates the "n / total" counter.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using Image = IxriNo.DataWarehouse.Models.Storable.Image;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ImagePreviewSelectionUserControl.xaml
    /// </summary>
    public partial class ImagePreviewSelectionUserControl
    {
        /// <summary>
        /// Holds -1 after ResetImage; otherwise it is the position of the image last rendered
        /// without error.
        /// </summary>
        private int _currentIndex;
        private List<Image> _images;
        private Image _selectedImage;
        public Image SelectedImage => _selectedImage;

        public List<Image> Images
        {
            get => _images;
            set
            {
                _images = value;
                if (_images != null && _images.Count > 0)
                {
                    RenderImage(_images[0], 0);
                }
                else
                {
                    ResetImage();
                }
            }
        }

        public ImagePreviewSelectionUserControl()
        {
            InitializeComponent();
        }

        public void ResetImage()
        {
            // The placeholder comes from an application resource, and the selection, index and
            // counter are all cleared with it.
            ImagePreviewImage.Source = new BitmapImage(new System.Uri("pack://application:,,,/Images/preview-image-de.png"));
            _selectedImage = null;
            _currentIndex = -1;
            LabelProgress.Content = "0 / 0";
            GridSelection.IsEnabled = false;
        }

        public void RenderImage(Image image, int index)
        {
            try
            {
                // If the preview bytes fail to convert, the exception is swallowed and the image,
                // selection and index keep their old values, while the counter below still shows
                // the requested index.
                ImagePreviewImage.Source = FileController.ByteToImage(image.ImagePreview);
                _selectedImage = image;
                _currentIndex = index;
            }
            catch
            { }
            // The counter is 1-based: index 0 of 3 images shows "1 / 3". _images must be non-null
            // here.
            LabelProgress.Content = $"{index + 1} / {_images.Count}";
            GridSelection.IsEnabled = true;
        }

        private void Button_Click_Left(object sender, RoutedEventArgs e)
        {
            // Wraps to the end: from index 0 with 4 images, index -1 fails the check and the last
            // image (index 3) is shown.
            var index = _currentIndex - 1;
            if (_images.Count > index && index >= 0)
            {
                RenderImage(_images[index], index);
                return;
            }
            index = _images.Count - 1;
            RenderImage(_images[index], index);
        }

        private void Button_Click_Right(object sender, RoutedEventArgs e)
        {
            // Wraps to the start: from index 3 with 4 images, index 4 is not below Count, so image
            // 0 is shown.
            var index = _currentIndex + 1;
            if (_images.Count > index)
            {
                RenderImage(_images[index], index);
                return;
            }
            RenderImage(_images[0], 0);
        }
    }
}
