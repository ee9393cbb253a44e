using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ArticleLocationProtocolEntryDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IArticleLocationProtocolEntryApiClient : IGenericCrudApiClient<ArticleLocationProtocolEntryDto>
{
}
