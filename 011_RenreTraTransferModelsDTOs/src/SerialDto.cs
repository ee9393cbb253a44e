using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
	/// Single serial item with storage and booking state flags.
	/// </summary>
	public class SerialDto : EntityDto
    {
        /// <summary>
        /// The storage place of the serial. If not set a permanent warehouse is the storageplcae
        /// </summary>
        [Import(exportOnly: false)]
        [Export(exportOnly: false)]
        public string WarehouseStoragePlaceHashcode { get; set; }

        /// <summary>
        /// The summary or article the serial is related to
        /// </summary>
        [Import(exportOnly: false)]
        [Export(exportOnly: false)]
        public string SummaryHashcode { get; set; }

        /// <summary>
        /// The serial number
        /// </summary>
        [Import]
        [Export]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Comment for permanent warehouse
        /// </summary>
        [Import]
        [Export]
        public string Comment { get; set; }

        /// <summary>
        /// Hashcode of process owning serial
        /// </summary>
        [Import(exportOnly: false)]
        [Export(exportOnly: false)]
        public string ProcessHashcode { get; set; }

        /// <summary>
        /// Temporary reservation for process
        /// </summary>
        [Import]
        [Export]
        public bool IsReserved { get; set; }

        /// <summary>
        /// Bill definitly
        /// </summary>
        [Import]
        [Export]
        public bool IsBilled { get; set; }

        /// <summary>
        /// Serial not backed to warehouse
        /// </summary>
        [Import]
        [Export]
        public bool IsArchived { get; set; }

        /// <summary>
        /// Flags the serial as broken.
        /// </summary>
        [Import]
        [Export]
        public bool IsBroken { get; set; }
    }
}
