/*
 * Event data carrying a list of changed positions and, optionally, a list of removed ones. Any
 * list a constructor does not receive stays null, so handlers must check both for null.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    public class PositionsChangedEventArgs : EventArgs
    {
        public List<Position> Positions;
        public List<Position> RemovedPositions;
        public PositionsChangedEventArgs()
        {
            
        }
        public PositionsChangedEventArgs(List<Position> positions)
        {
            Positions = positions;
        }
        public PositionsChangedEventArgs(List<Position> positions, List<Position> removedPositions)
        {
            Positions = positions;
            RemovedPositions = removedPositions;
        }
    }
}
