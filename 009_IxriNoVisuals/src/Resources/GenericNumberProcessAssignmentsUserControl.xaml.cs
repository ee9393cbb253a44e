/*
 * Binds a set of child GenericNumberAssignmentUserControl instances, one per numbering target
 * type, into owner groups and drives them as one unit. Initialize stores the owner window, data
 * collection and client, then builds a dictionary from each GenericNumberOwnerGroup to its list of
 * child/target-type pairs, initializes every child and subscribes to its change event.
 * AugmentForm, IsValid and Save all walk that dictionary, so each of them needs Initialize to have
 * run first. When one child reports a change, every sibling in the same owner group re-renders its
 * combo box. TranslateControls works only on the XAML labels and headlines and does not depend on
 * the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Resources
{
  /// <summary>
  /// Interaktionslogik für GenericNumberProcessAssignmentsUserControl.xaml
  /// </summary>
  public partial class GenericNumberProcessAssignmentsUserControl
  {
    /// <summary>
    /// Held only so InitializeComboboxes can pass it on to each child control's Initialize.
    /// </summary>
    private DataCollection _dataCollection;
    /// <summary>
    /// Backing field for Client; it decides the branch in IsValid and is passed into the assignment
    /// lookup in AugmentForm.
    /// </summary>
    private Client _client;
    /// <summary>
    /// Owner window, stored only so InitializeComboboxes can pass it to every child control.
    /// </summary>
    private System.Windows.Window _owner;

    /// <summary>
    /// Maps each owner group to its ordered list of (child control, target type) pairs. It stays
    /// null until Initialize runs, so AugmentForm, IsValid and Save would throw a
    /// NullReferenceException if called before it. GenericNumberChanged also uses it to find which
    /// siblings share a group.
    /// </summary>
    private Dictionary<GenericNumberOwnerGroup, List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>> _genericNumberControls;

    /// <summary>
    /// The setter only replaces _client. The children keep the client they were given in
    /// Initialize, so a later change here affects AugmentForm lookups and IsValid but is never
    /// forwarded to the children.
    /// </summary>
    public Client Client
    {
      get { return _client; }
      set { _client = value; }
    }

    /// <summary>
    /// Starts as an empty list. AugmentForm replaces it with the caller's list reference, which may
    /// be null.
    /// </summary>
    public List<GenericNumberAssignment> GenericNumberAssignments { get; set; }

    /// <summary>
    /// InitializeComponent must come first, because it creates the named XAML child controls and
    /// labels that the other methods use.
    /// </summary>
    public GenericNumberProcessAssignmentsUserControl()
    {
      InitializeComponent();
      // Non-null default, so reading the property before AugmentForm does not return null.
      GenericNumberAssignments = new List<GenericNumberAssignment>();
    }

    /// <summary>
    /// The fields are assigned before InitializeComboboxes, which reads _owner and _dataCollection
    /// when it initializes the children. A null client is the default and makes IsValid check the
    /// children. Each call rebuilds the dictionary and subscribes the same children to
    /// GenericNumberChanged again, adding one more handler per call.
    /// </summary>
    public void Initialize(System.Windows.Window owner, DataCollection dataCollection, Client client = null)
    {
      _dataCollection = dataCollection;
      _owner = owner;
      _client = client;

      InitializeComboboxes(client);
    }

    /// <summary>
    /// Builds the group-to-children map and initializes every child. The client parameter is
    /// forwarded to the children unchanged; at this point it has the same value as _client.
    /// </summary>
    private void InitializeComboboxes(Client client)
    {
      // Dictionary.Add throws ArgumentException on a duplicate key. Each owner group can therefore
      // be registered only once below, and an extra entry must go into that group's existing list.
      _genericNumberControls = new Dictionary<GenericNumberOwnerGroup, List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>>();
      var userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();

      userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentCustomer, GenericNumberTargetType.CustomerNumber));
            // Each group gets its own fresh list. Reusing one list across groups would make
            // GenericNumberChanged re-render children of unrelated groups.
            _genericNumberControls.Add(GenericNumberOwnerGroup.Customer, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSupplier, GenericNumberTargetType.SupplierNumber));
            _genericNumberControls.Add(GenericNumberOwnerGroup.Supplier, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentProcessProject, GenericNumberTargetType.ProcessProject));
            _genericNumberControls.Add(GenericNumberOwnerGroup.ProcessProject, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentLetter, GenericNumberTargetType.Letter));
            _genericNumberControls.Add(GenericNumberOwnerGroup.Letter, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalOffer, GenericNumberTargetType.RentalOffer));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingOffer, GenericNumberTargetType.SellingOffer));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceOffer, GenericNumberTargetType.ServiceOffer));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationOffer, GenericNumberTargetType.InstallationOffer));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingOffer, GenericNumberTargetType.ManufacturingOffer));
            // The five offer variants share one group, so changing the number setting on any of
            // them re-renders all five combo boxes.
            _genericNumberControls.Add(GenericNumberOwnerGroup.Offer, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalConfirmation, GenericNumberTargetType.RentalConfirmation));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingConfirmation, GenericNumberTargetType.SellingConfirmation));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceConfirmation, GenericNumberTargetType.ServiceConfirmation));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationConfirmation, GenericNumberTargetType.InstallationConfirmation));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingConfirmation, GenericNumberTargetType.ManufacturingConfirmation));
            _genericNumberControls.Add(GenericNumberOwnerGroup.Confirmation, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalProformaInvoice, GenericNumberTargetType.RentalProformaInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingProformaInvoice, GenericNumberTargetType.SellingProformaInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceProformaInvoice, GenericNumberTargetType.ServiceProformaInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationProformaInvoice, GenericNumberTargetType.InstallationProformaInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingProformaInvoice, GenericNumberTargetType.ManufacturingProformaInvoice));
            _genericNumberControls.Add(GenericNumberOwnerGroup.ProformaInvoice, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalDelivery, GenericNumberTargetType.RentalDelivery));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingDelivery, GenericNumberTargetType.SellingDelivery));
            // The target type passed to the child, not the control's name, is what the child is
            // initialized with and what AugmentForm looks up. Here the service delivery control is
            // bound to ServiceDeliveryNote.
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceDelivery, GenericNumberTargetType.ServiceDeliveryNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationDelivery, GenericNumberTargetType.InstallationDelivery));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingDelivery, GenericNumberTargetType.ManufacturingDelivery));
            _genericNumberControls.Add(GenericNumberOwnerGroup.Delivery, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalReLi, GenericNumberTargetType.RentalReLi));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingReLi, GenericNumberTargetType.SellingReLi));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceReLi, GenericNumberTargetType.ServiceReLi));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationReLi, GenericNumberTargetType.InstallationReLi));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingReLi, GenericNumberTargetType.ManufacturingReLi));
            // Invoices share the Invoice group with the ReLi, credit note and cancelled entries.
            // That makes 25 pairs, all of which re-render together when any one of them changes.
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalInvoice, GenericNumberTargetType.RentalInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingInvoice, GenericNumberTargetType.SellingInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceInvoice, GenericNumberTargetType.ServiceInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationInvoice, GenericNumberTargetType.InstallationInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingInvoice, GenericNumberTargetType.ManufacturingInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalCreditNote, GenericNumberTargetType.RentalCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingCreditNote, GenericNumberTargetType.SellingCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceCreditNote, GenericNumberTargetType.ServiceCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationCreditNote, GenericNumberTargetType.InstallationCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingCreditNote, GenericNumberTargetType.ManufacturingCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalCancelledInvoice, GenericNumberTargetType.RentalCancelledInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingCancelledInvoice, GenericNumberTargetType.SellingCancelledInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceCancelledInvoice, GenericNumberTargetType.ServiceCancelledInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationCancelledInvoice, GenericNumberTargetType.InstallationCancelledInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingCancelledInvoice, GenericNumberTargetType.ManufacturingCancelledInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalCancelledCreditNote, GenericNumberTargetType.RentalCancelledCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingCancelledCreditNote, GenericNumberTargetType.SellingCancelledCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceCancelledCreditNote, GenericNumberTargetType.ServiceCancelledCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationCancelledCreditNote, GenericNumberTargetType.InstallationCancelledCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingCancelledCreditNote, GenericNumberTargetType.ManufacturingCancelledCreditNote));
            // Any GenericNumberChanged raised by one of these 25 children triggers
            // RerenderComboBox on every one of them.
            _genericNumberControls.Add(GenericNumberOwnerGroup.Invoice, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalReminder, GenericNumberTargetType.RentalReminder));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingReminder, GenericNumberTargetType.SellingReminder));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceReminder, GenericNumberTargetType.ServiceReminder));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationReminder, GenericNumberTargetType.InstallationReminder));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingReminder, GenericNumberTargetType.ManufacturingReminder));
            _genericNumberControls.Add(GenericNumberOwnerGroup.Reminder, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentPurchaseInquiry, GenericNumberTargetType.PurchaseInquiry));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentingInquiry, GenericNumberTargetType.RentingInquiry));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceInquiry, GenericNumberTargetType.ServiceInquiry));
            _genericNumberControls.Add(GenericNumberOwnerGroup.Inquiry, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentPurchaseOrder, GenericNumberTargetType.PurchaseOrder));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentingOrder, GenericNumberTargetType.RentingOrder));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceOrder, GenericNumberTargetType.ServiceOrder));
            _genericNumberControls.Add(GenericNumberOwnerGroup.Order, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentPurchaseReceiptNote, GenericNumberTargetType.PurchaseReceiptNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentingReceiptNote, GenericNumberTargetType.RentingReceiptNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentSellingReceiptNote, GenericNumberTargetType.SellingReceiptNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalReceiptNote, GenericNumberTargetType.RentalReceiptNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceReceiptNote, GenericNumberTargetType.ServiceReceiptNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationReceiptNote, GenericNumberTargetType.InstallationReceiptNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingReceiptNote, GenericNumberTargetType.ManufacturingReceiptNote));
            // Seven receipt-note variants, including purchase and renting as well as the
            // selling/rental/service/installation/manufacturing kinds, form one group.
            _genericNumberControls.Add(GenericNumberOwnerGroup.ReceiptNote, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentPurchaseReteurn, GenericNumberTargetType.PurchaseReturn));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentingReturn, GenericNumberTargetType.RentingReturn));
            // The service return control is bound to ServiceReturnDelivery, so that is the key
            // AugmentForm uses for it.
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceReturn, GenericNumberTargetType.ServiceReturnDelivery));
            _genericNumberControls.Add(GenericNumberOwnerGroup.Return, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentPurchaseIncomingInvoice, GenericNumberTargetType.PurchaseIncomingInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentingIncomingInvoice, GenericNumberTargetType.RentingIncomingInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceIncomingInvoice, GenericNumberTargetType.ServiceIncomingInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentPurchaseIncomingCreditNote, GenericNumberTargetType.PurchaseIncomingCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentingIncomingCreditNote, GenericNumberTargetType.RentingIncomingCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceIncomingCreditNote, GenericNumberTargetType.ServiceIncomingCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentingCancelledIncomingInvoice, GenericNumberTargetType.RentingCancelledIncomingInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentPurchaseCancelledIncomingInvoice, GenericNumberTargetType.PurchaseCancelledIncomingInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceCancelledIncomingInvoice, GenericNumberTargetType.ServiceCancelledIncomingInvoice));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentingCancelledIncomingCreditNote, GenericNumberTargetType.RentingCancelledIncomingCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentPurchaseCancelledIncomingCreditNote, GenericNumberTargetType.PurchaseCancelledIncomingCreditNote));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentServiceCancelledIncomingCreditNote, GenericNumberTargetType.ServiceCancelledIncomingCreditNote));
            // The IncomingInvoice group holds 12 pairs: incoming invoices, incoming credit notes
            // and their cancelled forms for purchase, renting and service.
            _genericNumberControls.Add(GenericNumberOwnerGroup.IncomingInvoice, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalTemplate, GenericNumberTargetType.RentalTemplate));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentInstallationTemplate, GenericNumberTargetType.InstallationTemplate));
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentManufacturingTemplate, GenericNumberTargetType.ManufacturingTemplate));
            // Only three template kinds are registered. There are no selling or service template
            // entries in this group.
            _genericNumberControls.Add(GenericNumberOwnerGroup.ProcessVariationTemplate, userControlForTargetType);

            userControlForTargetType = new List<Tuple<GenericNumberAssignmentUserControl, GenericNumberTargetType>>();
            // Single-entry group: the rental incoming inquiry control is bound to the
            // IncomingInquiry target type.
            userControlForTargetType.Add(Tuple.Create(GenericNumberAssignmentRentalIncomingInquiry, GenericNumberTargetType.IncomingInquiry));
            _genericNumberControls.Add(GenericNumberOwnerGroup.IncomingInquiry, userControlForTargetType);

            // Initializes every registered child, group by group, in dictionary enumeration order.
            foreach (var genericNumberControl in _genericNumberControls)
      {
        foreach (var entry in genericNumberControl.Value)
        {
          // Each child receives the shared owner and data collection plus its own target type, its
          // group key and the client.
          entry.Item1.Initialize(_owner, _dataCollection, entry.Item2, genericNumberControl.Key, client);
          // The subscription follows the child's Initialize, so any change event the child raises
          // while initializing does not reach GenericNumberChanged.
          entry.Item1.GenericNumberChanged += GenericNumberChanged;
        }
      }
    }

    /// <summary>
    /// Fills each child from the given assignment list. For the pair
    /// (GenericNumberAssignmentRentalOffer, RentalOffer), GetGenericNumberAssignment is called with
    /// the list, RentalOffer and Client, and whatever it returns is passed to that child's
    /// AugmentForm.
    /// </summary>
    public void AugmentForm(List<GenericNumberAssignment> genericNumberAssignments)
    {
			// The property keeps the caller's list reference, even when it is null.
			GenericNumberAssignments = genericNumberAssignments;
			// With a null list, no child is touched and each keeps its current state, while
			// GenericNumberAssignments becomes null.
			if (GenericNumberAssignments != null)
      {
        foreach (var genericNumberControl in _genericNumberControls)
        {
          foreach (var entry in genericNumberControl.Value)
          {
            // The lookup uses the Client property as it is now, which can differ from the client
            // the children were initialized with if Client was set later.
            entry.Item1.AugmentForm(GenericNumberAssignment.GetGenericNumberAssignment(GenericNumberAssignments, entry.Item2, Client));
          }
        }
      }
    }

    /// <summary>
    /// Translates the headlines and labels through the controlTranslator, each with its resource
    /// key. It touches only XAML elements, so it can run before or after Initialize.
    /// </summary>
    public void TranslateControls(ControlTranslator controlTranslator)
    {
      // Headlines go through TranslateTextBlock and row captions through TranslateLabel; the two
      // methods are matched to the element kind.
      controlTranslator.TranslateTextBlock(TextBlockGenericNumberHeadlinePerson, "HeadlinePersonGenericNumbers");
      controlTranslator.TranslateLabel(LabelGenericNumberCustomer, "FormCustomer");
      controlTranslator.TranslateLabel(LabelGenericNumberSupplier, "FormSupplier");

      controlTranslator.TranslateTextBlock(TextBlockGenericNumberHeadlineProcessProject, "HeadlineProcessProjectGenericNumbers");
      controlTranslator.TranslateTextBlock(TextBlockGenericNumberHeadlineProcess, "HeadlineProcessGenericNumbers");
      controlTranslator.TranslateLabel(LabelGenericNumberProcessProject, "FormProcessProject");
      controlTranslator.TranslateLabel(LabelGenericNumberLetter, "FormLetter");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalOffer, "FormRentalOffer");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingOffer, "FormSellingOffer");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceOffer, "FormServiceOffer");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationOffer, "FormInstallationOffer");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingOffer, "FormManufacturingOffer");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalConfirmation, "FormRentalConfirmation");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingConfirmation, "FormSellingConfirmation");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceConfirmation, "FormServiceConfirmation");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationConfirmation, "FormInstallationConfirmation");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingConfirmation, "FormManufacturingConfirmation");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalProformaInvoice, "FormRentalProformaInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingProformaInvoice, "FormSellingProformaInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceProformaInvoice, "FormServiceProformaInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationProformaInvoice, "FormInstallationProformaInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingProformaInvoice, "FormManufacturingProformaInvoice");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalDelivery, "FormRentalDelivery");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingDelivery, "FormSellingDelivery");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceDelivery, "FormServiceDelivery");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationDelivery, "FormInstallationDelivery");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingDelivery, "FormManufacturingDelivery");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalReLi, "FormRentalReLi");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingReLi, "FormSellingReLi");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceReLi, "FormServiceReLi");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationReLi, "FormInstallationReLi");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingReLi, "FormManufacturingReLi");
      controlTranslator.TranslateLabel(LabelGenericNumberRentalInvoice, "FormRentalInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingInvoice, "FormSellingInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceInvoice, "FormServiceInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationInvoice, "FormInstallationInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingInvoice, "FormManufacturingInvoice");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalReminder, "FormRentalReminder");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingReminder, "FormSellingReminder");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceReminder, "FormServiceReminder");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationReminder, "FormInstallationReminder");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingReminder, "FormManufacturingReminder");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalCreditNote, "FormRentalCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingCreditNote, "FormSellingCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceCreditNote, "FormServiceCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationCreditNote, "FormInstallationCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingCreditNote, "FormManufacturingCreditNote");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalCancelledInvoice, "FormRentalCancelledInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingCancelledInvoice, "FormSellingCancelledInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceCancelledInvoice, "FormServiceCancelledInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationCancelledInvoice, "FormInstallationCancelledInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingCancelledInvoice, "FormManufacturingCancelledInvoice");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalCancelledCreditNote, "FormRentalCancelledCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberSellingCancelledCreditNote, "FormSellingCancelledCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceCancelledCreditNote, "FormServiceCancelledCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationCancelledCreditNote, "FormInstallationCancelledCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingCancelledCreditNote, "FormManufacturingCancelledCreditNote");

      controlTranslator.TranslateLabel(LabelGenericNumberPurchaseInquiry, "FormPurchaseInquiry");
      controlTranslator.TranslateLabel(LabelGenericNumberRentingInquiry, "FormRentingInquiry");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceInquiry, "FormServiceInquiry");

      controlTranslator.TranslateLabel(LabelGenericNumberPurchaseOrder, "FormPurchaseOrder");
      controlTranslator.TranslateLabel(LabelGenericNumberRentingOrder, "FormRentingOrder");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceOrder, "FormServiceOrder");

      controlTranslator.TranslateLabel(LabelGenericNumberSellingReceiptNote, "FormSellingReceiptNote");
      controlTranslator.TranslateLabel(LabelGenericNumberRentalReceiptNote, "FormRentalReceiptNote");
      controlTranslator.TranslateLabel(LabelGenericNumberPurchaseReceiptNote, "FormPurchaseReceiptNote");
      controlTranslator.TranslateLabel(LabelGenericNumberRentingReceiptNote, "FormRentingReceiptNote");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceReceiptNote, "FormServiceReceiptNote");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationReceiptNote, "FormInstallationReceiptNote");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingReceiptNote, "FormManufacturingReceiptNote");

      controlTranslator.TranslateLabel(LabelGenericNumberPurchaseReturn, "FormPurchaseReturn");
      controlTranslator.TranslateLabel(LabelGenericNumberRentingReturn, "FormRentingReturn");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceReturn, "FormServiceReturn");

      controlTranslator.TranslateLabel(LabelGenericNumberPurchaseIncomingInvoice, "FormPurchaseIncomingInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberRentingIncomingInvoice, "FormRentingIncomingInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceIncomingInvoice, "FormServiceIncomingInvoice");

      controlTranslator.TranslateLabel(LabelGenericNumberPurchaseIncomingCreditNote, "FormPurchaseIncomingCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberRentingIncomingCreditNote, "FormRentingIncomingCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceIncomingCreditNote, "FormServiceIncomingCreditNote");

      controlTranslator.TranslateLabel(LabelGenericNumberRentingCancelledIncomingInvoice, "FormRentingCancelledIncomingInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberPurchaseCancelledIncomingInvoice, "FormPurchaseCancelledIncomingInvoice");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceCancelledIncomingInvoice, "FormServiceCancelledIncomingInvoice");

      controlTranslator.TranslateLabel(LabelGenericNumberRentingCancelledIncomingCreditNote, "FormRentingCancelledIncomingCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberPurchaseCancelledIncomingCreditNote, "FormPurchaseCancelledIncomingCreditNote");
      controlTranslator.TranslateLabel(LabelGenericNumberServiceCancelledIncomingCreditNote, "FormServiceCancelledIncomingCreditNote");

      controlTranslator.TranslateLabel(LabelGenericNumberRentalTemplate, "FormRentalTemplate");
      controlTranslator.TranslateLabel(LabelGenericNumberInstallationTemplate, "FormInstallationTemplate");
      controlTranslator.TranslateLabel(LabelGenericNumberManufacturingTemplate, "FormManufacturingTemplate");

      // Unlike the other labels, whose keys start with "Form" followed by the document kind, this
      // label's key starts with "FormGenericNumber".
      controlTranslator.TranslateLabel(LabelGenericNumberRentalIncomingInquiry, "FormGenericNumberRentalIncomingInquiry");

    }

    /// <summary>
    /// Handler attached to every child in InitializeComboboxes. It re-renders the combo boxes of
    /// all children in the sender's owner group, including the sender itself.
    /// </summary>
    private void GenericNumberChanged(object sender, EventArgs e)
    {
			try
      {
        // If the sender is not a GenericNumberAssignmentUserControl, or its OwnerGroup is not a
        // key in the dictionary, the handler does nothing.
        if (sender is GenericNumberAssignmentUserControl genericNumberAssignmentUserControl && _genericNumberControls.ContainsKey(genericNumberAssignmentUserControl.OwnerGroup))
        {
          // For a change in the Offer group, this loops over the five offer children; for the
          // Invoice group, over all 25.
          foreach (var entry in _genericNumberControls[genericNumberAssignmentUserControl.OwnerGroup])
          {
            entry.Item1.RerenderComboBox();
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception from a child's RerenderComboBox is caught and passed to Log, so it does
        // not propagate back to the child that raised the event.
        ex.Log();
      }
    }

    /// <summary>
    /// Returns true without asking the children when Client is set. Otherwise it checks the
    /// children in dictionary order and returns false at the first invalid one.
    /// </summary>
    public bool IsValid()
    {
      var isValid = true;

      // With a null Client (the default from Initialize), every child is validated until one
      // fails.
      if (Client == null)
      {
        // new
        foreach (var genericNumberControl in _genericNumberControls)
        {
          foreach (var entry in genericNumberControl.Value)
          {
            // Children after the first invalid one are not asked for IsValid at all.
            if (!entry.Item1.IsValid())
            {
              isValid = false;
              // This only leaves the inner loop over the current group's children.
              break;
            }
          }

          // Needed alongside the inner break: without it, the outer loop would move on to the next
          // group and keep calling IsValid on later children.
          if (!isValid)
          {
            break;
          }
        }
      }

      // Example: with Client null and the third offer child invalid, the loop stops there, skips
      // all later groups and returns false. With Client set, it returns true even if a child would
      // fail.
      return isValid;
    }

    /// <summary>
    /// Calls Save on every child in dictionary order. It does not call IsValid itself, and with no
    /// exception handling here, an exception from one child stops the children after it from
    /// saving.
    /// </summary>
    public void Save()
    {
      foreach (var genericNumberControl in _genericNumberControls)
      {
        foreach (var entry in genericNumberControl.Value)
        {
          // Each child saves its own setting; this control only passes the call on.
          entry.Item1.Save();
        }
      }
    }
  }
}
