using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ArticleGroupDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IArticleGroupApiClient : IGenericCrudApiClient<ArticleGroupDto>
{
}
