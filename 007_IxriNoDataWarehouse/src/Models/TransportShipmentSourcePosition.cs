using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models
{
    /// <summary>
    /// One source position of a shipment along with its check status.
    /// </summary>
    public class TransportShipmentSourcePosition
    {
        /// <summary>
        /// Am source item liegt kein Problem mehr vor
        /// </summary>
        public bool StatusOK { get; set; }

        /// <summary>
        /// Free text belonging with StatusOK.
        /// </summary>
        public string StatusReason { get; set; }

        /// <summary>
        /// Inhalt je nach Typ
        /// </summary>
        public Position Content { get; set; }

        /// <summary>
        /// Free grouping label.
        /// </summary>
        public string SubGroup { get; set; }

        /// <summary>
        /// Falls ein Requestitem den RequestitemType CHARGE hat
        /// wird hier die anteilige Summe am Charge abgespeichert
        /// </summary>
        public decimal ChargedAmount { get; set; }

        /// <summary>
        /// Die mobil hinterlegten Seriennummern die OneToMany an das jeweiilige PostitionInstance
        /// hängen mit @ControllUpdate gesetzt werden
        /// </summary>
        public List<Serial> Serials { get; internal set; } // SERIALCONTROLLED

        /// <summary>
        /// zusätzliche Seriennummern, die rausgehen sollen, unabhängig von der Menge
        /// Liegt der User strom ab, so wird der muss noch eine verknüpfung in der packlist geschrieben werden
        /// </summary>
        public List<Serial> AdditionalSerials { get; internal set; }

        /// <summary>
        /// Die mobil hinterlegten einzelne Artikel die OneToMany an das jeweilige PostitionInstance
        /// hängen mit @ControllUpdate gesetzt werden
        /// </summary>
        public List<ArticleInstance> Articles { get; internal set; } // ARTICLENUMBERCONTROLLED
    }
}
