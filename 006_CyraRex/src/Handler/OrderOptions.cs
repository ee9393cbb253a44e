/*
 * Lists three order kinds: renting, purchase, or both together.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows;

namespace CyraRex.Handler
{
    public enum OrderOptions
    {
        Renting,
        Purchase,
        Both
    }
}
