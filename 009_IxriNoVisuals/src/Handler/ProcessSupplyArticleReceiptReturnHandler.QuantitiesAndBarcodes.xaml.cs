/*
 * Books articles from the positions of source processes into target warehouse storage places,
 * working on a shared list of ArticleDeliveryStatusHelper positions (_articleStatusList) and their
 * WarehouseStoragePlaceArticle rows. Selecting a position in DataGridPositions rebuilds the row
 * grid with columns for either single instances or counted quantities, and selecting a row there
 * fills the serial grid. Scanned codes, typed quantities, checkboxes and the automatic retrieval
 * button write selected quantities and storage places into those shared objects, and the grids are
 * then refreshed to show the new values. Condition and mileage commands open dialogs for the
 * selected instance, and new conditions are kept in _preCreatedArticleConditions.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models.Enum;


namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessSupplyArticleReceiptReturnHandler.xaml
    /// </summary>
    public partial class ProcessSupplyArticleReceiptReturnHandler : Window
    {
        /// <summary>
        /// Clamps a typed quantity to what may come back for the source process type and writes the
        /// result to both the row and its position. Rental, installation, manufacturing, selling
        /// and supplied service processes allow DeliveredQuantity minus RetrievedQuantity; charter,
        /// purchase and bought service processes also add WantedQuantity. Example, purchase: wanted
        /// 10, delivered 3, retrieved 1, entered 15 gives min(15, 12) = 12, which the wanted cap
        /// then lowers to 10. Example, rental: delivered 5, retrieved 2, entered 4 gives 3. Any
        /// other process type throws.
        /// </summary>
        private decimal SetEnteredQuantityToWarehouseStoragePlace(ArticleDeliveryStatusHelper currentStatus, WarehouseStoragePlaceArticle warehouseStoragePlaceArticle, decimal enteredQuantity)
        {
            decimal tempQuantityInDatabase;

            // if rental backflow or installation or production or sell then all that is out can return
            if (SourceProcess.ProcessType == ProcessType.RentalProcess ||
                SourceProcess.ProcessType == ProcessType.InstallationProcess ||
                SourceProcess.ProcessType == ProcessType.ManufacturingProcess ||
                SourceProcess.ProcessType == ProcessType.SellingProcess)
            {
                 tempQuantityInDatabase = Math.Min(enteredQuantity, currentStatus.DeliveredQuantity - currentStatus.RetrievedQuantity);
            } // if supply or buy then all that is out + the wanted quantity can return
            else if (SourceProcess.ProcessType == ProcessType.CharterProcess ||
                     SourceProcess.ProcessType == ProcessType.PurchaseProcess)
            {
                tempQuantityInDatabase = Math.Min(enteredQuantity, currentStatus.WantedQuantity + currentStatus.DeliveredQuantity - currentStatus.RetrievedQuantity);
            }
            else if (SourceProcess.ProcessType == ProcessType.ServiceProcess && SourceProcess.ProgressPrecalculated.HasFlag(ProcessProgress.InstancesSupplied))
            {
                tempQuantityInDatabase = Math.Min(enteredQuantity, currentStatus.DeliveredQuantity - currentStatus.RetrievedQuantity);
                // if service return then all that is out can come back
            }
            else if (SourceProcess.ProcessType == ProcessType.ServiceProcess && SourceProcess.ProgressPrecalculated.HasFlag(ProcessProgress.InstancesBought))
            {
                tempQuantityInDatabase = Math.Min(enteredQuantity, currentStatus.WantedQuantity + currentStatus.DeliveredQuantity - currentStatus.RetrievedQuantity);
            }
            else
            {
                throw new Exception("Dieser Vorgangstyp wurde noch nicht implementiert.");
            }

            // Math.Round with no mode rounds halves to the even neighbour, so 2.5 becomes 2 and
            // 3.5 becomes 4. Rounding happens before the wanted cap and the zero floor below.
            if(currentStatus.Summary != null && !currentStatus.Summary.CanUseDecimalQuantities())
            {
                tempQuantityInDatabase = Math.Round(tempQuantityInDatabase);
            }

            // This cap runs after every branch, so it also limits the charter and purchase
            // results, which may exceed WantedQuantity.
            if (tempQuantityInDatabase > currentStatus.WantedQuantity)
            {
                tempQuantityInDatabase = currentStatus.WantedQuantity;
            }

            // The per-type limit goes negative when RetrievedQuantity exceeds DeliveredQuantity,
            // for example delivered 2, retrieved 3 in a rental; such results become 0.
            if(tempQuantityInDatabase < 0)
            {
                tempQuantityInDatabase = 0;
            }

            warehouseStoragePlaceArticle.SelectedQuantity = tempQuantityInDatabase;
            currentStatus.SelectedQuantity = tempQuantityInDatabase;
            // The clamped value is returned so the caller can show what was actually stored
            // instead of what was typed.
            return tempQuantityInDatabase;
        }


        /// <summary>
        /// Handles both checking and unchecking a receipt checkbox. It sets the position's selected
        /// quantity to the number of checked instance rows, then assigns a storage place to the
        /// grid's selected row: its TempTargetStoragePlace if set, otherwise the place chosen in
        /// the barcode target combo box.
        /// </summary>
        private void Checkbox_Changed(object sender, RoutedEventArgs e)
        {
            var currentStatus = (ArticleDeliveryStatusHelper)DataGridPositions.SelectedItem;
            var selectedQuantity = currentStatus.WarehouseStoragePlaceArticles.Count(w => w.IsSelected);

            if (currentStatus.SelectedQuantity != selectedQuantity)
            {
                currentStatus.SelectedQuantity = selectedQuantity;
            }

            var wspa = (WarehouseStoragePlaceArticle)DataGridWarehouseStoragePlaceArticles.SelectedItem;

            if(wspa != null)
            {
                if (wspa.TempTargetStoragePlace != null)
                {
                    wspa.WarehouseStoragePlace = wspa.TempTargetStoragePlace;
                }
                else
                {
                    wspa.WarehouseStoragePlace = BarcodeTargetWarehouseStoragePlaceComboBox.SelectedItem;
                }
             }
        }


        /// <summary>
        /// Rebuilds the row grid for the newly selected position and decides which rows it shows
        /// and whether they can be edited. Instance positions get a checkbox per instance plus
        /// serial, scan code, place and mileage columns; other positions get one editable quantity
        /// column that is checked by QuantityLostFocus. Afterwards it sets serial panel visibility,
        /// fills defaults on instance rows, binds or clears the row source, and preselects the
        /// barcode target place.
        /// </summary>
        private void DataGridArticles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var status = (ArticleDeliveryStatusHelper)DataGridPositions.SelectedItem;
            // Columns are cleared before the null check, so with no selected position the grid is
            // left without columns.
            DataGridWarehouseStoragePlaceArticles.Columns.Clear();
            if (status != null)
            {
                if (status.InstanceEnabled)
                {
                    var gridArticleNumber = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridArticleNumber"),
                        "ArticleInstance.ArticleNumber");
                    var gridSerialNumber = DataGridFactory.CreateTextBoxColumn(
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSerialNumber"),
                        nameof(WarehouseStoragePlaceArticle.TempSerialNumber)
                        , TextBoxSerial_LostFocus,
                        nameof(WarehouseStoragePlaceArticle.IsSelectable),
                        null, null, null, null, null, UpdateSourceTrigger.PropertyChanged);
                    var gridConfirmReceipt = DataGridFactory.CreateCheckBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridConfirmReceipt"),
                                                                                 nameof(WarehouseStoragePlaceArticle.IsSelected), nameof(WarehouseStoragePlaceArticle.IsSelectable),
                                                                                 Checkbox_Changed, Checkbox_Changed);
                    var gridScanCodes = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridScanCodes"),
                        "ArticleInstance.ScanCodesColumn");
                    var gridDefaultWarehouseStoragePlace = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridDefaultStoragePlace"),
                        "ArticleInstance.DefaultWarehouseStoragePlace");

                    var columnWarehouseStoragePlace = DataGridFactory.CreateBoundTemplateColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridTargetStoragePlace"),
                        "DataGridTemplateColumnReceiptTargetStoragePlace");

                    var columnMileage = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridMileage"), "ArticleInstance.Mileage");

                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridConfirmReceipt);

                    // Rows of the article types TRANSPORT and CREW get no broken flag column.
                    if (status.Summary.ArticleType.Value != "TRANSPORT" && status.Summary.ArticleType.Value != "CREW")
                    {
                        var gridIsBroken = DataGridFactory.CreateCheckBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsBroken"),
                                                                                 "IsBroken");
                        DataGridWarehouseStoragePlaceArticles.Columns.Add(gridIsBroken);
                    }

                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridArticleNumber);
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridSerialNumber);
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridScanCodes);
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridDefaultWarehouseStoragePlace);
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(columnWarehouseStoragePlace);
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(columnMileage);
                }
                else
                {
                    var gridConfirmReceiptQuantity = DataGridFactory.CreateTextBoxColumn(
                                                                                         _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDeliveryQuantity"),
                                                                                         nameof(WarehouseStoragePlaceArticle.SelectedQuantity),
                                                                                         QuantityLostFocus,
                                                                                         nameof(
                                                                                             WarehouseStoragePlaceArticle.IsSelectable));

                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridConfirmReceiptQuantity);

                    var gridArticleNumber = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridArticleNumber"),
                                                                                    "ArticleSummary.ArticleNumber");

                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridArticleNumber);

                    var gridScanCodes = DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridScanCodes"),
                                                                                    "ArticleSummary.ScanCodesColumn");
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridScanCodes);

                    
                
                    var gridDefaultStoragePlace = DataGridFactory.CreateTextColumn(
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDefaultStoragePlace"), "ArticleSummary.DefaultWarehouseStoragePlace");
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridDefaultStoragePlace);

                    // The position's target place is worked out only once and then kept, so a
                    // place chosen earlier stays on later selections.
                    if(status.TargetWarehouseStoragePlace == null)
                    {
                        status.TargetWarehouseStoragePlace = ArticleDeliveryController.GetBestMatchingWarehouseStoragePlaceForReceiptReturn(_dataCollection, null, status);
                    }

                    // Only rows that have no storage place yet receive the position's target
                    // place; rows with a place keep it.
                    status.WarehouseStoragePlaceArticles.ForEach(wspa => wspa.WarehouseStoragePlace = wspa.WarehouseStoragePlace == null ? status.TargetWarehouseStoragePlace : wspa.WarehouseStoragePlace);

                    var gridWarehouseStoragePlace = DataGridFactory.CreateBoundTemplateColumn(
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("GridTargetStoragePlace"), "DataGridTemplateColumnReturnHandlerComboBox");
                    DataGridWarehouseStoragePlaceArticles.Columns.Add(gridWarehouseStoragePlace);
                }


                // The serial panel and the select-all checkbox are shown only for mass articles
                // that use serials.
                if (status.Summary != null && status.Summary.ManagementType == ArticleManagementType.MassArticle && status.Summary.UseSerials)
                {
                    StackPanelSerials.Visibility = Visibility.Visible;
                    CheckBoxSelectAllSerials.Visibility = Visibility.Visible;
                }
                else
                {
                    StackPanelSerials.Visibility = Visibility.Collapsed;
                    CheckBoxSelectAllSerials.Visibility = Visibility.Collapsed;
                }

                // Entering new serials by barcode is offered only when the target process type is
                // PURCHASEPROCESS.
                if (status.Summary != null && status.Summary.ManagementType == ArticleManagementType.MassArticle && status.Summary.UseSerials && TargetProcess.ProcessType.Value == "PURCHASEPROCESS")
                {
                    BarcodeInputSerials.Visibility = Visibility.Visible;
                }
                else
                {
                    BarcodeInputSerials.Visibility = Visibility.Collapsed;
                }


                // Rows are shown only when there are any, a summary exists, and the article is not
                // a container unless it is an offset container; otherwise the grid is emptied and
                // disabled.
                if (status.WarehouseStoragePlaceArticles != null && status.WarehouseStoragePlaceArticles.Count > 0 && status.Summary != null &&
                    (status.Summary.ArticleVariation != ArticleVariation.Container || status.Summary.IsOffsetContainer))
                {
                    if (status.Summary.ManagementType == ArticleManagementType.Instance )
                    {
                        foreach (WarehouseStoragePlaceArticle wspa in status.WarehouseStoragePlaceArticles)
                        {
                            if (wspa.ArticleInstance != null)
                            {
                                // The instance's own broken flag always wins; the row's flag is
                                // kept only while the row is selectable. Example: instance not
                                // broken, row marked broken but not selectable gives false.
                                wspa.IsBroken = wspa.ArticleInstance.IsBroken || (wspa.IsBroken && wspa.IsSelectable);
                                // Rows without a TempTargetStoragePlace get their place recomputed
                                // each time the position is selected, which replaces a place set
                                // earlier by Checkbox_Changed.
                                if(wspa.TempTargetStoragePlace == null)
                                {
                                    wspa.WarehouseStoragePlace = ArticleDeliveryController.GetBestMatchingWarehouseStoragePlaceForReceiptReturn(_dataCollection, wspa, status);
                                }
                                // The serial number box starts from the instance's serial only
                                // when nothing has been typed yet, so typed serials survive a
                                // reselection.
                                if(String.IsNullOrEmpty(wspa.TempSerialNumber))
                                {
                                    wspa.TempSerialNumber = wspa.ArticleInstance.SerialNumber;
                                }
                            }
                        }
                    }
                
                    DataGridWarehouseStoragePlaceArticles.IsEnabled = true;
                    DataGridWarehouseStoragePlaceArticles.ItemsSource = status.WarehouseStoragePlaceArticles;
                }
                else
                {
                    DataGridWarehouseStoragePlaceArticles.ItemsSource = null;
                    DataGridWarehouseStoragePlaceArticles.IsEnabled = false; 
                }

                // This runs after the enabling above, so helper and configurable positions stay
                // read-only even when they have rows.
                if ((status.IsHelperPosition || status.Position.IsConfigurable))
                {
                    DataGridWarehouseStoragePlaceArticles.IsEnabled = false;
                }

                // The barcode target place is reset to the position's best match on every
                // selection, overriding a manual choice in that combo box.
                BarcodeTargetWarehouseStoragePlaceComboBox.SelectedItem = ArticleDeliveryController.GetBestMatchingWarehouseStoragePlaceForReceiptReturn(_dataCollection, null, status);
            }
        }


        /// <summary>
        /// Shows the serial selectors of the selected row in the serial grid. If the row has no
        /// selector list, the serial grid keeps what it showed before.
        /// </summary>
        private void DataGridWarehouseStoragePlaceArticles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (DataGridWarehouseStoragePlaceArticles.SelectedItem != null)
                {
                    var placeArticle = (WarehouseStoragePlaceArticle)DataGridWarehouseStoragePlaceArticles.SelectedItem;
                    var status = (ArticleDeliveryStatusHelper)DataGridPositions.SelectedItem;

                    if (placeArticle != null && placeArticle.SerialSelectors != null)
                    {
                        DataGridSerials.ItemsSource = placeArticle.SerialSelectors;
                        // Refresh makes the grid re-read the list, so serials added to it since it
                        // was last shown appear.
                        DataGridSerials.Items.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Opens the condition dialog for the selected row's instance. A condition saved earlier in
        /// this window for the same instance is passed back in so it can be edited further; a newly
        /// saved condition is stored under the instance after the dialog closes.
        /// </summary>
        private void CommandEditArticleCondition_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridWarehouseStoragePlaceArticles.SelectedItem != null)
                {
                    var tempPlaceArticle = DataGridWarehouseStoragePlaceArticles.SelectedItem as WarehouseStoragePlaceArticle;
                    if (tempPlaceArticle != null && tempPlaceArticle.ArticleInstance != null)
                    {
                        ArticleConditionHandler dialogue;
                        // When the lookup fails, ac is null, which the check after the dialog uses
                        // to tell a new condition from an edited one.
                        if (_preCreatedArticleConditions.TryGetValue(tempPlaceArticle.ArticleInstance, out ArticleCondition ac))
                        {
                            dialogue = new ArticleConditionHandler(DataWarehouse.Controller.Di.Get<Models.IProcessHandlerManager>(), _dataCollection, tempPlaceArticle.ArticleInstance, ac);
                        }
                        else
                        {
                            dialogue = new ArticleConditionHandler(DataWarehouse.Controller.Di.Get<Models.IProcessHandlerManager>(), _dataCollection, tempPlaceArticle.ArticleInstance);
                        }

                        dialogue.Owner = _owner;
                        dialogue.HideProcessSelection();

                        dialogue.ShowDialog();

                        // Only new conditions are added; an edited one is already in the
                        // dictionary, and adding the same key again would throw.
                        if(dialogue.Saved && ac == null)
                        {
                            _preCreatedArticleConditions.Add(tempPlaceArticle.ArticleInstance, dialogue.ArticleCondition);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Opens the mileage surcharge dialog for the selected position and the instance of the
        /// selected row. It does nothing unless a position, a row with an instance, and that
        /// position's Position are all present.
        /// </summary>
        private void CommandEditMileage_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if(DataGridPositions.SelectedItem != null && DataGridPositions.SelectedItem is ArticleDeliveryStatusHelper && DataGridWarehouseStoragePlaceArticles.SelectedItem != null)
                {
                    var tempPlaceArticle = DataGridWarehouseStoragePlaceArticles.SelectedItem as WarehouseStoragePlaceArticle;
                    if (tempPlaceArticle != null && tempPlaceArticle.ArticleInstance != null)
                    {
                        var pos = ((ArticleDeliveryStatusHelper)DataGridPositions.SelectedItem).Position;
                        if(pos != null)
                        {
                            ProcessUIController.DialogeCalculateSurchagePercentForMileageDifference(_dataCollection, _owner, pos, tempPlaceArticle.ArticleInstance);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Removes a serial from the selected row, but only one that is not stored yet, such as a
        /// serial entered through the barcode serial input; stored serials cannot be removed here.
        /// </summary>
        private void CommandRemoveNewSerial_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (DataGridSerials.SelectedItem is SelectionHelper<Serial> serialSelectorTemp)
                {
                    var serialTemp = serialSelectorTemp.Content;
                    if (!serialTemp.IsStored)
                    {
                        var placeArticle = DataGridWarehouseStoragePlaceArticles.SelectedItem as WarehouseStoragePlaceArticle;
                        placeArticle.SerialSelectors.Remove(serialSelectorTemp);
                        DataGridSerials.Items.Refresh();
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Lets the controller book every position in _articleStatusList at once into the barcode
        /// target place, then refreshes all three grids so they show the changed values.
        /// </summary>
        private void ButtonAutomaticRetreival_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleDeliveryController.TryFullRetreival(_dataCollection, _articleStatusList, BarcodeTargetWarehouseStoragePlaceComboBox.SelectedItem, true);

                DataGridPositions.Items.Refresh();
                DataGridSerials.Items.Refresh();
                DataGridWarehouseStoragePlaceArticles.Items.Refresh();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Runs the same full retrieval with the last argument false and returns its result. An
        /// exception is logged and the method returns false.
        /// </summary>
        public bool AutomaticReceival()
        {
            var ret = false;
            try
            {
                ret = ArticleDeliveryController.TryFullRetreival(_dataCollection, _articleStatusList, BarcodeTargetWarehouseStoragePlaceComboBox.SelectedItem, false);
            }
            catch (Exception ex)
            {
                ex.Log();
            }

            return ret;
        }


        /// <summary>
        /// Adds a typed or scanned serial to the selected row after ArticleController accepts it
        /// for the row's article summary. The new serial takes the row's storage place and that
        /// place's hashcode (null when no place is set), and it is added already selected. The
        /// input is cleared only on success; a rejected serial shows the already-exists message and
        /// keeps the text.
        /// </summary>
        private void BarcodeInputSerials_EnterText(BarcodeInputUserControl sender, string serialNumber, decimal countLeft)
        {
            try
            {
                if (!string.IsNullOrEmpty(serialNumber) && DataGridWarehouseStoragePlaceArticles.SelectedItem != null)
                {
                    var placeArticle = DataGridWarehouseStoragePlaceArticles.SelectedItem as WarehouseStoragePlaceArticle;
                    if (ArticleController.ValidateArticleSerialNumber(_dataCollection, serialNumber, placeArticle.ArticleSummary))
                    {
                        var serial = new Serial();
                        serial.WarehouseStoragePlace = placeArticle.WarehouseStoragePlace;
                        serial.WarehouseStoragePlaceHashcode = placeArticle.WarehouseStoragePlace?.Hashcode;
                        serial.SerialNumber = serialNumber;
                        serial.Summary = placeArticle.ArticleSummary;
                        placeArticle.SerialSelectors.Add(new SelectionHelper<Serial> { IsSelected = true, Content = serial });

                        DataGridSerials.Items.Refresh();

                        sender.Clear();
                    }
                    else
                    {
                        PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageSerialNumberAlreadyExists"));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Books a scanned code against the open positions. It first consumes the scanned count
        /// from positions that are already listed, then passes any remainder, or the whole count if
        /// nothing matched, to SearchScanCodeAndAddProcess. The input is cleared only when the full
        /// count was booked; a partial match shows the not-enough message and no match shows the
        /// not-found message.
        /// </summary>
        private void HandleBarcodeInputPieces(BarcodeInputUserControl sender, string scanCode, decimal countLeft)
        {
            if (string.IsNullOrWhiteSpace(scanCode))
            {
                return;
            }

            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                var found = FindArticleDeliveryStatusHelperAndRetriveQuantityByScanCode(scanCode, ref countLeft);
                // Equivalent to not found or count remaining. Example: a count of 5 against
                // positions that can take 3 leaves 2, so the search below runs with 2.
                if(!found || (found  && countLeft != 0)) 
                {
                   // The call is placed before || found so it runs even when an earlier position
                   // already matched.
                   found = SearchScanCodeAndAddProcess(scanCode, ref countLeft) || found;
                }
                if (_dataCollection.Configuration.PlaySounds)
                {
                    if (found)
                    {
                        System.Media.SystemSounds.Exclamation.Play();
                    }
                    else
                    {
                        System.Media.SystemSounds.Beep.Play();
                    }
                }


                DataGridWarehouseStoragePlaceArticles.Items.Refresh();


                // The splash screen is stopped before the dialogs so it cannot cover them; the
                // finally block stops it again when an exception skips this line.
                SplashScreenFactory.StopSplashScreen(true, this);
                if (found && countLeft == 0)
                {
                    sender.Clear();
                }
                else if(found && countLeft != 0)
                {
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNotEnoughArticlesFoundInReceiptNote"),_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleNotFoundHeadline"));
                
                }
                else
                {
                    PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleNotFoundforRetreival"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleNotFoundHeadline"));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true, this);
            }
        }


        /// <summary>
        /// Walks the positions in list order and lets each take part of the scanned count through
        /// the shared ref countLeft. Example: count 4, the first matching position takes 1 and the
        /// second takes 3; countLeft reaches 0 at the second, which is then selected and ends the
        /// loop. If the list ends with count left, the selection is unchanged and the caller
        /// receives the remainder.
        /// </summary>
        private bool FindArticleDeliveryStatusHelperAndRetriveQuantityByScanCode(string scanCode, ref decimal countLeft)
        {
            var found = false;
            foreach (ArticleDeliveryStatusHelper adsh in _articleStatusList)
            {
                
                // found stays true once any position tried has matched. A match only selects its
                // process and position when it used up the whole count.
                found = this.RetrieveQuantity(adsh, ref countLeft, scanCode) || found;
                if (found && countLeft == 0)
                {
                    // FirstOrDefault yields null when no process has the position's root hashcode,
                    // which clears the process selection.
                    ListViewProcesses.SelectedItem = _allSourceProcesses.FirstOrDefault(p => p.RootProcessHashcode == adsh.RootProcessHashcode);
                    DataGridPositions.SelectedItem = adsh;
                    break;
                }
            }

            return found;
        }


        /// <summary>
        /// Applies the number typed in the quantity field to the selected position without a scan
        /// code. Any count the position cannot take is dropped, and the field is reset to 0 after
        /// every try that does not throw.
        /// </summary>
        private void QuantityRetreivalButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var countLeft = (decimal)QuantityRetreivalNumeric.FloatValue;
                var currentStatus = (ArticleDeliveryStatusHelper)DataGridPositions.SelectedItem;
                RetrieveQuantity(currentStatus, ref countLeft);

                DataGridWarehouseStoragePlaceArticles.Items.Refresh();
                QuantityRetreivalNumeric.NumValue = 0;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
