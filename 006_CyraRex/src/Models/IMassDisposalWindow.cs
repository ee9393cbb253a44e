/*
 * Reports whether the disposal window saved, and which positions it holds.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace CyraRex.Models
{
    public interface IMassDisposalWindow
    {
        bool Saved { get; }
        List<Position> Positions { get; }
    }
}
