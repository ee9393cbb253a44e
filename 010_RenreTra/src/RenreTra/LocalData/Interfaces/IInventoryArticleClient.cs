/*
 * Local CRUD client for InventoryArticleDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IInventoryArticleClient : IBaseCrudClient<InventoryArticleDto>
{
}
