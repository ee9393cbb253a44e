/*
 * Creates person editors, either new for a type and optional variation or for an existing person,
 * with preventSave defaulting to false.
 */
using System.Windows;
using System.Windows.Controls;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Models
{
    public interface IPersonHandlerManager
    {
        IStorableHandler<Person> CreateNewPersonHandler(DataCollection dataCollection, PersonType personType, PersonVariation personVariation = null);

        IStorableHandler<Person> CreateNewPersonHandler(DataCollection dataCollection, PersonType personType, Person person, bool preventSave = false);

    }

}
