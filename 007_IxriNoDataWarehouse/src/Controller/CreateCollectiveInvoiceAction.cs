/*
 * Merges the billable remainder of several confirmation processes into one new invoice process.
 * Validate requires confirmations of the same process type and customer. Execute builds the
 * invoice header from the first process and its best invoice recipient. It copies each position
 * with an unbilled charged amount, shifted into its own hundreds block, and can add a header and
 * subtotal for each shipping address. Positions, helpers and group rows go into StorablesToStore.
 * If nothing is left to bill, that list is cleared and no invoice is returned. Otherwise the
 * sources are connected to the invoice and marked fully billed.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class CreateCollectiveInvoiceAction : BasicExtractControllerAction<
        Process, Process>
    {
        public DataCollection DataCollection { get; set; }

        /// <summary>
        /// Collects new storables during Execute; it is cleared when nothing is left to bill.
        /// </summary>
        public List<IStorableBase> StorablesToStore { get; set; } = new List<IStorableBase>();

        public override void Execute()
        {
            ResultSet = new List<Process>();
            if (DataCollection.IxriNoSettings.GroupCollectiveInvoice)
            {
                // Sorting by shipping address and then delivery date puts processes with the same
                // address next to each other. The grouping below depends on this, because it
                // starts a new group whenever the address changes.
                ItemsSource = ItemsSource.OrderBy(i => i.ShippingAddressCompanyStreetCity2).ThenBy(i => i.DeliveryDate).ToList();
            }

            Process firstProcess = ItemsSource.FirstOrDefault();
            if (firstProcess != null)
            {
                // The header takes its type, client, currency, agent and project manager only from
                // the first process. Validate checks that all processes share type and customer.
                Process targetProcess = ProcessConvertController.CreateTargetProcess(firstProcess.ProcessType, ProcessVariation.Invoice, firstProcess.Client);
                Person sourcePerson = GetMostSuitablePerson(DataCollection, firstProcess);
                ProcessConvertController.SetPerson(targetProcess, sourcePerson);
                targetProcess.Currency = firstProcess.Currency;
                if (DataCollection.IxriNoSettings.AutomaticSetCustomerInvoiceEmailOnProcess)
                {
                    // Archive copies are looked up by their SourceHashcode so the live customer
                    // record supplies the invoice email.
                    Person debitorPerson = DataCollection.GetPerson(sourcePerson is IArchiveCopy ? ((IArchiveCopy)sourcePerson).SourceHashcode : sourcePerson.Hashcode, true);
                    if (!string.IsNullOrEmpty(debitorPerson.InvoiceEmail))
                    {
                        targetProcess.Person.Email = debitorPerson.InvoiceEmail;
                    }
                }
                targetProcess.SetAgent(firstProcess.Agent);
                targetProcess.SetProjectManager(firstProcess.ProjectManager);
                ProcessConvertController.SetPersonDefaults(targetProcess, targetProcess.Person);
                targetProcess.EventName = DataCollection.Configuration.TranslationCollection.GetTranslation("CollectiveInvoice");

                sourcePerson.ProcessTemplates = DataCollection.GetProcessTemplatesForOwnerHashcode(sourcePerson is IArchiveCopy ? ((IArchiveCopy)sourcePerson).SourceHashcode : sourcePerson.Hashcode);
                targetProcess.ProcessTemplates = new List<ProcessTemplate>();
                List<Template> clientTemplates = ClientController.GetTemplatesByClient(targetProcess.Client, true);
                // Only the customer's process templates that also belong to the invoice's client
                // are copied, each re-owned by the new process.
                foreach (ProcessTemplate pt in sourcePerson.ProcessTemplates.Where(pt => clientTemplates.Any((ct => ct.Hashcode == pt.TemplateHashcode))))
                {
                    ProcessTemplate targetPt = new ProcessTemplate();
                    targetPt.OwnerHashcode = targetProcess.Hashcode;
                    targetPt.TemplateHashcode = pt.TemplateHashcode;
                    targetProcess.ProcessTemplates.Add(targetPt);
                    DataCollection.CurrentInstance.ProcessTemplates.Add(targetPt);
                    StoringProcessor.HandleStorable(targetPt);
                }


                StorablesToStore.Add(targetProcess);

                // Each source process gets a block 100 positions wide. The value starts at -100 so
                // that the first increment gives block 0.
                int posShift = -100;
                bool skipGroup = true;
                bool anyPositionToBill = false;
                string currentShippingAddress = null;

                ControllerActionExecuter.Execute(this, ExecutionBehaviour, ErrorLevel,
                    delegate (Process data)
                    {
                        // A group boundary is only drawn when the address changes between two
                        // processes. The first process and repeated addresses skip the closing
                        // rows. For addresses A, A, B the first gets block 0, the second block
                        // 100, and the third closes A's group at 194–196 and opens B's at 197–199
                        // in block 200.
                        if (currentShippingAddress == null || currentShippingAddress == data.ShippingAddressCompanyStreetCity2)
                        {
                            skipGroup = true;
                        }
                        else
                        {
                            skipGroup = false;
                        }
                        // Closing rows use the previous block's shift, before the increment below.
                        GroupingPositionsEnd(targetProcess, currentShippingAddress, posShift, skipGroup);
                        posShift += 100;
                        // The first process always opens a group header, even though it had no
                        // group to close.
                        if (currentShippingAddress == null)
                        {
                            skipGroup = false;
                        }

                        currentShippingAddress = data.ShippingAddressCompanyStreetCity2;
                        GroupingPositionsStart(targetProcess, currentShippingAddress, posShift, skipGroup);
                        List<ArticleDeliveryStatusHelper> helpers = ArticleDeliveryController.CreateArticleDeliveryStatusHelperForRootProcess(DataCollection, data);
                        foreach (Position position in data.Positions)
                        {
                            if (position.IsChargedEffective)
                            {
                                // Only the part not yet billed is invoiced. For example, charged
                                // 10 with helpers showing 4 already billed gives 6; a result of 0
                                // adds no position.
                                decimal amount = position.ChargedAmount - helpers.Where(s => s.PositionHashcode == position.Hashcode).Sum(s => s.BilledQuantity);
                                if (amount != 0)
                                {
                                    // The copy keeps its own Pos plus the block shift, so
                                    // positions from different processes do not collide.
                                    Position targetPosition = ProcessConvertController.CreateTargetPosition(position);
                                    targetPosition.Process = targetProcess;
                                    targetPosition.Pos += posShift;
                                    targetProcess.Positions.Add(targetPosition);
                                    anyPositionToBill = true;
                                    StorablesToStore.Add(targetPosition);

                                    // Records the amount billed by this invoice against the source
                                    // position.
                                    ArticleDeliveryStatusHelper targetHelper = ProcessConvertController.CreateInvoiceStatusHelper(position, targetPosition, amount);
                                    StorablesToStore.Add(targetHelper);
                                }
                            }
                        }

                    });

                // Closes the last address group. skipGroup is false here, so the footer is added
                // whenever grouping is on.
                GroupingPositionsEnd(targetProcess, currentShippingAddress, posShift, false);


                // Date and delivery date both come from today, passed through the configured
                // collective-invoice delivery date setting.
                targetProcess.DeliveryDate = DateTimeController.ValidateDate(DateTime.Today, DataCollection.IxriNoSettings.CollectiveInvoiceDeliveryDate);
                targetProcess.Date = DateTimeController.ValidateDate(DateTime.Today, DataCollection.IxriNoSettings.CollectiveInvoiceDeliveryDate);

                // ResultSet stays empty and nothing collected in StorablesToStore is kept.
                if (!anyPositionToBill)
                {
                    StorablesToStore.Clear();
                    return;
                }

                Position.CalculatePositionDisplayIndex(DataCollection.Configuration, targetProcess.Positions);

                if (targetProcess.ProcessType == ProcessType.RentalProcess || targetProcess.ProcessType == ProcessType.InstallationProcess)
                {
                    targetProcess.WorkingDays = WorkingDay.GetWorkingDaysForProcessFromPositions(DataCollection.Configuration, DataCollection.Client, targetProcess.Positions);
                }

                // Each source confirmation is linked to the invoice and its invoiced totals are
                // set to its precalculated totals, so it counts as completely billed.
                foreach (Process process in ItemsSource)
                {
                    OrderConnectionController.Connect(DataCollection, process, targetProcess, ProcessNodeConnectionType.Invoice);

                    process.TotalInvoicedNetPrecalculated = process.SubtotalDiscountedPrecalculated;
                    process.TotalInvoicedGrossPrecalculated = process.TotalPrecalculated;
                    process.FullyBilled = true;

                }

                StoringProcessor.HandleStorable(ItemsSource);
                ResultSet.Add(targetProcess);
                // The identifier is created only after positions, dates and connections are set.
                ProcessConvertController.CreateIdentifier(targetProcess);
                DataCollection.CurrentInstance.Processes.AddUnique(targetProcess);
                ProcessController.UpdatePriceInfo(DataCollection, targetProcess);
            }
        }

        /// <summary>
        /// Closes an address group with an empty line, a subtotal labelled with the address and a
        /// separator line. These are placed at shift+94, +95 and +96, above the positions of that
        /// block. It does nothing when grouping is off or skipGroup is true.
        /// </summary>
        private void GroupingPositionsEnd(Process targetProcess, string shippingAddress, int posShift, bool skipGroup)
        {
            if (DataCollection.IxriNoSettings.GroupCollectiveInvoice && skipGroup == false)
            {
                var emptyLinePosition = PositionController.CreateAddPositionText(DataCollection, "", DataCollection.IxriNoSettings.HeadlineTextSetting, true);
                emptyLinePosition.Pos = posShift + 94;
                emptyLinePosition.Process = targetProcess;
                targetProcess.Positions.Add(emptyLinePosition);
                StorablesToStore.Add(emptyLinePosition);

                var subtotalPosition = PositionController.CreateAddPositionSubtotal(DataCollection, shippingAddress, DataCollection.IxriNoSettings.SubtotalTextSetting, true);
                subtotalPosition.Pos = posShift + 95;
                subtotalPosition.Process = targetProcess;
                targetProcess.Positions.Add(subtotalPosition);
                StorablesToStore.Add(subtotalPosition);

                var linePosition = PositionController.CreateAddPositionLine(DataCollection);
                linePosition.Pos = posShift + 96;
                linePosition.Process = targetProcess;
                targetProcess.Positions.Add(linePosition);
                StorablesToStore.Add(linePosition);
            }
        }

        /// <summary>
        /// Opens an address group with a delivery-address headline, the address text and an empty
        /// line. These go at shift-3, -2 and -1, just before the block's positions. It does nothing
        /// when grouping is off or skipGroup is true.
        /// </summary>
        private void GroupingPositionsStart(Process targetProcess, string shippingAddress, int posShift, bool skipGroup)
        {
            if (DataCollection.IxriNoSettings.GroupCollectiveInvoice && skipGroup == false)
            {
                var headlinePosition = PositionController.CreateAddPositionText(DataCollection, DataCollection.Configuration.TranslationCollection.GetTranslation("DeliveryAddress"), DataCollection.IxriNoSettings.HeadlineTextSetting, true);
                headlinePosition.Pos = posShift - 3;
                headlinePosition.Process = targetProcess;
                targetProcess.Positions.Add(headlinePosition);
                StorablesToStore.Add(headlinePosition);

                var shippingAddressPosition = PositionController.CreateAddPositionText(DataCollection, shippingAddress, DataCollection.IxriNoSettings.HeadlineTextSetting, true);
                shippingAddressPosition.Pos = posShift - 2;
                shippingAddressPosition.Process = targetProcess;
                targetProcess.Positions.Add(shippingAddressPosition);
                StorablesToStore.Add(shippingAddressPosition);

                var emptyLinePosition = PositionController.CreateAddPositionText(DataCollection, "", DataCollection.IxriNoSettings.HeadlineTextSetting, true);
                emptyLinePosition.Pos = posShift - 1;
                emptyLinePosition.Process = targetProcess;
                targetProcess.Positions.Add(emptyLinePosition);
                StorablesToStore.Add(emptyLinePosition);
            }
        }

        /// <summary>
        /// Picks the invoice recipient: the alternative invoice recipient if one is set, otherwise
        /// the process person. If that account number has a master, it is replaced by the first
        /// customer with the same account number marked as master account.
        /// </summary>
        public static Person GetMostSuitablePerson(DataCollection dataCollection, Process process)
        {
            Person mostSuitablePerson = process.AlternativeInvoiceRecipient;
            if (mostSuitablePerson == null)
            {
                mostSuitablePerson = process.Person;
            }

            if (PersonController.CheckIfDebtorNumberHasMaster(dataCollection, mostSuitablePerson.AccountNumber))
            {
                mostSuitablePerson = dataCollection.PersonCustomer.Where(c => c.AccountNumber == mostSuitablePerson.AccountNumber && c.IsMasterAccount).FirstOrDefault();
            }

            return mostSuitablePerson;

        }


        public override void Validate()
        {
            // Every selected process must be a confirmation.
            if (ItemsSource.Any(p => p.ProcessVariation != ProcessVariation.Confirmation))
            {
                ValidationErrors.Add(new ControllerActionError(Controller.ErrorLevel.Error,
                        LogTarget.User, null,
                        DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageAllProcessesMustBeConfirmation")));
            }

            Process firstProcess = ItemsSource.FirstOrDefault();
            if (firstProcess != null)
            {
                // Every process must have the same process type as the first.
                if (ItemsSource.Any(p => p.ProcessType != firstProcess.ProcessType))
                {
                    ValidationErrors.Add(new ControllerActionError(Controller.ErrorLevel.Error,
                        LogTarget.User, null,
                        DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageAllProcessesSameProcessType")));
                }
                // The customer is compared through the first process's invoice recipient.
                var firstPerson = firstProcess.AlternativeInvoiceRecipient ?? firstProcess.Person;

                // An error is raised only if some recipient's SourceHashcode differs and some
                // person's account number also differs from the first. Processes with different
                // recipients but a shared account number therefore pass.
                if (ItemsSource.Any(p => p.AlternativeInvoiceRecipient != null && p.AlternativeInvoiceRecipient.SourceHashcode != firstPerson.SourceHashcode
                    || p.AlternativeInvoiceRecipient == null && p.Person.SourceHashcode != firstPerson.SourceHashcode)
                    && ItemsSource.Any(p => p.Person.AccountNumber != firstPerson.AccountNumber)
                    )
                {
                    ValidationErrors.Add(new ControllerActionError(Controller.ErrorLevel.Error,
                        LogTarget.User, null,
                        DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageAllProcessesSameCustomer")));

                }
            }
            else
            {
                // An empty selection produces this single error.
                ValidationErrors.Add(new ControllerActionError(Controller.ErrorLevel.Error,
                        LogTarget.User, null,
                        DataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoConfirmationSelected")));
            }




        }
    }

}
