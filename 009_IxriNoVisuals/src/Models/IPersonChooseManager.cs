/*
 * Factory for person choose dialogs filtered by person type. Further overloads add variations, a
 * client, or a person, a process type and a multiselect flag.
 */
using System.Collections.Generic;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Models
{
    public interface IPersonChooseManager
    {
        /// <summary>
        /// A call with only these two arguments binds here, because C# prefers the overload that
        /// needs no default values.
        /// </summary>
        IPersonChooseHandler CreateNewPersonChooseHandler(DataCollection dataCollection, PersonType personType);
        IPersonChooseHandler CreateNewPersonChooseHandler(DataCollection dataCollection, PersonType personType, List<PersonVariation> personVariations = null);
        /// <summary>
        /// A literal null as fourth argument fits both this and the last overload, so callers need
        /// a typed value or a named argument.
        /// </summary>
        IPersonChooseHandler CreateNewPersonChooseHandler(DataCollection dataCollection, PersonType personType, List<PersonVariation> personVariations = null, Client client = null);

        IPersonChooseHandler CreateNewPersonChooseHandler(DataCollection dataCollection, PersonType personType, List<PersonVariation> personVariations = null, Person filterForPerson = null, ProcessType processType = null, bool enableMultiSelect = false);
    }
}
