/*
 * Represents one production team within a process project. It records the production type and the
 * contact persons. The project is referenced by hashcode, while contacts are linked through a
 * cross table instead of being copied into this row.
 */
using System;
using System.Collections.Generic;
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "productionteams")]
    public class ProductionTeam : StorableBase
    {
        #region Properties

        private string _processProjectHashcode;
        [StorableProperty]
        public string ProcessProjectHashcode
        {
            get => _processProjectHashcode;
            set => SetPropertyField(ref _processProjectHashcode, value);
        }

        private ProductionType _productionType;
        [StorableProperty]
        public ProductionType ProductionType
        {
            get => _productionType;
            set => SetPropertyField(ref _productionType, value);
        }

        /// <summary>
        /// Ansprechpartner Person
        /// </summary>
        private List<Person> _personContacts;
        /// <summary>
        /// Each contact is a link row in "productionteamcontacts" that points at an existing
        /// Person, so no new person is created.
        /// </summary>
        [StorableProperty(TableName = "productionteamcontacts", CollectionType = StorableProperty.CollectionDataType.CrossTable, Type = StorableProperty.StorableType.Link)]
        public List<Person> PersonContacts
        {
            get => _personContacts;
            set => SetPropertyField(ref _personContacts, value);
        }

        #endregion

        public ProductionTeam()
        {
            // Starts with an empty contact list so callers can add to it without a null check.
            PersonContacts = new List<Person>();
        }
        #region Methods


        #endregion


    }
}
