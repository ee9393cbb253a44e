using RenreTra.Common.Enums;
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
	/// Printer setup kept with its template; OwnerType tells which kind of owner the entry belongs
	/// to.
	/// </summary>
	public class PrintServerDto : EntityDto
    {
        /// <summary>
        /// Name of PrintServer
        /// </summary>
        [Import]
        [Export]
        public string Name { get; set; }

        /// <summary>
        /// Clients can have data for PrintServer
        /// </summary>
        [Import]
        [Export]
        public OwnerType OwnerType { get; set; }

        /// <summary>
        /// Hashcode of Template for PrintServer
        /// </summary>
        [Import]
        [Export]
        public string TemplateHashcode { get; set; }

        /// <summary>
        /// Visible to all or only for creator
        /// </summary>
        [Import]
        [Export]
        public bool VisibleForAll { get; set; }

        /// <summary>
        /// Name of the target printer.
        /// </summary>
        [Import]
        [Export]
        public string PrinterName { get; set; }
    }
}
