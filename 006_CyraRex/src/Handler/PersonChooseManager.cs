/*
 * Keeps one lazily created manager whose overloads each build a new PersonChooseHandler from a
 * data collection and person type, forwarding any variations, client, filter person, process type
 * or multi-select flag unchanged.
 */
using System.Collections.Generic;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;

namespace CyraRex.Handler
{
    public class PersonChooseManager : IPersonChooseManager
    {
        private static PersonChooseManager _instance;

        /// <summary>
        /// Private so that Instance is the only way to obtain a manager.
        /// </summary>
        private PersonChooseManager()
        {

        }

        public static PersonChooseManager Instance
        {
            get
            {
                // Created on first access; every later read returns that same object.
                if (_instance == null)
                {
                    _instance = new PersonChooseManager();
                }
                return _instance;
            }
        }

        public IPersonChooseHandler CreateNewPersonChooseHandler(DataCollection dataCollection, PersonType personType)
        {
            return new PersonChooseHandler(dataCollection, personType);
        }

        /// <summary>
        /// A call giving only a collection and type binds to the two-parameter overload, since C#
        /// prefers candidates that omit no optional arguments.
        /// </summary>
        public IPersonChooseHandler CreateNewPersonChooseHandler(DataCollection dataCollection, PersonType personType, List<PersonVariation> personVariations = null)
        {
            return new PersonChooseHandler(dataCollection, personType, personVariations);
        }

        public IPersonChooseHandler CreateNewPersonChooseHandler(DataCollection dataCollection, PersonType personType, List<PersonVariation> personVariations = null, Client client = null)
        {
            // Client is passed by name, so the handler's parameters between variations and client
            // keep their defaults.
            return new PersonChooseHandler(dataCollection, personType, personVariations, client: client);
        }

        public IPersonChooseHandler CreateNewPersonChooseHandler(DataCollection dataCollection, PersonType personType, List<PersonVariation> personVariations = null, Person filterForPerson = null, ProcessType forProcessType = null, bool enableMultiSelect = false)
        {
            return new PersonChooseHandler(dataCollection, personType, personVariations, filterForPerson, forProcessType, enableMultiSelect);
        }
    }
}
