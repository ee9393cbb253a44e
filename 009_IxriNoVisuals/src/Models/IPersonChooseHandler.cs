/*
 * Dialog contract for choosing persons. Callers set the owner, process variation, client and
 * predicate filter, and whether the new button and user persons appear. After ShowDialog they read
 * Saved, the current or selected persons, and the alternate contact and address.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Models
{
    public interface IPersonChooseHandler
    {
        bool Saved { get; }
        DataGrid DataGridPerson { get; }
        Person CurrentPerson { get; }
        List<Person> SelectedPersons { get; }
        Person AlternateContact { get; }
        Person AlternateAddress { get; }
        ProcessVariation ForProcessVariation { get; set; }
        Client ForClient { get; set; }
        System.Windows.Window Owner { get; set; }

        void UseCenterScreenAsWindowStartupLocation(bool useCenterScreen);
        Func<Person, bool> LambdaFilter { get; set; }

        bool EnableNewButton { get; set; }

        bool IncludePersonUser { get; set; }

        /// <summary>
        /// Anwenden der eingegebenen Filter Kriterien.
        /// </summary>
        void Filter();
        bool? ShowDialog();
    }
}
