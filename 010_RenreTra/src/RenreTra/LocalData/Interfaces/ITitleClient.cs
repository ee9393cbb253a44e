/*
 * Local CRUD client for TitleDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface ITitleClient : IBaseCrudClient<TitleDto>
{
}
