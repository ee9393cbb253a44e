using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for InventoryArticleDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IInventoryArticleApiClient : IGenericCrudApiClient<InventoryArticleDto>
{
}
