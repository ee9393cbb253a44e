/*
 * Builds a venue edit window out of generic form pieces and saves its result into the shared data
 * collection. The left column holds a name field, a postal address control with its assignment
 * grid hidden, and two contact blocks. The right column holds three multi-line detail fields. Both
 * columns are joined in one two-column control that the base BuildUI places in the window. The
 * form is then bound to a new Venue. Save runs the base save and, only if it succeeds, marks the
 * venue changed, passes it to StoringProcessor and adds it to the collection's venues. Validation
 * is left entirely to the base class.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public class VenueHandler : Handler.Generic.GenericHandler<Venue>
    {
        #region Initialization

        /// <summary>
        /// Constructor of the VenueHandler
        /// </summary>
        public VenueHandler(DataCollection dataCollection) : base(dataCollection)
        {
            // Controls are added to this list in the order they are handed to the two-column
            // control: details, address, then contacts.
            List<IStorableHandlerUserControl<Venue>> listControlsFirstColumn = new List<IStorableHandlerUserControl<Venue>>();

            // *** LEFT COLUMN *** //

            // *** Venue Details *** //

            TwoColumnUserControl<Venue> tcGeneralInformation = new TwoColumnUserControl<Venue>();

            GenericUserControl<Venue> guGeneralInformation = new GenericUserControl<Venue>();

            List<IGenericUserControlElement> generalInformation = new List<IGenericUserControlElement>();
            // BindingPath names the Venue property the field edits; the same FormName label is
            // reused for both contact names.
            generalInformation.Add(new StringGenericUserControlElement()
            {
                BindingPath = "Name",
                LabelText = "FormName",
                LabelWidth = 120,
            });

            // BuildUI receives the list as it stands, so every element has to be added before this
            // call.
            guGeneralInformation.BuildUI(generalInformation);
            listControlsFirstColumn.Add(guGeneralInformation);

            // *** Venue Address *** //

            VenuePostalAddressHandler uscControlsFirstColumn = new VenuePostalAddressHandler();

            // The assignment grid is hidden before Initialize so the address control shows only
            // its address fields.
            uscControlsFirstColumn.GridAssignment.Visibility = Visibility.Collapsed;

            // _dataCollection is already set because the base constructor runs before this body;
            // the handler passes itself as the owning form.
            uscControlsFirstColumn.Initialize(_dataCollection, this);

            listControlsFirstColumn.Add(uscControlsFirstColumn);

            // *** Venue Contact *** //

            GenericUserControl<Venue> guControlsFirstColumn = new GenericUserControl<Venue>();

            List<IGenericUserControlElement> controlsFirstColumn = new List<IGenericUserControlElement>();

            // A headline has no BindingPath; it only labels the contact fields that follow it.
            controlsFirstColumn.Add(new HeadlineGenericUserControlElement()
            {
                LabelText = "HeadlineVenueContact"
            });

            controlsFirstColumn.Add(new StringGenericUserControlElement()
            {
                BindingPath = "ContactName",
                LabelText = "FormName",
                LabelWidth = 120,
            });

            controlsFirstColumn.Add(new StringGenericUserControlElement()
            {
                BindingPath = "ContactPhone",
                LabelText = "FormPhone",
                LabelWidth = 120,
            });

            controlsFirstColumn.Add(new StringGenericUserControlElement()
            {
                BindingPath = "ContactMail",
                LabelText = "FormMail",
                LabelWidth = 120,
            });

            // *** Venue Contact 2 *** //

            controlsFirstColumn.Add(new HeadlineGenericUserControlElement()
            {
                LabelText = "HeadlineVenueContact2"
            });

            // The second contact block mirrors the first, bound to the Contact2 properties.
            controlsFirstColumn.Add(new StringGenericUserControlElement()
            {
                BindingPath = "Contact2Name",
                LabelText = "FormName",
                LabelWidth = 120,
            });

            controlsFirstColumn.Add(new StringGenericUserControlElement()
            {
                BindingPath = "Contact2Phone",
                LabelText = "FormPhone",
                LabelWidth = 120,
            });

            controlsFirstColumn.Add(new StringGenericUserControlElement()
            {
                BindingPath = "Contact2Mail",
                LabelText = "FormMail",
                LabelWidth = 120,
            });

            // *** BuildUI *** //
            guControlsFirstColumn.BuildUI(controlsFirstColumn);

            listControlsFirstColumn.Add(guControlsFirstColumn);

            // *** RIGHT COLUMN *** //

            List<IStorableHandlerUserControl<Venue>> listControlsSecondColumn = new List<IStorableHandlerUserControl<Venue>>();

            // The right column consists of a single generic control holding the three detail
            // fields.
            GenericUserControl<Venue> guControlsSecondColumn = new GenericUserControl<Venue>();

            List<IGenericUserControlElement> controlsSecondColumn = new List<IGenericUserControlElement>();

            // *** Details *** //

            controlsSecondColumn.Add(new TextBoxGenericUserControlElement()
            {
                BindingPath = "Details",
                LabelText = "VenueDetails",
                LabelWidth = 120
            });

            // These use TextBox elements, unlike the single-line String elements in the left
            // column.
            controlsSecondColumn.Add(new TextBoxGenericUserControlElement()
            {
                BindingPath = "Details2",
                LabelText = "VenueDetails2",
                LabelWidth = 120
            });

            controlsSecondColumn.Add(new TextBoxGenericUserControlElement()
            {
                BindingPath = "Details3",
                LabelText = "VenueDetails3",
                LabelWidth = 120
            });

            // *** BuildUI *** //
            guControlsSecondColumn.BuildUI(controlsSecondColumn);

            listControlsSecondColumn.Add(guControlsSecondColumn);

            // *** Joining *** //

            tcGeneralInformation.BuildUI(listControlsFirstColumn, listControlsSecondColumn);

            // *** Window Parameter *** //

            SizeToContent = SizeToContent.Height;
            // The width is fixed at 800 with resizing disabled, while the height follows the
            // content because of SizeToContent.Height.
            Width = 800;
            ResizeMode = ResizeMode.NoResize;

            // *** BuildUI *** //

            BuildUI(new List<IStorableHandlerUserControl<Venue>>() { tcGeneralInformation });

            // The title is read from the translation collection under the key VenueHandler.
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("VenueHandler");

            // The form starts bound to a new, empty Venue, so the handler always creates a venue
            // rather than editing an existing one.
            AugmentForm(new Venue { IsLoaded = true });
        }

        #endregion

        #region Saving&Validation

        /// <summary>
        /// Save Method
        /// </summary>
        public override bool Save()
        {
            // Nothing below runs when the generic save fails, so a failed save neither stores nor
            // registers the venue.
            bool success = SaveGeneric();

            if (success)
            {
                // The venue is flagged as changed before it is passed to StoringProcessor.
                CurrentStorable.HasChanged = true;
                StoringProcessor.HandleStorable(CurrentStorable);
                // AddUnique is used so the venue is added to the collection's venue list only
                // once.
                _dataCollection.Venues.AddUnique(CurrentStorable);
            }

            return success;
        }

        /// <summary>
        /// Validation Method
        /// </summary>
        public override bool Validate()
        {
            // All validation comes from the base class; this class adds no venue-specific rules.
            return ValidateGeneric();
        }

        #endregion
    }
}
