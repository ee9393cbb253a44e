/*
 * Local cache that stores entities and reads them back by hashcode, per entity type.
 */
using RenreTra.TransferModels.Base;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;
public interface ILocalDataCache
{
  Task StoreEntity<T>(T entity) where T : EntityDto;

  Task<T> GetEntity<T>(string hashcode) where T : EntityDto, new();
}
