/*
 * Local CRUD client for ArticleLocationProtocolEntryDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IArticleLocationProtocolEntryClient : IBaseCrudClient<ArticleLocationProtocolEntryDto>
{
}
