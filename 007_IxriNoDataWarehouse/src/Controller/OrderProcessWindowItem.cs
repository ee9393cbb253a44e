/*
 * Pairs a position with its list of supply selections and passes on the status flags and tooltip
 * of the inherited Content, giving false, or a null tooltip, when Content is null.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    public class OrderProcessWindowItem : SelectionHelper<Position, List<SelectionHelper<Supply, Position, Warehouse, string>>>
    {
        public bool StatusOK => Content?.StatusOK ?? false;

        public bool StatusNotOK => Content?.StatusNotOK ?? false;

        public bool StatusNotOKOffer => Content?.StatusNotOKOffer ?? false;

        public bool StatusChecked => Content?.StatusChecked ?? false;

        public string StatusToolTip => Content?.StatusToolTip;
    }
}
