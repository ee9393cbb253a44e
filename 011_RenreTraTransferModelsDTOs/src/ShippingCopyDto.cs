/*
 * A shipping method copied onto a process through ProcessDto.Shipping, keeping the source's
 * hashcode, name, text and two flags.
 */
using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	public class ShippingCopyDto : EntityDto
    {
        /// <summary>
        /// Hashcode source designation copy
        /// </summary>
        [Import]
        [Export]
        public string SourceHashcode { get; set; }
        [Import]
        [Export]
        public string Name { get; set; }
        [Import]
        [Export]
        public bool CheckMeansOfTransportInProcess { get; set; }
        [Import]
        [Export]
        public string Text { get; set; }
        /// <summary>
        /// The explicit false matches bool's default, so a new copy is not a pickup.
        /// </summary>
        [Import]
        [Export]
        public bool IsPickup { get; set; } = false;
    }
}
