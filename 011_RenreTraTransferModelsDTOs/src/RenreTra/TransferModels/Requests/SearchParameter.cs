using RenreTra.TransferModels.Enum;

namespace RenreTra.TransferModels.Requests
{
    /// <summary>
    /// One filter of a search: the property, its value as text and how they compare.
    /// </summary>
    public class SearchParameter
    {
        public string PropertyName { get; set; }

        public string PropertyValue { get; set; }

        public SearchOperator SearchOperator { get; set; }
    }
}
