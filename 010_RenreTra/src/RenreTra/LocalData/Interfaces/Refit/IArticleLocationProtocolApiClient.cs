using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ArticleLocationProtocolDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IArticleLocationProtocolApiClient : IGenericCrudApiClient<ArticleLocationProtocolDto>
{
}
