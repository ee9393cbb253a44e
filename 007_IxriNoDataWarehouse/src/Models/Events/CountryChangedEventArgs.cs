/*
 * Selection-changed arguments for routed events that also carry a Country value, stored as given
 * next to the removed and added item lists of the base class.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.DataWarehouse.Models.Events
{
    public class CountryChangedEventArgs : SelectionChangedEventArgs
    {
        public CountryChangedEventArgs(RoutedEvent id, IList removedItems, IList addedItems, Country country) : base(id, removedItems, addedItems)
        {
            Country = country;
        }

        public Country Country { get; set; }
    }
}
