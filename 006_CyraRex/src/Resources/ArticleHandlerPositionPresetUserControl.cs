/*
 * Edits the position flags of an ArticleSummary through six check boxes, and forwards the same
 * calls to a nested ArticleHandlerPositionShowUserControl. Initialize must run first: it stores
 * the data collection, clears the boxes, sets tooltips and restriction checks, and only then sets
 * the flag that lets the check handlers act. AugmentForm copies an article's flags into the boxes,
 * and Save writes them back, some of them inverted, and marks the summary changed. Two couplings
 * hold while the form is editable: an optional position forces and locks ignore-for-dispo, and
 * ignore-for-delivery forces and locks hide-on-packlist.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleHandlerPositionPresetUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerPositionPresetUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private ArticleType _type;
        private ArticleSummary _article;
        /// <summary>
        /// Set at the very end of Initialize. While it is false, the check handlers and the
        /// coupling step in EnableReadOnlyForm do nothing, which keeps them from reading
        /// _dataCollection before it is assigned.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Holds the last value passed to EnableReadOnlyForm and is false until that is first
        /// called.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        public ArticleHandlerPositionPresetUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The isEnabled argument is not read here.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
        {
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._type = type;

            // All six boxes start unchecked. A Save on a form that was never augmented therefore
            // stores ShowPrices true, ShowOnPacklist true and IsCharged true, and the other three
            // flags false.
            this.CheckBoxHidePrices.IsChecked = false;
            this.CheckBoxHideOnPacklist.IsChecked = false;
            this.CheckBoxCharge.IsChecked = false;
            this.CheckBoxIgnoreForDispo.IsChecked = false;
            this.CheckBoxIgnoreForDelivery.IsChecked = false;
            this.CheckBoxOptionalPosition.IsChecked = false;

            Translate(dataCollection);
            EnableRestrictionChecks();

            // The nested control gets the same owner and data collection, and it is initialized
            // before the ready flag is set.
            this.ArticleHandlerPositionShowUserControl.Initialize(owner, _dataCollection);

            this._isInitialized = true;
        }

        /// <summary>
        /// Read-only mode disables all six boxes and the nested control alike; leaving it enables
        /// them again, except where the coupling locks or the dispo right apply.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            this.IsReadOnly = isReadOnly;

            this.CheckBoxCharge.IsEnabled = !isReadOnly;
            this.CheckBoxHideOnPacklist.IsEnabled = !isReadOnly;
            this.CheckBoxHidePrices.IsEnabled = !isReadOnly;
            this.CheckBoxIgnoreForDispo.IsEnabled = !isReadOnly;
            this.CheckBoxIgnoreForDelivery.IsEnabled = !isReadOnly;
            this.CheckBoxOptionalPosition.IsEnabled = !isReadOnly;

            // Enabling every box above would release the coupling locks, so the couplings are
            // applied again from the current check states. For example, with optional position
            // checked, ignore-for-dispo is forced on and disabled again. A null state counts as
            // unchecked.
            if (!isReadOnly && this._isInitialized)
            {
                SetOptionalPosition(this.CheckBoxOptionalPosition.IsChecked.GetValueOrDefault(false));
                SetIgnoreForDelivery(this.CheckBoxIgnoreForDelivery.IsChecked.GetValueOrDefault(false));
            }

            this.ArticleHandlerPositionShowUserControl.EnableReadOnlyForm(isReadOnly);

            // This runs after the IsEnabled writes above, so those writes cannot override whatever
            // the restriction checks apply afterwards.
            EnableRestrictionChecks();
        }

        private void Translate(DataCollection dataCollection)
        {
            // Each tooltip is looked up by a fixed code with the translator for the given data
            // collection.
            var translator = ControlTranslator.Instance(dataCollection);
            this.CheckBoxCharge.ToolTip = translator.TranslateCode("ToolTipChargeAndShowPosition");
            this.CheckBoxHidePrices.ToolTip = translator.TranslateCode("ToolTipHidePrices");
            this.CheckBoxHideOnPacklist.ToolTip = translator.TranslateCode("ToolTipHideOnPacklist");
            this.CheckBoxIgnoreForDispo.ToolTip = translator.TranslateCode("ToolTipIgnoreDispo");
            this.CheckBoxIgnoreForDelivery.ToolTip = translator.TranslateCode("ToolTipIgnoreDelivery");
            this.CheckBoxOptionalPosition.ToolTip = translator.TranslateCode("ToolTipOptionalPosition");
        }

        public void EnableRestrictionChecks()
        {
            // Each flag is registered on its image, check box and border under its ArticleSummary
            // property name. Optional position has no border and is registered on two controls
            // only.
            RestrictionController.EnableRestrictionChecks(this.ImageCharge, OwnerType.ArticleSummary, "IsCharged");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxCharge, OwnerType.ArticleSummary, "IsCharged");
            RestrictionController.EnableRestrictionChecks(this.BorderCharge, OwnerType.ArticleSummary, "IsCharged");

            RestrictionController.EnableRestrictionChecks(this.ImageHidePrices, OwnerType.ArticleSummary, "HidePrices");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxHidePrices, OwnerType.ArticleSummary, "HidePrices");
            RestrictionController.EnableRestrictionChecks(this.BorderHidePrices, OwnerType.ArticleSummary, "HidePrices");

            RestrictionController.EnableRestrictionChecks(this.ImageHideOnPacklist, OwnerType.ArticleSummary, "HideOnPacklist");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxHideOnPacklist, OwnerType.ArticleSummary, "HideOnPacklist");
            RestrictionController.EnableRestrictionChecks(this.BorderHideOnPacklist, OwnerType.ArticleSummary, "HideOnPacklist");

            RestrictionController.EnableRestrictionChecks(this.ImageIgnoreForDispo, OwnerType.ArticleSummary, "IgnoreForDispo");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxIgnoreForDispo, OwnerType.ArticleSummary, "IgnoreForDispo");
            RestrictionController.EnableRestrictionChecks(this.BorderIgnoreForDispo, OwnerType.ArticleSummary, "IgnoreForDispo");

            RestrictionController.EnableRestrictionChecks(this.ImageIgnoreForDelivery, OwnerType.ArticleSummary, "IgnoreForDelivery");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxIgnoreForDelivery, OwnerType.ArticleSummary, "IgnoreForDelivery");
            RestrictionController.EnableRestrictionChecks(this.BorderIgnoreForDelivery, OwnerType.ArticleSummary, "IgnoreForDelivery");

            RestrictionController.EnableRestrictionChecks(this.ImageOptionalPosition, OwnerType.ArticleSummary, "OptionalPosition");
            RestrictionController.EnableRestrictionChecks(this.CheckBoxOptionalPosition, OwnerType.ArticleSummary, "OptionalPosition");
        }

        public void AugmentForm(ArticleSummary article)
        {
            // Loads the six boxes from the article's flags, and then the nested control is loaded
            // from the same article.
            this.CheckBoxHidePrices.IsChecked = article.PricesAreHidden;
            this.CheckBoxHideOnPacklist.IsChecked = article.IsHiddenOnPacklist;
            this.CheckBoxCharge.IsChecked = article.IsHidden;
            this.CheckBoxIgnoreForDispo.IsChecked = article.IgnoreForDispo;
            this.CheckBoxIgnoreForDelivery.IsChecked = article.IgnoreForDelivery;
            this.CheckBoxOptionalPosition.IsChecked = article.IsOptionalPosition;

            this._article = article;
            this.ArticleHandlerPositionShowUserControl.AugmentForm(article);
        }

        public bool IsValid()
        {
            var valid = true;

            return valid;
        }

        /// <summary>
        ///     Benutzereingaben in Variable speichern
        /// </summary>
        public void Save(ArticleSummary summary)
        {
            // The hide and charge boxes store their inverse: a checked hide-prices box gives
            // ShowPrices false. IsChecked.Value throws if a box is indeterminate, so all six boxes
            // must be true or false here.
            summary.ShowPrices = !(CheckBoxHidePrices.IsChecked.Value);
            summary.ShowOnPacklist = !(CheckBoxHideOnPacklist.IsChecked.Value);
            summary.IsCharged = !(CheckBoxCharge.IsChecked.Value);
            summary.IgnoreForDispo = CheckBoxIgnoreForDispo.IsChecked.Value;
            summary.IgnoreForDelivery = CheckBoxIgnoreForDelivery.IsChecked.Value;
            summary.IsOptionalPosition = CheckBoxOptionalPosition.IsChecked.Value;
            // The summary is marked changed on every call, whether or not any box differs from the
            // stored values.
            summary.HasChanged = true;

            // The nested control writes its own fields into the same summary afterwards.
            this.ArticleHandlerPositionShowUserControl.Save(ref summary);
        }

        #region Event Handling        
        private void CheckBoxOptionalPosition_Checked(object sender, RoutedEventArgs e)
        {
            // Exceptions are logged rather than thrown out of the WPF event.
            try
            {
                if (this._isInitialized)
                {
                    // This uses .Value, so a null IsChecked throws, ends in the catch and is
                    // logged.
                    SetOptionalPosition(this.CheckBoxOptionalPosition.IsChecked.Value);
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// When checked, ignore-for-dispo is forced on and locked. When unchecked, that box keeps
        /// its current state and is enabled only if the current user's combined rights pass the
        /// IGNORE_DISPO check in the Process container.
        /// </summary>
        private void SetOptionalPosition(Boolean isChecked)
        {
            if (isChecked)
            {
                this.CheckBoxIgnoreForDispo.IsChecked = true;
                this.CheckBoxIgnoreForDispo.IsEnabled = false;
            }
            else
            {
                this.CheckBoxIgnoreForDispo.IsEnabled = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "IGNORE_DISPO");
            }
        }

        private void CheckBoxIgnoreForDelivery_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._isInitialized)
                {
                    // Unlike the optional-position handler, a null state counts as unchecked here.
                    SetIgnoreForDelivery(this.CheckBoxIgnoreForDelivery.IsChecked.GetValueOrDefault(false));
                }
            }
            catch (System.Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// When checked, hide-on-packlist is forced on and locked. When unchecked, it is enabled
        /// again for every user and keeps whatever state it had.
        /// </summary>
        private void SetIgnoreForDelivery(Boolean isChecked)
        {
            if (isChecked)
            {
                this.CheckBoxHideOnPacklist.IsChecked = true;
                this.CheckBoxHideOnPacklist.IsEnabled = false;
            }
            else
            {
                this.CheckBoxHideOnPacklist.IsEnabled = true;
            }
        }

        #endregion
    }
}
