/*
 * Holds the event and venue data of a process as a separate storable record in the eventdetails
 * table. The two static methods move the same 29 values between a process and an instance of this
 * class, renaming fields on the way (Street and EventStreet, ConstructionStart and
 * StartConstruction, DeconstructionStart and StartBreakdown), and Clone copies them between two
 * instances. Every property setter goes through SetPropertyField, so a value written by these copy
 * methods passes the same setter path as an edit made one field at a time.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Data.Common;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// Every public property carries StorableProperty; a new property needs the attribute, a setter
    /// through SetPropertyField and a line in each of the three copy methods below to stay in step
    /// with the rest.
    /// </summary>
    [StorableClass(TableName = "eventdetails")]
    public class EventDetails : StorableBase
    {
        #region properties
        /// <summary>
        /// Each property keeps its value in a private backing field that the getter returns
        /// directly; only the setter routes through the base class.
        /// </summary>
        private string _eventName;
        [StorableProperty]
        public string EventName
        {
            get => _eventName;
            set => SetPropertyField(ref _eventName, value);
        }
        private string _eventName2;
        [StorableProperty]
        public string EventName2
        {
            get => _eventName2;
            set => SetPropertyField(ref _eventName2, value);
        }
        private string _eventRequirements;
        [StorableProperty]
        public string EventRequirements
        {
            get => _eventRequirements;
            set => SetPropertyField(ref _eventRequirements, value);
        }
        private string _street;
        [StorableProperty]
        public string Street
        {
            get => _street;
            set => SetPropertyField(ref _street, value);
        }
        /// <summary>
        /// ZipCode is kept as a string, so leading zeros and letters survive unchanged.
        /// </summary>
        private string _zipCode;
        [StorableProperty]
        public string ZipCode
        {
            get => _zipCode;
            set => SetPropertyField(ref _zipCode, value);
        }
        private string _city;
        [StorableProperty]
        public string City
        {
            get => _city;
            set => SetPropertyField(ref _city, value);
        }
        private Country _country;
        /// <summary>
        /// The column name is given explicitly as Country; none of the other properties carries an
        /// override.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Country")]
        public Country Country
        {
            get => _country;
            set => SetPropertyField(ref _country, value);
        }
        private string _addressAddition;
        [StorableProperty]
        public string AddressAddition
        {
            get => _addressAddition;
            set => SetPropertyField(ref _addressAddition, value);
        }
        private string _addressAddition2;
        [StorableProperty]
        public string AddressAddition2
        {
            get => _addressAddition2;
            set => SetPropertyField(ref _addressAddition2, value);
        }
        private string _addressAddition3;
        [StorableProperty]
        public string AddressAddition3
        {
            get => _addressAddition3;
            set => SetPropertyField(ref _addressAddition3, value);
        }
        private string _details;
        [StorableProperty]
        public string Details
        {
            get => _details;
            set => SetPropertyField(ref _details, value);
        }
        private string _details2;
        [StorableProperty]
        public string Details2
        {
            get => _details2;
            set => SetPropertyField(ref _details2, value);
        }
        private string _details3;
        [StorableProperty]
        public string Details3
        {
            get => _details3;
            set => SetPropertyField(ref _details3, value);
        }
        private string _details4;
        [StorableProperty]
        public string Details4
        {
            get => _details4;
            set => SetPropertyField(ref _details4, value);
        }
        /// <summary>
        /// Venue refers to another storable, while the VenueName, VenueDetails and contact
        /// properties below are plain text kept alongside it.
        /// </summary>
        private Storable.Venue _venue;
        [StorableProperty]
        public Storable.Venue Venue
        {
            get => _venue;
            set => SetPropertyField(ref _venue, value);
        }
        private string _venueName;
        [StorableProperty]
        public string VenueName
        {
            get => _venueName;
            set => SetPropertyField(ref _venueName, value);
        }
        private string _venueDetails;
        [StorableProperty]
        public string VenueDetails
        {
            get => _venueDetails;
            set => SetPropertyField(ref _venueDetails, value);
        }
        private string _venueDetails2;
        [StorableProperty]
        public string VenueDetails2
        {
            get => _venueDetails2;
            set => SetPropertyField(ref _venueDetails2, value);
        }
        private string _venueDetails3;
        [StorableProperty]
        public string VenueDetails3
        {
            get => _venueDetails3;
            set => SetPropertyField(ref _venueDetails3, value);
        }
        /// <summary>
        /// The first venue contact is split into name, phone and mail, each a property of its own.
        /// </summary>
        private string _venueContactName;
        [StorableProperty]
        public string VenueContactName
        {
            get => _venueContactName;
            set => SetPropertyField(ref _venueContactName, value);
        }
        private string _venueContactPhone;
        [StorableProperty]
        public string VenueContactPhone
        {
            get => _venueContactPhone;
            set => SetPropertyField(ref _venueContactPhone, value);
        }
        private string _venueContactMail;
        [StorableProperty]
        public string VenueContactMail
        {
            get => _venueContactMail;
            set => SetPropertyField(ref _venueContactMail, value);
        }
        /// <summary>
        /// The second venue contact is named VenueContactName2, VenueContactPhone2 and
        /// VenueContactMail2 here, but VenueContact2Name, VenueContact2Phone and VenueContact2Mail
        /// on the process.
        /// </summary>
        private string _venueContactName2;
        [StorableProperty]
        public string VenueContactName2
        {
            get => _venueContactName2;
            set => SetPropertyField(ref _venueContactName2, value);
        }
        private string _venueContactPhone2;
        [StorableProperty]
        public string VenueContactPhone2
        {
            get => _venueContactPhone2;
            set => SetPropertyField(ref _venueContactPhone2, value);
        }
        private string _venueContactMail2;
        [StorableProperty]
        public string VenueContactMail2
        {
            get => _venueContactMail2;
            set => SetPropertyField(ref _venueContactMail2, value);
        }
        /// <summary>
        /// The four build and teardown times are nullable; null stays null through every copy
        /// method, so an unset date is never turned into a default DateTime.
        /// </summary>
        private DateTime? _constructionStart;
        [StorableProperty]
        public DateTime? ConstructionStart
        {
            get => _constructionStart;
            set => SetPropertyField(ref _constructionStart, value);
        }
        private DateTime? _constructionEnd;
        [StorableProperty]
        public DateTime? ConstructionEnd
        {
            get => _constructionEnd;
            set => SetPropertyField(ref _constructionEnd, value);
        }
        private DateTime? _deconstructionStart;
        [StorableProperty]
        public DateTime? DeconstructionStart
        {
            get => _deconstructionStart;
            set => SetPropertyField(ref _deconstructionStart, value);
        }
        private DateTime? _deconstructionEnd;
        [StorableProperty]
        public DateTime? DeconstructionEnd
        {
            get => _deconstructionEnd;
            set => SetPropertyField(ref _deconstructionEnd, value);
        }
        #endregion properties

        /// <summary>
        /// Copies all 29 properties into an instance the caller has already created; the ref
        /// parameter is never reassigned, so a null target throws NullReferenceException at the
        /// first assignment. Members inherited from StorableBase are not copied, so the target
        /// keeps whatever base values it had.
        /// </summary>
        public void Clone(ref EventDetails clonedObject)
        {
            clonedObject.EventName = EventName;
            clonedObject.EventName2 = EventName2;
            clonedObject.EventRequirements = EventRequirements;
            clonedObject.Street = Street;
            clonedObject.ZipCode = ZipCode;
            clonedObject.City = City;
            clonedObject.Country = Country;
            clonedObject.AddressAddition = AddressAddition;
            clonedObject.AddressAddition2 = AddressAddition2;
            clonedObject.AddressAddition3 = AddressAddition3;
            clonedObject.Details = Details;
            clonedObject.Details2 = Details2;
            clonedObject.Details3 = Details3;
            clonedObject.Details4 = Details4;
            // Venue is copied as a reference, so both instances then point at the same venue
            // object.
            clonedObject.Venue = Venue;
            clonedObject.VenueName = VenueName;
            clonedObject.VenueDetails = VenueDetails;
            clonedObject.VenueDetails2 = VenueDetails2;
            clonedObject.VenueDetails3 = VenueDetails3;
            clonedObject.VenueContactName = VenueContactName;
            clonedObject.VenueContactPhone = VenueContactPhone;
            clonedObject.VenueContactMail = VenueContactMail;
            clonedObject.VenueContactName2 = VenueContactName2;
            clonedObject.VenueContactPhone2 = VenueContactPhone2;
            clonedObject.VenueContactMail2 = VenueContactMail2;
            clonedObject.ConstructionStart = ConstructionStart;
            clonedObject.ConstructionEnd = ConstructionEnd;
            clonedObject.DeconstructionStart = DeconstructionStart;
            clonedObject.DeconstructionEnd = DeconstructionEnd;
        }

        /// <summary>
        /// Creates a new instance filled from the event fields of the process; a null process
        /// throws NullReferenceException. Only the listed values are taken, so base members stay as
        /// the parameterless constructor sets them.
        /// </summary>
        public static EventDetails GetEventDetailsFromProcess(Storable.Process process)
        {
            // The object initializer runs each setter in the order listed, after the constructor
            // has run.
            var eventDetails = new EventDetails
            {
                EventName = process.EventName,
                EventName2 = process.EventName2,
                EventRequirements = process.EventRequirements,
                Street = process.EventStreet,
                ZipCode = process.EventZipcode,
                City = process.EventCity,
                Country = process.EventCountry,
                AddressAddition = process.EventAddressAddition,
                AddressAddition2 = process.EventAddressAddition2,
                AddressAddition3 = process.EventAddressAddition3,
                Details = process.EventDetails,
                Details2 = process.EventDetails2,
                Details3 = process.EventDetails3,
                Details4 = process.EventDetails4,
                Venue = process.Venue,
                VenueName = process.VenueName,
                VenueDetails = process.VenueDetails,
                VenueDetails2 = process.VenueDetails2,
                VenueDetails3 = process.VenueDetails3,
                VenueContactName = process.VenueContactName,
                VenueContactPhone = process.VenueContactPhone,
                VenueContactMail = process.VenueContactMail,
                VenueContactName2 = process.VenueContact2Name,
                VenueContactPhone2 = process.VenueContact2Phone,
                VenueContactMail2 = process.VenueContact2Mail,
                ConstructionStart = process.StartConstruction,
                ConstructionEnd = process.EndConstruction,
                DeconstructionStart = process.StartBreakdown,
                DeconstructionEnd = process.EndBreakdown
            };
            // The returned instance shares the process's Venue object; the text and date values
            // are plain values or immutable strings.
            return eventDetails;
        }

        /// <summary>
        /// Writes all 29 values of eventDetails back onto the process, as the inverse of
        /// GetEventDetailsFromProcess: reading a process and writing the result straight back
        /// leaves those fields unchanged. The process is passed by ref but only its members are
        /// assigned, never the reference itself; a null process or null eventDetails throws
        /// NullReferenceException.
        /// </summary>
        public static void SetProcessEventDetails(ref Storable.Process process, EventDetails eventDetails)
        {
            // Every field is overwritten, including with null, so clearing a value in the details
            // clears it on the process too.
            process.EventName = eventDetails.EventName;
            process.EventName2 = eventDetails.EventName2;
            process.EventRequirements = eventDetails.EventRequirements;
            process.EventStreet = eventDetails.Street;
            process.EventZipcode = eventDetails.ZipCode;
            process.EventCity = eventDetails.City;
            process.EventCountry = eventDetails.Country;
            process.EventAddressAddition = eventDetails.AddressAddition;
            process.EventAddressAddition2 = eventDetails.AddressAddition2;
            process.EventAddressAddition3 = eventDetails.AddressAddition3;
            process.EventDetails = eventDetails.Details;
            process.EventDetails2 = eventDetails.Details2;
            process.EventDetails3 = eventDetails.Details3;
            process.EventDetails4 = eventDetails.Details4;
            // The venue reference is assigned as is, so the process and the details object then
            // share it.
            process.Venue = eventDetails.Venue;
            process.VenueName = eventDetails.VenueName;
            process.VenueDetails = eventDetails.VenueDetails;
            process.VenueDetails2 = eventDetails.VenueDetails2;
            process.VenueDetails3 = eventDetails.VenueDetails3;
            process.VenueContactName = eventDetails.VenueContactName;
            process.VenueContactPhone = eventDetails.VenueContactPhone;
            process.VenueContactMail = eventDetails.VenueContactMail;
            process.VenueContact2Name = eventDetails.VenueContactName2;
            process.VenueContact2Phone = eventDetails.VenueContactPhone2;
            process.VenueContact2Mail = eventDetails.VenueContactMail2;
            // Construction and deconstruction dates map, in that order, to StartConstruction,
            // EndConstruction, StartBreakdown and EndBreakdown.
            process.StartConstruction = eventDetails.ConstructionStart;
            process.EndConstruction = eventDetails.ConstructionEnd;
            process.StartBreakdown = eventDetails.DeconstructionStart;
            process.EndBreakdown = eventDetails.DeconstructionEnd;
        }
    }
}
