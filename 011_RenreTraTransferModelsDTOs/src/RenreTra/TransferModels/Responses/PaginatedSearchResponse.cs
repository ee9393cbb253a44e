using System.Collections.Generic;

namespace RenreTra.TransferModels.Responses
{
    /// <summary>
    /// One page of a search.
    /// </summary>
    public class PaginatedSearchResponse<T>
    {
        public List<T> Items { get; set; } = new List<T>();
    }
}
