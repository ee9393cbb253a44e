/*
 * Storable vehicle of a person in the personvehicles table, with name, licence plate, and maximum
 * load weight and volume. Only PersonHashcode is stored. The Person object is a companion to it:
 * setting the object either updates the hashcode or looks the person up from the hashcode already
 * held.
 */
using IxriNo.Core.Storing.Attributes;

namespace IxriNo.DataWarehouse.Models.Storable
{    
    [StorableClass(TableName = "personvehicles")]
    public class PersonVehicle : Generator.StorableBase
    {
        private string _personHashcode;
        private Person _person;
        private string _name;
        private string _licensePlate;
        private decimal _maxLoadWeight;
        private decimal _maxLoadVolume;
        [StorableProperty]
        public string PersonHashcode
        {
            get { return _personHashcode; }
            set { SetPropertyField(ref _personHashcode, value, "PersonHashcode"); }
        }
        public Person Person
        {
            get { return _person; }
            // A person with a non-empty Hashcode sets PersonHashcode. Otherwise, if a hashcode is
            // already held, the person is looked up in
            // DataCollection.CurrentInstance.PersonCustomer by it, so assigning null does not
            // clear the link. Person becomes null only when no hashcode is held.
            set
            {
                _person = value;
                if (_person != null && !string.IsNullOrEmpty(_person.Hashcode))
                {
                    PersonHashcode = _person.Hashcode;
                }
                else if (!string.IsNullOrEmpty(_personHashcode))
                {
                    _person = DataCollection.CurrentInstance.PersonCustomer[PersonHashcode];
                }
                else
                    _person = null;
            }
        }
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value, "Name"); }
        }
        [StorableProperty]
        public string LicensePlate
        {
            get { return _licensePlate; }
            set { SetPropertyField(ref _licensePlate, value, "LicensePlate"); }
        }
        [StorableProperty]
        public decimal MaxLoadWeight
        {
            get { return _maxLoadWeight; }
            set { SetPropertyField(ref _maxLoadWeight, value, "MaxLoadWeight"); }
        }
        [StorableProperty]
        public decimal MaxLoadVolume
        {
            get { return _maxLoadVolume; }
            set { SetPropertyField(ref _maxLoadVolume, value, "MaxLoadVolume"); }
        }
    }
}
