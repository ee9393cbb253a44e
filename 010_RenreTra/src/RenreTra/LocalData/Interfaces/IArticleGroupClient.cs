/*
 * Local CRUD client for ArticleGroupDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IArticleGroupClient : IBaseCrudClient<ArticleGroupDto>
{
}
