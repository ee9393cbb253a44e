/*
 * Lets code that knows this control only as an IInactiveCommandHolder reach the control's command
 * bindings.
 */
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using RenreTra.TransferModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// This is an explicit implementation, so the member is visible only through the interface;
        /// it forwards to the CommandBindings property the control inherits.
        /// </summary>
        CommandBindingCollection IInactiveCommandHolder.CommandBindings => CommandBindings;

    }
}
