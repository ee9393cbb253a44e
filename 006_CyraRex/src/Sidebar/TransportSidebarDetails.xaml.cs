/*
 * A WPF sidebar panel that shows the details of one transport: its licence number, name,
 * dimensions, loading area, weights, required driver licence, transport type and file information.
 * Initialize stores the data collection, sets up the embedded file information control and
 * translates the panel. TranslateControls sets the culture, fills expander headers and labels from
 * translation keys, and shows unit names from the default unit format.
 * RenderExpanderContentDetails copies one Transport into the fields, and
 * ResetExpanderContentDetails clears them, so reset is meant to come before each render.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Sidebar
{
    /// <summary>
    /// Interaktionslogik für TransportSidebarDetails.xaml
    /// </summary>
    public partial class TransportSidebarDetails : UserControl
    {
        /// <summary>
        /// Set only by Initialize and read by TranslateControls for the unit settings, so
        /// Initialize has to run before any separate call to TranslateControls, or the unit lines
        /// would dereference a null field.
        /// </summary>
        private DataCollection _dataCollection;

        public TransportSidebarDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The field is assigned first because TranslateControls, called last, reads unit formats
        /// from the field rather than from its parameter.
        /// </summary>
        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            FileInformationUserControl.Initialize(dataCollection);
            TranslateControls(dataCollection);
        }

        /// <summary>
        /// Culture is set before the translator instance is requested, so the translated texts
        /// follow the current culture. Expander headers and labels are looked up by key, while the
        /// unit labels come from the stored data collection rather than this parameter.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            //Expanders
            controlTranslator.TranslateExpander(ExpanderContentDetailsExpanderDetails, "ExpanderDetails");
            controlTranslator.TranslateExpander(ExpanderContentDetailsExpanderFileinformation, "ExpanderFileInformation");
            controlTranslator.TranslateExpander(ExpanderContentDetailsExpanderDimensions, "ExpanderDimensions");
            controlTranslator.TranslateExpander(ExpanderContentDetailsExpanderName, "ExpanderInfo");
            controlTranslator.TranslateExpander(ExpanderContentDetailsExpanderWeight, "ExpanderWeight");
            //label
            controlTranslator.TranslateLabel(LabelLicenceNumber, "FormLicenceNumber");
            controlTranslator.TranslateLabel(LabelDimensionHeight, "FormDimensionHeight");
            controlTranslator.TranslateLabel(LabelDimensionWidth, "FormDimensionWidth");
            controlTranslator.TranslateLabel(LabelDimensionLength, "FormDimensionLength");
            controlTranslator.TranslateLabel(LabelDriverRequired, "FormDriverRequired");
            controlTranslator.TranslateLabel(LabelTransportType, "FormTransportType");
            controlTranslator.TranslateLabel(LabelDriverLicence, "FormDriverLicence");
            controlTranslator.TranslateLabel(LabelEmptyWeight, "FormEmptyWeight");
            controlTranslator.TranslateLabel(LabelMaxLoadingWeight, "FormMaxLoadingWeight");
            controlTranslator.TranslateLabel(LabelMaxWeight, "FormMaxWeight");
            controlTranslator.TranslateLabel(LabelDimensionLoadingHeight, "FormLoadingAreaHeight");
            controlTranslator.TranslateLabel(LabelDimensionLoadingWidth, "FormLoadingAreaWidth");
            controlTranslator.TranslateLabel(LabelDimensionLoadingLength, "FormLoadingAreaLength");
            controlTranslator.TranslateLabel(LabelMaxLoadingCubicMeter, "FormMaxLoadingCubicMeter");
            controlTranslator.TranslateLabel(LabelMaxLoadingSquareMeter, "FormMaxLoadingSquareMeter");

            // All six length fields, the three outer dimensions and the three loading area sizes,
            // show the same length unit. Area, volume and weight each get their own unit from the
            // same default format.
            UnitDimensionHeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitDimensionWidth.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitDimensionLength.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;

            UnitDimensionLoadingHeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitDimensionLoadingWidth.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;
            UnitDimensionLoadingLength.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.LengthUnit;

            UnitMaxLoadingSquare.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.SquareUnit;
            UnitMaxLoadingCubic.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;

            UnitEmptyWeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
            UnitMaxLoadingWeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
            UnitMaxWeight.Content = _dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
        }

        /// <summary>
        /// Empties every text box this method touches, unticks the driver checkbox and passes null
        /// to the file information control in place of a storable.
        /// </summary>
        public void ResetExpanderContentDetails()
        {
            TextBoxLicenceNumber.Text = string.Empty;
            NameTextBox.Text = string.Empty;
            CheckBoxDriverRequired.IsChecked = false;
            TextBoxDimensionHeight.Text = string.Empty;
            TextBoxDimensionLength.Text = string.Empty;
            TextBoxDimensionWidth.Text = string.Empty;
            TextBoxEmptyWeight.Text = string.Empty;
            TextBoxMaxWeight.Text = string.Empty;
            TextBoxMaxLoadingWeight.Text = string.Empty;
            TextBoxDimensionLoadingHeight.Text = string.Empty;
            TextBoxDimensionLoadingWidth.Text = string.Empty;
            TextBoxDimensionLoadingLength.Text = string.Empty;
            DetailsTextBox.Text = string.Empty;
            TextBoxMaxLoadingCubicMeter.Text = string.Empty;
            TextBoxMaxLoadingSquareMeter.Text = string.Empty;
            FileInformationUserControl.DisplayFileInformationForStorable(null);
        }

        /// <summary>
        /// Overwrites the name, licence number, details, volume, area, driver licence and transport
        /// type fields every time. The nine dimension and weight fields are only written when their
        /// value is above zero, so call ResetExpanderContentDetails first, or a zero value leaves
        /// the previous transport's number in the box.
        /// </summary>
        public void RenderExpanderContentDetails(DataCollection dataCollection, Transport transport)
        {
            TextBoxLicenceNumber.Text = transport.LicenceNumber;
            NameTextBox.Text = transport.Name;
            CheckBoxDriverRequired.IsChecked = transport.DriverRequired;

            // Example: if the previous transport showed a height of 4 and this one has
            // DimensionHeight 0, the condition is false and the box still shows 4 unless it was
            // reset before this call.
            if (transport.DimensionHeight > 0)
            {
                TextBoxDimensionHeight.Text = transport.DimensionHeight.ToString();
            }
            if (transport.DimensionLength > 0)
            {
                TextBoxDimensionLength.Text = transport.DimensionLength.ToString();
            }
            if (transport.DimensionWidth > 0)
            {
                TextBoxDimensionWidth.Text = transport.DimensionWidth.ToString();
            }
            if (transport.EmptyWeight > 0)
            {
                TextBoxEmptyWeight.Text = transport.EmptyWeight.ToString();
            }
            if (transport.MaxWeight > 0)
            {
                TextBoxMaxWeight.Text = transport.MaxWeight.ToString();
            }
            if (transport.MaxLoadingWeight > 0)
            {
                TextBoxMaxLoadingWeight.Text = transport.MaxLoadingWeight.ToString();
            }
            if (transport.LoadingAreaHeight > 0)
            {
                TextBoxDimensionLoadingHeight.Text = transport.LoadingAreaHeight.ToString();
            }
            if (transport.LoadingAreaWidth > 0)
            {
                TextBoxDimensionLoadingWidth.Text = transport.LoadingAreaWidth.ToString();
            }
            if (transport.LoadingAreaLength > 0)
            {
                TextBoxDimensionLoadingLength.Text = transport.LoadingAreaLength.ToString();
            }
            DetailsTextBox.Text = transport.Details;
            // Unlike the dimension fields, volume and area have no zero check, so a zero value is
            // shown as the text produced by ToString rather than left blank.
            TextBoxMaxLoadingCubicMeter.Text = transport.MaxLoadingCubicMeter.ToString();
            TextBoxMaxLoadingSquareMeter.Text = transport.MaxLoadingSquareMeter.ToString();
            // A null required driver licence is shown as an empty box, and otherwise its ToString
            // text is shown.
            TextBoxDriverLicence.Text = transport.RequiredDriverLicence == null ? string.Empty : transport.RequiredDriverLicence.ToString();
            // The transport itself is handed to the file information control as the storable whose
            // file data is displayed.
            FileInformationUserControl.DisplayFileInformationForStorable(transport);
            // A transport without a type gets an empty box instead of a null dereference on Name.
            if (transport.TransportType == null)
            {
                TextBoxTransportType.Text = string.Empty;
            }
            else
            {
                TextBoxTransportType.Text = transport.TransportType.Name;
            }
        }

        #region Communication

        private void ImageCallTel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void ImageCallTel2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void ImageCallMobile_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void ImageWriteEmail_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void ImageOpenWebAddress_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion
    }
}
