/*
 * Lets a caller set the connection-quality label text by looking up the "LabelConnectionQuality"
 * key in the translation collection of the configuration passed to Translate.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ConnectionStatusUserControl.xaml
    /// </summary>
    public partial class ConnectionStatusUserControl : UserControl
    {
        public ConnectionStatusUserControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Call only after construction, because the label is created by InitializeComponent.
        /// </summary>
        public void Translate(Configuration configuration)
        {
            LabelConnectionQuality.Content = configuration.TranslationCollection.GetTranslation("LabelConnectionQuality");
        }
    }
}
