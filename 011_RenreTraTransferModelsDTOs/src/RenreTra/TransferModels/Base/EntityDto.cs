/*
 * Base for transfer objects: a string Hashcode as identity, plus a soft-delete flag and creation
 * and change timestamps.
 */
using System;

namespace RenreTra.TransferModels.Base
{
    public class EntityDto
    {
        public EntityDto()
        {
            // Each new instance gets a fresh GUID in "N" format, which is 32 hex digits without
            // hyphens; a serializer or caller that sets Hashcode afterwards replaces it.
            Hashcode = Guid.NewGuid().ToString("N");
        }

        public string Hashcode { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// Non-nullable, so both stay DateTime.MinValue until assigned.
        /// </summary>
        public DateTime Created { get; set; }
        public DateTime Changed { get; set; }
    }
}
