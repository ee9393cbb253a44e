/*
 * Shared CRUD client for crews, plus listing crews by article summary hashcode.
 */
using RenreTra.TransferModels.DTOs;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface ICrewClient : IBaseCrudClient<CrewDto>
{
  Task<List<CrewDto>> GetAllForArticleAsync(string summaryHashcode);
}
