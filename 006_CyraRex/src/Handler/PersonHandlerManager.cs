/*
 * Hands out one lazily created shared instance that builds edit handlers for Person records. The
 * first overload always builds a PersonHandler from a person type and an optional variation. The
 * second overload picks the handler class from the existing person's PersonVariation. Company and
 * Person variations get a PersonHandler, Contact gets a ContactHandler and CompanyAddress gets an
 * AddressHandler. Any other variation returns null.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;

namespace CyraRex.Handler
{
    public class PersonHandlerManager : IPersonHandlerManager
    {

        private static PersonHandlerManager _instance;

        /// <summary>
        /// The private constructor forces callers to go through Instance, which creates the object
        /// on first read and returns that same object afterwards.
        /// </summary>
        private PersonHandlerManager()
        {
        }

        public static PersonHandlerManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PersonHandlerManager();
                }

                return _instance;
            }
        }

        public IStorableHandler<Person> CreateNewPersonHandler(DataCollection dataCollection, PersonType personType, PersonVariation personVariation = null)
        {
            return new PersonHandler(dataCollection, personType, personVariation);
        }

        /// <summary>
        /// The person must not be null, because its PersonVariation is read at once. Of the three
        /// handler types, preventSave reaches only PersonHandler.
        /// </summary>
        public IStorableHandler<Person> CreateNewPersonHandler(DataCollection dataCollection, PersonType personType, Person person, bool preventSave)
        {
            PersonVariation v = person.PersonVariation;

            IStorableHandler<Person> handler = null;

            if (v == PersonVariation.Company || v == PersonVariation.Person)
            {
                handler = new PersonHandler(dataCollection, personType, person, preventSave);
            }
            else if (v == PersonVariation.Contact)
            {
                handler = new ContactHandler(dataCollection, personType, CallingHandlerManager.Instance, PersonChooseManager.Instance, person);
            }
            else if (v == PersonVariation.CompanyAddress)
            {
                handler = new AddressHandler(dataCollection, personType, PersonChooseManager.Instance, person);
            }

            return handler;
        }
    }
}
