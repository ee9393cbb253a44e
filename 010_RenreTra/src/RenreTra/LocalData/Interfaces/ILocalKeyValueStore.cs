/*
 * Local async key-value store: set any object, read it typed, delete it.
 */
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface ILocalKeyValueStore
{
  Task DeleteAsync(string key);

  Task<T> GetAsync<T>(string key);

  Task SetAsync(string key, object obj);
}
