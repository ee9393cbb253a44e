/*
 * Shows and edits an object's generic property values as a list. Initialize stores the data
 * collection and owner window and sets the translated labels. AugmentForm loads the latest
 * properties, merges them into the holder's values, picks which ones to show and renders them
 * sorted. Save writes the shown values back and bulk-saves the holder. Initialize must run before
 * AugmentForm or Save, because both use the stored data collection; the decimal and integer text
 * box handlers forward input checks to ValidationController.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Property = IxriNo.DataWarehouse.Models.Storable.Generic.Property;

namespace IxriNo.Visuals.Resources.Generic
{
    /// <summary>
    /// Interaction logic for PropertyValueUserControl.xaml
    /// </summary>
    public partial class PropertyValueUserControl : UserControl
    {
        /// <summary>
        /// Null until the first AugmentForm call; ReRenderItemsControl treats null like an empty
        /// list.
        /// </summary>
        public List<PropertyValue> PropertyValues { get; private set; }
        private DataCollection _dataCollection;
        private Window _owner;

        public PropertyValueUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// must be called after Visual Component is loaded!
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, string headline = null)
        {
            // Stored first, because TranslateControls reads it on the next line.
            this._dataCollection = dataCollection;
            _owner = owner;
            TranslateControls();
            // A caller's headline replaces the translated one and is set to normal font weight.
            if (headline != null)
            {
                TextBlockHeadlineGenericProperties.Text = headline;
                TextBlockHeadlineGenericProperties.FontWeight = FontWeights.Normal;
            }  
        }

        private void TranslateControls()
        {
            TextBlockHeadlineGenericProperties.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineGenericProperties");
            NoDataLabel.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // IsReadOnly is a dependency property, so XAML bindings can react to this; its setter
            // is private, so this method is the only way to change it from outside.
            this.IsReadOnly = isReadOnly;
        }

        public void ReRenderItemsControl()
        {
            // Cleared first, so that with no values the list stays empty and the previous items
            // don't remain visible.
            ItemsControl.ItemsSource = null;
            if (PropertyValues != null && PropertyValues.Any())
            {
                // Sorted by each property's SortIndex; OrderBy is deferred, so it enumerates the
                // list again when the control reads it.
                ItemsControl.ItemsSource = PropertyValues.OrderBy(pv => pv.Property.SortIndex); 
                ItemsControl.Items.Refresh();
                NoDataLabel.Visibility = Visibility.Collapsed;
            }
            else
            {
                NoDataLabel.Visibility = Visibility.Visible;
            }
        }

        public void AugmentForm(ArticleSummary summary, OwnerType ownerType, int ownerTypeType)
        {
            // Runs the article-summary merge first, then the general path with no person variation
            // (-1).
            PropertyValue.AugmentPropertyValuesForArticleSummary(_dataCollection, summary, ownerType, ownerTypeType);

            AugmentForm(summary, ownerType, ownerTypeType, -1);
        }

        public void AugmentForm(IPropertyValueHolder propertyValueHolder, OwnerType ownerType, int ownerTypeType = -1, int personVariation = -1)
        {
            // Reset before loading, so if a later step throws, the list is left empty and not
            // holding the previous object's values.
            PropertyValues = new List<PropertyValue>();

            List<Property> latestProperties = PropertyValue.GetLatestProperties(_dataCollection, ownerType, ownerTypeType, personVariation);

            PropertyValue.AugmentPropertyValuesForPropertyValueHolder(_dataCollection, propertyValueHolder, ownerType, latestProperties);

            // The holder's list is replaced by what CleanUpDeletedProperties returns, and that
            // same list is the input for choosing the shown values.
            var loadedPropertyValues = PropertyValue.CleanUpDeletedProperties(propertyValueHolder, latestProperties);

            propertyValueHolder.PropertyValues = loadedPropertyValues;

            PropertyValues = PropertyValue.GetPropertyValuesToShow(_dataCollection, loadedPropertyValues);

            // For an article summary whose group has assigned property groups, only values in
            // those groups are shown; with no group or an empty assignment list, every chosen
            // value stays.
            if (propertyValueHolder as ArticleSummary is ArticleSummary summary && summary.ArticleGroup is ArticleGroup && summary.ArticleGroup.AssignedGenericPropertyGroups.Count > 0)
            {
                PropertyValues = PropertyValues.Where(p => summary.ArticleGroup.AssignedGenericPropertyGroups.Contains(p.Property.PropertyGroup)).ToList();
            }

            ReRenderItemsControl();
        }

        public void Save(IPropertyValueHolder propertyValueHolder)
        {
            // Passes only the shown list from the last AugmentForm call, after any group filter,
            // and then bulk-saves the holder.
            PropertyValue.SavePropertyValues(PropertyValues, propertyValueHolder);

            propertyValueHolder.BulkSavePropertyValues();
        }

        /// <summary>
        /// Defaults to false; the CLR wrapper below has a private setter.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(PropertyValueUserControl), new PropertyMetadata(false));

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            private set { SetValue(IsReadOnlyProperty, value); }
        }
        private void TextBox_PreviewTextInputDecimal(Object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Runs on PreviewTextInput, before the typed text reaches the box; the decimal and
            // integer handler sets differ only in which ValidationController checks they call.
            ValidationController.TextBoxValidationDecimal(sender, e);
        }
        private void TextBox_LostFocusDecimal(object sender, RoutedEventArgs e)
        {
            ValidationController.TextBoxValidationDecimalLostFocus(sender, e);
        }
        private void TextBox_KeyUpDecimal(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ValidationController.TextBoxLostFocusOnEnterDecimal(sender, e);
        }

        private void TextBox_PreviewTextInputInteger(Object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            ValidationController.TextBoxValidationNumeric(sender, e);
        }
        private void TextBox_LostFocusInteger(object sender, RoutedEventArgs e)
        {
            ValidationController.TextBoxValidationNumericLostFocus(sender, e);
        }
        private void TextBox_KeyUpInteger(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ValidationController.TextBoxLostFocusOnEnterNumeric(sender, e);
        }
    }
}
