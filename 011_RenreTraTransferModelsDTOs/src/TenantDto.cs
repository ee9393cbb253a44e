/*
 * Tenant carrying only a Name beyond the EntityDto identity and timestamps.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class TenantDto : EntityDto
    {
        public string Name { get; set; }
    }
}
