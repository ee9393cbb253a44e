/*
 * Local CRUD client for ArticleLocationProtocolDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IArticleLocationProtocolClient : IBaseCrudClient<ArticleLocationProtocolDto>
{
}
