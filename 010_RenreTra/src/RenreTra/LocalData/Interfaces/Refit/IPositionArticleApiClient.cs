using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for PositionArticleDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IPositionArticleApiClient : IGenericCrudApiClient<PositionArticleDto>
{
}
