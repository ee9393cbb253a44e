/*
 * Links an article group to a client together with a maximum discount, stored under the table
 * clientarticlegroups.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "clientarticlegroups")]
    public class ClientArticleGroup : StorableBase
    {
        private ArticleGroup _articleGroup;
        /// <summary>
        /// Every property in this class carries StorableType.DoNotSerialize on its attribute,
        /// unlike the default StorableProperty() used by the other classes here.
        /// </summary>
        [StorableProperty(Type = StorableProperty.StorableType.DoNotSerialize)]
        public ArticleGroup ArticleGroup
        {
            get => _articleGroup;
            set => SetPropertyField(ref _articleGroup, value);
        }

        private Client _client;
        [StorableProperty(Type = StorableProperty.StorableType.DoNotSerialize)]
        public Client Client
        {
            get => _client;
            set => SetPropertyField(ref _client, value);
        }

        /// <summary>
        /// Non-nullable decimal: an unset discount reads as 0, not null.
        /// </summary>
        private decimal _maximumDiscount;
        [StorableProperty(Type = StorableProperty.StorableType.DoNotSerialize)]
        public decimal MaximumDiscount
        {
            get => _maximumDiscount;
            set => SetPropertyField(ref _maximumDiscount, value);
        }
    }
}
