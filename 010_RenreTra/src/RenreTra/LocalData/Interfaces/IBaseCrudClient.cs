using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using RenreTra.TransferModels.Responses.Scan;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

/// <summary>
/// Shared CRUD contract for entity clients. T must derive from EntityDto, and entities are
/// addressed by a string hashcode.
/// </summary>
public interface IBaseCrudClient<T> where T : EntityDto
{
  /// <summary>
  /// Tries to create a new entity on the server. 
  /// </summary>
  /// <returns>uploaded entity or null if one of the server instances is not connected.</returns>
  Task<T> CreateAsync(T dto, CancellationToken cancellationToken = default);

  /// <summary>
  /// Deletes the entity on the server
  /// </summary>
  /// <param name="hashcode">hashcode of the entity to delete</param>
  Task<bool> DeleteAsync(string hashcode, CancellationToken cancellationToken = default);

  /// <summary>
  /// Tries to load an entity from one of the server instances by the hashcode.
  /// </summary>
  /// <param name="hashcode">hashcode of the entity to load.</param>
  /// <returns>Loaded entity or null if not found or if one of the server instances is not connected.</returns>
  Task<T> GetByHashcodeAsync(string hashcode, CancellationToken cancellationToken = default);

  /// <summary>
  /// Tries to partially update an existing entity the server. 
  /// </summary>
  /// <returns>uploaded entity or null if one of the server instances is not connected.</returns>
  Task<bool> PatchAsync(string hashcode, Dictionary<string, object> properties, CancellationToken cancellationToken = default);

  /// <summary>
  /// Searches for entities on one of the server instances.
  /// </summary>
  /// <param name="filter">Search parameters</param>
  /// <param name="limit">Max entities to return</param>
  /// <returns>List of entities matching the search parameters stored on the servers.</returns>
  Task<List<T>> SearchAsync(int start = 0, int? limit = null,
    List<SearchParameter> filter = null, string orderBy = null, bool desc = false, CancellationToken cancellationToken = default);

  /// <summary>
  /// Tries to update an existing entity the server. 
  /// </summary>
  /// <returns>updated entity or null if one of the server instances is not connected.</returns>
  Task<bool> UpdateAsync(T dto, CancellationToken cancellationToken = default);

  /// <summary>
  /// Searches the server for entities stored.
  /// </summary>
  /// <param name="filter">Search parameters</param>
  /// <param name="limit">Max entities to return</param>
  /// <returns>List of entities matching the search parameters stored on the server.</returns>
  Task<PaginatedSearchResponse<T>> PaginatedSearchAsync(int start = 0, int? limit = null, List<SearchParameter> filter = null, string orderBy = null, bool desc = false, CancellationToken cancellationToken = default);
}
