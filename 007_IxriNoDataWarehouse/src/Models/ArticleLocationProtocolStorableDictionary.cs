/*
 * Keeps article location protocols fetched through the web service client and, after each load or
 * reload, links every protocol to its process and warehouse storage place by looking up their
 * hashcodes in the current data collection.
 */
using System;
using AutoMapper;
using IxriNo.DataWarehouse.Controller;
using RenreTra.LocalData.Clients;
using RenreTra.TransferModels.DTOs;
using Microsoft.Extensions.DependencyInjection;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    public class ArticleLocationProtocolStorableDictionary : WebserviceStorableDictionary<ArticleLocationProtocol, ArticleLocationProtocolDto>
    {
        public ArticleLocationProtocolStorableDictionary(IServiceProvider serviceProvider) :
            base(serviceProvider?.GetRequiredService<ArticleLocationProtocolClient>(),
                serviceProvider?.GetRequiredService<IMapper>())
        { }

        protected override void AugmentSubStorables(ArticleLocationProtocol storable)
        {
            // Both links are looked up afresh on each augmentation, replacing whatever objects the
            // protocol held before.
            storable.Process = DataCollection.CurrentInstance.Processes[storable.ProcessHashcode];
            storable.WarehouseStoragePlace =
                DataCollection.CurrentInstance.WarehouseStoragePlaces[storable.WarehouseStoragePlaceHashcode];
        }
    }
}
