/*
 * Shows an article's default image in a WPF Image element, using a packaged placeholder when given
 * no image, and applies restriction checks to that element. The summary overload picks the first
 * image flagged as default and passes it to the image overload, then reapplies checks under the
 * article-summary owner type. If those checks leave the element collapsed, it shrinks the first
 * row of the parent Grid to zero height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Image = IxriNo.DataWarehouse.Models.Storable.Image;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerDefaultImageUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerDefaultImageUserControl : UserControl
    {
        #region Public Constructors

        public ArticleHandlerDefaultImageUserControl()
        {
            InitializeComponent();
        }

        #endregion Public Constructors

        #region Public Methods

        public void AugmentForm(ArticleSummary summary)
        {
            Image image = null;

            // Only the first default image is taken; if none is flagged, the image overload is
            // never called, so the placeholder is not set on this path.
            for (int i = 0; i < summary.Images.Count; i++)
            {
                if (summary.Images[i].IsDefault)
                {
                    image = summary.Images[i];
                    break;
                }
            }

            if (image != null)
            {
                AugmentForm(image);
            }

            try
            {
                RestrictionController.EnableRestrictionChecks(ImageDefaultImage, OwnerType.ArticleSummary, "DefaultImage");

                // Parent is assumed to be a Grid with at least one row; any failure here is
                // swallowed by the catch below.
                if (ImageDefaultImage.Visibility == Visibility.Collapsed)
                {
                    ((Grid)Parent).RowDefinitions[0].Height = new GridLength(0);
                }
            }
            catch
            {
            }
        }

        public void AugmentForm(Image image)
        {
            try
            {
                if (image != null)
                {
                    ImageDefaultImage.Source = FileController.ByteToImage(image.ImagePreview);
                    // Checks here use the image's own owner type, not ArticleSummary.
                    RestrictionController.EnableRestrictionChecks(ImageDefaultImage, image.OwnerType, "DefaultImage");
                }
                else
                {
                    // No restriction checks are applied when the placeholder is shown.
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.UriSource = new Uri("pack://application:,,,/Ixrino;component/Images/preview-image-de.png");
                    bitmapImage.EndInit();
                    ImageDefaultImage.Source = bitmapImage;
                }
            }
            catch (Exception ex)
            {
                // Conversion or loading errors are logged and not rethrown, so the previous Source
                // stays.
                ex.Log(null);
            }
        }

        #endregion Public Methods
    }
}
