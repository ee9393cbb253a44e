/*
 * Shipping option with a name, a text and a pickup flag, on the EntityDto base.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class ShippingDto : EntityDto
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public bool IsPickup { get; set; }
    }
}
