/*
 * Static helpers that build the target side of a process conversion: a new unstored process,
 * copied positions, and delivery or invoice status helpers for the copied positions. They also
 * fill in a process's person, shipping, payment and terms defaults and its document identifier.
 * Person lookups go through DataCollection.CurrentInstance and map an IArchiveCopy back to its
 * SourceHashcode, so data comes from the current person record and not from the archived copy.
 * SetPerson, SetPersonDefaults and CreateIdentifier read ProcessType and ProcessVariation, and
 * CreateIdentifier also reads Client, so the process needs those set first, as CreateTargetProcess
 * does.
 */
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using ProcessType = IxriNo.DataWarehouse.Models.Enum.ProcessType;
using ProcessVariation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation;

namespace IxriNo.DataWarehouse.Controller
{
    public static class ProcessConvertController
    {
        /// <summary>
        /// The new process is flagged as loaded but not stored, and Date takes the local current
        /// time at creation.
        /// </summary>
        public static Process CreateTargetProcess(ProcessType processType, ProcessVariation targetVariation, Client client) //TargetProcess 
        {
            return new Process
            {
                IsStored = false,
                IsLoaded = true,
                ProcessVariation = targetVariation,
                ProcessType = processType,
                Date = DateTime.Now,
                Client = client,
            };
        }

        public static Position CreateTargetPosition(Position position)
        {
            Position targetPosition = new Position();
            // The source is cloned into a freshly constructed Position through the ref parameter.
            // IsLoaded is set afterwards, so the copy is marked loaded whatever the source held.
            position.Clone(ref targetPosition);
            targetPosition.IsLoaded = true;
            return targetPosition;
        }

        /// <summary>
        /// Establishes all paymentterms, etc. for a persondefaultaddress
        /// </summary>
        /// <param name="process"></param>
        /// <param name="person"></param>
        public static void SetPersonDefaults(Process process, Person person)
        {
            // Shipping, return shipping, payment and terms are each looked up on the resolved
            // person for the process's type and variation, then set on the process in that order.
            Person targetPerson = DataCollection.CurrentInstance.GetPerson(person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : person.Hashcode);
            process.SetShipping(targetPerson.GetShippingForProcessType(process?.ProcessType, process?.ProcessVariation));
            process.SetShippingReturn(targetPerson.GetShippingReturnForProcessType(process?.ProcessType, process?.ProcessVariation));
            process.SetPayment(targetPerson.GetPaymentForProcessType(process?.ProcessType, process?.ProcessVariation));
            process.SetTerms(targetPerson.GetTermsForProcessType(process?.ProcessType, process?.ProcessVariation));
        }

        /// <summary>
        /// Assigns the document number with which prozess was created.
        /// </summary>
        /// <param name="process"></param>
        public static void CreateIdentifier(Process process)
        {
            GenericNumber generic = GenericNumberAssignment.GetGenericNumber(DataCollection.CurrentInstance.GenericNumberAssignments, process.Client, process.ProcessType, process.ProcessVariation);
            // Offers and confirmations get a two-step identifier. The reserved number is kept as
            // RevisionBaseName, and the revision replacement list is then applied to it to form
            // Identifier. Every other variation uses the reserved number directly as Identifier.
            if (process.ProcessVariation.In(ProcessVariation.Offer,ProcessVariation.Confirmation))
            {
                process.RevisionBaseName = generic.ReserveNumber(process.GetTextReplacementListForIdentifier());
                process.Identifier = process.GetTextReplacementListForRevision().Replace(process.RevisionBaseName);
            }
            else
            {
                process.Identifier = generic.ReserveNumber(process.GetTextReplacementListForIdentifier());
            }
        }

        public static ArticleDeliveryStatusHelper CreateStatusHelperForTargetPosition(Position targetPosition)
        {
            ArticleDeliveryStatusHelper helper = new ArticleDeliveryStatusHelper();
            helper.Position = targetPosition;
            helper.PositionHashcode = targetPosition.Hashcode;
            helper.Process = targetPosition.Process;
            helper.ProcessHashcode = targetPosition.Process.Hashcode;

            // A receipt note with a source process takes the root hashcode of that source process;
            // any other position takes the root of its own process.
            if (targetPosition.Process.ProcessVariation == ProcessVariation.ReceiptNote && targetPosition.SourceProcess != null)
            {
                helper.RootProcessHashcode = targetPosition.SourceProcess.RootProcessHashcode;
            }
            else
            {
                helper.RootProcessHashcode = targetPosition.Process.RootProcessHashcode;
            }
            return helper;
        }

        public static ArticleDeliveryStatusHelper CreateInvoiceStatusHelper(Position sourcePosition, Position targetPosition, decimal toInvoice)
        {
            ArticleDeliveryStatusHelper helper = CreateStatusHelperForTargetPosition(targetPosition);
            helper.SourcePositionHashcode = sourcePosition.Hashcode;
            // This replaces the root hashcode set by CreateStatusHelperForTargetPosition with the
            // root of the source position's process, whatever the target's variation.
            helper.RootProcessHashcode = sourcePosition.Process.RootProcessHashcode;
            helper.BilledQuantity = toInvoice;
            helper.Summary = targetPosition.ArticleSummary;
            helper.SummaryHashcode = targetPosition.ArticleSummary?.Hashcode;
            return helper;
        }

        public static void SetPerson(Process process, Person person)
        {
            Person targetPerson = DataCollection.CurrentInstance.GetPerson(person is IArchiveCopy ? (person as IArchiveCopy).SourceHashcode : person.Hashcode);
            // The default address is chosen for the process's type and variation. When none
            // matches, the person as passed in is set unchanged, not the resolved record.
            PersonDefaultAddress personDefaultAddress = PersonDefaultAddress.GetForProcess(targetPerson.PersonDefaultAddresses, process.ProcessType, process.ProcessVariation);
            if (personDefaultAddress != null)
            {
                process.SetPerson(PersonSynchronizeController.ComposePerson(targetPerson, personDefaultAddress.Contact?.Child, personDefaultAddress.Address?.Child));

                // Company and Name2 are copied from the address after composing, so they end up on
                // the process's person whenever the default address has an address.
                if (personDefaultAddress.Address?.Child != null) {
                    process.Person.Company = personDefaultAddress.Address.Child.Company;
                    process.Person.Name2 = personDefaultAddress.Address.Child.Name2;
                }
            }
            else
            {
                process.SetPerson(person);
            }
        }

        public static CreateCollectiveInvoiceAction CreateCollectiveBill(IEnumerable<Process> processes)
        {
            // The processes are loaded before the collective invoice action runs on them, and the
            // storables it produces are handed to StoringProcessor before the action is returned.
            ControllerActionExecuter.Execute<LoadProcessesAction, Process>(processes, a => { a.DataCollection = DataCollection.CurrentInstance; });
            CreateCollectiveInvoiceAction action = ControllerActionExecuter.Execute<CreateCollectiveInvoiceAction, Process>(processes, a => { a.DataCollection = DataCollection.CurrentInstance; });
            StoringProcessor.HandleStorable(action.StorablesToStore);
            return action;
        }
    }
}
