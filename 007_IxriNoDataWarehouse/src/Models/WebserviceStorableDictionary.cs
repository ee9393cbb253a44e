/*
 * Caches storables that come from a web service: the indexer and the EnsureLoaded overloads answer
 * from the inner dictionary and fetch misses through the CRUD client, and the mapper turns each
 * DTO into a storable. After each fetch the subclass's AugmentSubStorables hook fills in
 * references to related objects. Calls block on the client's tasks via Result.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Controller;
using RenreTra.LocalData.Bases;
using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Enum;
using RenreTra.TransferModels.Requests;

namespace IxriNo.DataWarehouse.Models
{
    public abstract class WebserviceStorableDictionary<TStorable, TDto> : StorableDictionary<TStorable>
        where TStorable : class, IStorableBase, new()
        where TDto : EntityDto
    {
        private readonly BaseCrudClient<TDto> _client;
        private IMapper _mapper;

        public WebserviceStorableDictionary(BaseCrudClient<TDto> client, IMapper mapper)
        {
            _client = client;
            _mapper = mapper;
        }

        /// <summary>
        /// Declared with new, so code holding this object as a plain StorableDictionary uses the
        /// base indexer and never triggers a fetch.
        /// </summary>
        public new TStorable this[string key]
        {
            get
            {
                // A null key returns null on reads and is ignored on writes.
                if (key == null)
                {
                    return default(TStorable);
                }

                if (_dictionary.ContainsKey(key))
                {
                    return _dictionary[key];
                }

                // A miss loads from the service. EnsureLoaded stores loaded results in the
                // dictionary.
                return EnsureLoaded(new []{key}).FirstOrDefault();
            }
            set
            {
                if (key != null)
                {
                    _dictionary[key] = value;
                }
            }
        }

        /// <summary>
        /// ensures that the specified storables are available in the collection and returns all storables with
        /// the specified hashcodes
        /// </summary>
        public List<TStorable> EnsureLoaded(IEnumerable<string> hashcodes, LoadingOptions loadingOptions = null)
        {
            var result = new List<TStorable>();
            var loadHashcodes = new List<string>();
            // When the own configuration flag is off, nothing is returned, not even storables
            // already in the dictionary.
            if (!DataCollection.CurrentInstance.BelvidorOwnConfigured)
            {
                return result;
            }
            foreach (string hashcode in hashcodes)
            {
                var existingStorable = _dictionary.GetValueOrDefault(hashcode);
                if (existingStorable != null)
                {
                    result.Add(existingStorable);
                }
                else
                {
                    loadHashcodes.Add(hashcode);
                }
            }

            if (loadHashcodes.Count > 0)
            {
                var loadedEntities = _client
                    .SearchAsync(0, null, new List<SearchParameter>()
                    {
                        new SearchParameter()
                        {
                            // All misses go into a single IsInList search, e.g. misses a and b
                            // become the value "a,b".
                            PropertyName = "Hashcode",
                            PropertyValue = string.Join(",", loadHashcodes.Distinct()),
                            SearchOperator = SearchOperator.IsInList
                        }
                    }).Result;
                // Loaded entities are mapped, added to the dictionary and augmented, like Reload.
                var loadedStorables = _mapper.Map<List<TStorable>>(loadedEntities);
                // The whole batch is stored before the hook runs for any item, so every storable
                // from this fetch is already in the dictionary during augmentation.
                foreach (var loadedStorable in loadedStorables)
                {
                    this[loadedStorable.Hashcode] = loadedStorable;
                }
                foreach (var loadedStorable in loadedStorables)
                {
                    AugmentSubStorables(loadedStorable);
                }
                // Cached storables come first in the result, then fetched ones in the order the
                // service returned them; hashcodes the service does not know are simply absent.
                result.AddRange(loadedStorables);
            }

            return result;
        }

        /// <summary>
        /// reloads a storable with its corresponding hashcode without initialiting any sub-storables. Use this only
        /// if this is REALLY necessary!
        /// </summary>
        public TStorable Reload(string hashcode)
        {
            // Unlike EnsureLoaded, Reload fetches even when the storable is cached and replaces
            // the cached instance with the new one.
            var loadedEntity = _client.GetByHashcodeAsync(hashcode).Result;
            var updatedStorable = _mapper.Map<TStorable>(loadedEntity);
            this[updatedStorable.Hashcode] = updatedStorable;
            AugmentSubStorables(updatedStorable);
            return updatedStorable;
        }

        /// <summary>
        /// Single-hashcode variant: it does not check the configuration flag, and a storable
        /// fetched here is returned but not stored in the dictionary, so a later call fetches it
        /// again.
        /// </summary>
        public TStorable EnsureLoaded(string hashcode)
        {
            TStorable storable = _dictionary.GetValueOrDefault(hashcode);
            if (storable == null)
            {
                var dto = _client.GetByHashcodeAsync(hashcode)?.Result;
                if (dto != null)
                {
                    storable = _mapper.Map<TStorable>(dto);
                }
            }

            if (storable != null)
            {
                // always re-augment sub-storables because else they would not be overwritten.
                AugmentSubStorables(storable);
            }

            return storable;
        }

        /// <summary>
        /// Subclasses resolve a storable's hashcode references here; it runs after each fetch and
        /// on each EnsureLoaded(string) call that finds a storable.
        /// </summary>
        protected abstract void AugmentSubStorables(TStorable storable);
    }
}
