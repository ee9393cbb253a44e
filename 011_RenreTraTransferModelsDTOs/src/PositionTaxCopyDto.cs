/*
 * A tax record copied onto a position, extending TaxDto with the hashcode of its source.
 */
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	public class PositionTaxCopyDto : TaxDto
    {
        /// <summary>
        /// source owner of copy
        /// </summary>
        [Import]
        [Export]
        public string SourceHashcode { get; set; }
    }
}
