using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for DetailsPopupUserControl.xaml
    /// </summary>
    public partial class DetailsPopupUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        /// <summary>
        /// Set only after Initialize completes.
        /// </summary>
        private bool _isInitialized = false;

        private bool _saveDetails;

        private OwnerType _ownerType;

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DetailsPopupUserControl"/> class.
        /// </summary>
        public DetailsPopupUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the specified owner.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="saveDetails">if set to <c>true</c> [save details].</param>
        public void Initialize(Window owner, DataCollection dataCollection, bool saveDetails = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _saveDetails = saveDetails;

            // When details are not saved, the whole details area is hidden and its row shrinks to
            // fit.
            LabelDetails.Visibility = (_saveDetails) ? Visibility.Visible : Visibility.Collapsed;
            TextBoxDetails.Visibility = (_saveDetails) ? Visibility.Visible : Visibility.Collapsed;
            Border.Visibility = (_saveDetails) ? Visibility.Visible : Visibility.Collapsed;

            if (!_saveDetails)
            {
                var gridLengthConverter = new GridLengthConverter();
                // Row 0 defaults to star height; with its contents collapsed, Auto lets the popup
                // row take the freed space.
                Grid.RowDefinitions[0].Height = (GridLength)gridLengthConverter.ConvertFromString("Auto");
            }

            Translate(dataCollection);
            _isInitialized = true;
        }

        /// <summary>
        /// Translate Controls
        /// </summary>
        /// <param name="dataCollection"></param>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelDetails, "FormDetails");
            translator.TranslateLabel(LabelPopup, "FormPopup");
        }

        public void EnableRestrictionChecks(OwnerType ownerType)
        {
            _ownerType = ownerType;
            RestrictionController.EnableRestrictionChecks(LabelPopup, ownerType, "Popup");
            RestrictionController.EnableRestrictionChecks(TextBoxPopup, ownerType, "Popup");

            RestrictionController.EnableRestrictionChecks(LabelDetails, ownerType, "Details");
            RestrictionController.EnableRestrictionChecks(TextBoxDetails, ownerType, "Details");
        }

        /// <summary>
        /// Enables the read only form.
        /// </summary>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Restriction checks run again after the enabled state changes, so restrictions can
            // override read-only state.
            IsReadOnly = isReadOnly;

            TextBoxDetails.IsEnabled = !isReadOnly;
            TextBoxPopup.IsEnabled = !isReadOnly;

            // Reuses the owner type from the last AugmentForm or EnableRestrictionChecks call;
            // before either, it is the field's default.
            EnableRestrictionChecks(_ownerType);
        }

        /// <summary>
        /// Augments the form.
        /// </summary>
        /// <param name="storable">The storable.</param>
        public void AugmentForm(IPopupStorable storable)
        {
            // Details are neither loaded nor saved when saveDetails is false, so the stored value
            // stays as it was.
            if (_saveDetails) TextBoxDetails.Text = storable.Details;
            TextBoxPopup.Text = storable.Popup;

            // The owner type comes from the storable itself, so the form must be augmented before
            // restriction checks reflect the right type.
            EnableRestrictionChecks(OwnerType.GetTypeForObject(_dataCollection.Configuration, storable));
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValid()
        {
            //Anmerkungen hat keinen Pflichtstempeln

            return true;
        }

        /// <summary>
        /// Saves the specified storable.
        /// </summary>
        /// <param name="storable">The storable.</param>
        public void Save(IPopupStorable storable)
        {
            if (_saveDetails) storable.Details = TextBoxDetails.Text; ;
            storable.Popup = TextBoxPopup.Text;
        }
    }
}
