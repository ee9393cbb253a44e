/*
 * Edits the warehouse storage place and the condition flags of article instances inside a hosting
 * window. The condition flags are available, broken, repaired-by date, second hand and restrict to
 * container. Initialize must run first: it stores the owner window and data collection, translates
 * labels, binds the create-place command and fills the place list that AugmentForm and the create
 * dialog rely on. AugmentForm loads one instance into the controls and decides which condition
 * rows are shown, and EnableReadOnlyForm toggles editing. Save writes the controls back to one
 * instance or to every instance of a summary, and a changed place also records a stock movement
 * through the transfer controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using CyraRex.Buttons;
using CyraRex.Handler;
using static IxriNo.DataWarehouse.Controller.ExceptionLogExtensions;
using static IxriNo.DataWarehouse.Controller.RestrictionController;
using static IxriNo.DataWarehouse.Controller.UserRightsController;
using static IxriNo.Visuals.Controller.ControlTranslator;

namespace CyraRex.Resources;

/// <summary>
/// Interaktionslogik für ArticleHandlerWarehouseStoragePlaceUserControl.xaml
/// </summary>
public partial class ArticleHandlerWarehouseStoragePlaceUserControl : UserControl
{
    #region Members

    /// <summary>
    /// Window that owns the create-place dialog opened from this control.
    /// </summary>
    private Window _owner;
    /// <summary>
    /// Source of translations, the current user and the ordered storage places, used by the command
    /// rights check, the list rendering and Save.
    /// </summary>
    private DataCollection _dataCollection;
    private ArticleType _type;

    /// <summary>
    /// Instance last loaded by AugmentForm; Save writes to the article passed to it, not to this
    /// field.
    /// </summary>
    private ArticleInstance _article;
    /// <summary>
    /// Routed command behind the new-place button; its binding in HandleCommandBindings decides
    /// when the button can run.
    /// </summary>
    public RoutedCommand CommandNewWarehouseStoragePlace = new RoutedCommand();
    #endregion

    #region Constructors

    public ArticleHandlerWarehouseStoragePlaceUserControl()
    {
        InitializeComponent();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Call before AugmentForm: the five condition rows start collapsed, and only AugmentForm makes
    /// them visible for suitable articles.
    /// </summary>
    public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
    {
        _owner = owner;
        _dataCollection = dataCollection;
        _type = type;

        Translate(dataCollection);
        HandleCommandBindings();
        RenderWarehouseStoragePlaces();
        IsAvailableGrid.Visibility = Visibility.Collapsed;
        IsBrokenGrid.Visibility = Visibility.Collapsed;
        RepairedByGrid.Visibility = Visibility.Collapsed;
        IsSecondHandGrid.Visibility = Visibility.Collapsed;
        RestrictToContainerGrid.Visibility = Visibility.Collapsed;
        EnableRestrictionChecks();
    }

    /// <summary>
    /// Registers each label and its input with the restriction controller under the ArticleInstance
    /// property they show, so both parts of a field share one restriction key.
    /// </summary>
    private void EnableRestrictionChecks()
    {
        RestrictionController.EnableRestrictionChecks(LabelIsAvailable, OwnerType.ArticleInstance, nameof(ArticleInstance.IsAvailable));
        RestrictionController.EnableRestrictionChecks(CheckBoxIsAvailable, OwnerType.ArticleInstance, nameof(ArticleInstance.IsAvailable));
        RestrictionController.EnableRestrictionChecks(LabelIsBroken, OwnerType.ArticleInstance, nameof(ArticleInstance.IsBroken));
        RestrictionController.EnableRestrictionChecks(CheckBoxIsBroken, OwnerType.ArticleInstance, nameof(ArticleInstance.IsBroken));
        RestrictionController.EnableRestrictionChecks(LabelIsSecondHand, OwnerType.ArticleInstance, nameof(ArticleInstance.IsSecondHand));
        RestrictionController.EnableRestrictionChecks(CheckBoxIsSecondHand, OwnerType.ArticleInstance, nameof(ArticleInstance.IsSecondHand));
        RestrictionController.EnableRestrictionChecks(LabelRepairedBy, OwnerType.ArticleInstance, nameof(ArticleInstance.RepairedByDate));
        RestrictionController.EnableRestrictionChecks(DatePickerRepairedBy, OwnerType.ArticleInstance, nameof(ArticleInstance.RepairedByDate));
        RestrictionController.EnableRestrictionChecks(LabelRestrictToContainer, OwnerType.ArticleInstance, nameof(ArticleInstance.RestrictToContainer));
        RestrictionController.EnableRestrictionChecks(CheckBoxRestrictToContainer, OwnerType.ArticleInstance, nameof(ArticleInstance.RestrictToContainer));
        RestrictionController.EnableRestrictionChecks(LabelWarehouseStoragePlace, OwnerType.ArticleInstance, nameof(ArticleInstance.WarehouseStoragePlace));
        RestrictionController.EnableRestrictionChecks(ComboBoxWarehouseStoragePlace, OwnerType.ArticleInstance, nameof(ArticleInstance.WarehouseStoragePlace));
        RestrictionController.EnableRestrictionChecks(ButtonNewWarehouseStoragePlace, OwnerType.ArticleInstance, nameof(ArticleInstance.WarehouseStoragePlace));

    }

    /// <summary>
    /// Sets CanExecute from the current user's combined rights bit mask for the given container and
    /// right; when it is false, WPF disables the button bound to the command.
    /// </summary>
    private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
    {
        e.CanExecute = ProoveUserRight(_dataCollection.Configuration,
            _dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue,
            userRightsValue);
    }

    private void HandleCommandBindings()
    {
        // Runs the click handler when the user holds the WAREHOUSESTORAGEPLACE CREATE right.
        var cmdNewWarehouseStoragePlace = new CommandBinding(CommandNewWarehouseStoragePlace,ButtonNewWarehouseStoragePlace_Click,
            (s, e) => { CheckRights(e, "WAREHOUSESTORAGEPLACE", "CREATE"); });
        CommandBindings.Add(cmdNewWarehouseStoragePlace);

        ButtonNewWarehouseStoragePlace.Command = CommandNewWarehouseStoragePlace;
    }

    public bool IsReadOnly { get; private set; }

    /// <summary>
    /// Disables the place selector, the new-place button and the four check boxes when isReadOnly
    /// is true; the restriction checks run afterwards, so their settings are applied last.
    /// </summary>
    public void EnableReadOnlyForm(bool isReadOnly)
    {
        IsReadOnly = isReadOnly;
        ComboBoxWarehouseStoragePlace.IsEnabled = !isReadOnly;
        ButtonNewWarehouseStoragePlace.IsEnabled = !isReadOnly;
        CheckBoxIsAvailable.IsEnabled = !isReadOnly;
        CheckBoxIsBroken.IsEnabled = !isReadOnly;
        CheckBoxIsSecondHand.IsEnabled = !isReadOnly;
        CheckBoxRestrictToContainer.IsEnabled = !isReadOnly;
        EnableRestrictionChecks();
    }

    private void Translate(DataCollection dataCollection)
    {
        var translator = Instance(dataCollection);

        //Lables
        translator.TranslateLabel(LabelWarehouseStoragePlace, "FormWarehouseStoragePlace");
        translator.TranslateLabel(LabelIsAvailable, "FormIsAvailable");
        translator.TranslateLabel(LabelIsBroken, "FormIsBroken");
        translator.TranslateLabel(LabelRepairedBy, "FormRepairedBy");
        translator.TranslateLabel(LabelIsSecondHand, "FormIsSecondHand");
        translator.TranslateLabel(LabelRestrictToContainer, "FormRestrictToContainer");

        //Tooltips
        translator.TranslateToolTipOfButton(ButtonNewWarehouseStoragePlace, "ToolTipArticleStorageNewButton");
    }

    private void RenderWarehouseStoragePlaces()
    {
        // Clearing first makes the combo box rebuild even if the same list instance comes back, so
        // a newly created place shows up.
        ComboBoxWarehouseStoragePlace.ItemsSource = null;
        ComboBoxWarehouseStoragePlace.ItemsSource = _dataCollection.GetOrderedWarehouseStoragePlaces();
    }

    private void ButtonNewWarehouseStoragePlace_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // The dialog is modal, so the code below runs only after it closes.
            var form = new WarehouseStoragePlaceHandler(_dataCollection);

            form.Owner = _owner;
            form.ShowDialog();

            // After a save, the list is reloaded and the new place is selected; a cancelled dialog
            // leaves the selection unchanged.
            if (form.Saved)
            {
                RenderWarehouseStoragePlaces();
                ComboBoxWarehouseStoragePlace.SelectedItem = form.CurrentWarehouseStoragePlace;
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and swallowed, so the hosting form stays open.
            ex.Log();
        }
    }

    public void AugmentForm(ArticleInstance article)
    {
        _article = article;

        // Condition rows appear only for instance-managed, non-external articles that are neither
        // services nor facilities; for example, an external instance-managed article gets all five
        // rows collapsed.
        if (article.Summary.ManagementType == ArticleManagementType.Instance && !article.IsExternal
                                                                             && article.Summary.ArticleType !=
                                                                             ArticleType.Service
                                                                             && article.Summary.ArticleType !=
                                                                             ArticleType.Facilities)
        {
            IsAvailableGrid.Visibility = Visibility.Visible;
            IsBrokenGrid.Visibility = Visibility.Visible;
            RepairedByGrid.Visibility = Visibility.Visible;
            IsSecondHandGrid.Visibility = Visibility.Visible;
            RestrictToContainerGrid.Visibility = Visibility.Visible;
        }
        else
        {
            IsAvailableGrid.Visibility = Visibility.Collapsed;
            IsBrokenGrid.Visibility = Visibility.Collapsed;
            RepairedByGrid.Visibility = Visibility.Collapsed;
            IsSecondHandGrid.Visibility = Visibility.Collapsed;
            RestrictToContainerGrid.Visibility = Visibility.Collapsed;
        }

        //Facility is a service, but can be sent for repair
        if (article.Summary.ArticleType == ArticleType.Facilities)
        {
            // Applied after the block above, so a facility shows only the IsBroken row.
            IsBrokenGrid.Visibility = Visibility.Visible;

        }

        CheckBoxIsAvailable.IsChecked = _article.IsAvailable;

        // Selects the stored place only if it is in the rendered list, which needs Initialize to
        // have filled ItemsSource; otherwise the previous selection stays.
        if (article.WarehouseStoragePlace != null 
            && ComboBoxWarehouseStoragePlace.ItemsSource.Cast<object>().Contains(article.WarehouseStoragePlace))
        {
            ComboBoxWarehouseStoragePlace.SelectedItem = article.WarehouseStoragePlace;

        }


        CheckBoxIsBroken.IsChecked = _article.IsBroken;
        CheckBoxIsSecondHand.IsChecked = _article.IsSecondHand;
        DatePickerRepairedBy.SelectedDate = _article.RepairedByDate;
        CheckBoxRestrictToContainer.IsChecked = article.RestrictToContainer;
    }

    /// <summary>
    /// Accepts every input: nothing is added to builder and isSummary is not read.
    /// </summary>
    public bool IsValid(System.Text.StringBuilder builder, bool isSummary = false)
    {
        return true;
    }

    /// <summary>
    /// Copies every control value onto the given article, whether or not its row is visible.
    /// </summary>
    public void Save(ArticleInstance article)
    {
        article.IsAvailable = CheckBoxIsAvailable.IsChecked.Value;
        // A pending forced broken state wins over the check box once and is then cleared, so the
        // next save uses the check box again.
        if (article.ForceIsBroken)
        {
            article.IsBroken = true;
            article.ForceIsBroken = false;
        }
        else
        {
            article.IsBroken = CheckBoxIsBroken.IsChecked.Value;
        }
        article.RepairedByDate = DatePickerRepairedBy.SelectedDate;
        article.IsSecondHand = CheckBoxIsSecondHand.IsChecked.Value;
        article.RestrictToContainer = CheckBoxRestrictToContainer.IsChecked.Value;

        // SelectedItem is null when nothing is chosen, which differs from a set place and so also
        // leads to a transfer.
        var storagePlace = ComboBoxWarehouseStoragePlace.SelectedItem;

        // When the place changes, for example from place A to place B, a transfer with a stock
        // movement is created; reselecting the current place creates none.
        if(article.WarehouseStoragePlace!= storagePlace)
        {

            var storables = new List<IStorableBase>();
            // The movement comment joins the translated manual-change text with the current user's
            // name in parentheses.
            var transferItem = new IxriNo.DataWarehouse.Controller.Actions.ArticleTransferItem()
            {
                CreateStockMovement = true,
                SelectedArticles = new(){article},
                TargetStoragePlace = storagePlace,
                Comment = $"{_dataCollection.GetTranslation("ArticleDeliveryStatusHelperCommentManualChanges")} ({_dataCollection.CurrentUser.Username})",
            };

            // create stock movement
            IxriNo.DataWarehouse.Controller.Actions.ArticleTransferController.TransferInstanceArticle(transferItem, storables);

            // exclude the targeted article, the caller will handle it.
            storables.Remove(article);

            //store movement
            StoringProcessor.HandleStorable(storables);
        }
        // Assigned after the transfer, whose resulting storables have this article removed, so
        // storing the article itself is left to the caller.
        article.WarehouseStoragePlace = storagePlace;

    }

    /// <summary>
    /// Applies the same control values to every instance of the summary; with three instances, Save
    /// runs three times, and each instance whose place differs gets its own transfer.
    /// </summary>
    public void Save(ArticleSummary summary)
    {
        for (int i = 0; i < summary.ArticleInstances.Count; i++)
        {
            var item = summary.ArticleInstances[i];

            Save(item);
        }
    }

    #endregion
}
