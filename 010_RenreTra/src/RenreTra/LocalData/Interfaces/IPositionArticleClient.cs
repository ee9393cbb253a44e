/*
 * Local CRUD client for PositionArticleDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IPositionArticleClient : IBaseCrudClient<PositionArticleDto>
{
}
