/*
 * Warehouse with a name and an address.
 */
using System;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
    public class WarehouseDto : EntityDto
    {
        public string Name { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Zipcode { get; set; }

        /// <summary>
        /// DateChanged, DateCreated and Deleted are separate properties; setting them does not
        /// change the inherited Changed, Created or IsDeleted.
        /// </summary>
        public DateTime DateChanged { get; set; }
        public DateTime DateCreated { get; set; }
        public bool Deleted { get; set; }
    }
}
