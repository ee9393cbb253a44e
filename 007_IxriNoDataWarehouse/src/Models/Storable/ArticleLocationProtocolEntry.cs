using System.Collections.Generic;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// One scanned article of a location protocol; travels as ArticleLocationProtocolEntryDto.
    /// Its images are stored locally under the entry's hashcode.
    /// </summary>
    public class ArticleLocationProtocolEntry : StorableBase
    {
        public string Barcode { get; set; }

        public string ArticleLocationProtocolHashcode { get; set; }

        public List<Image> Images { get; set; } = new List<Image>();
    }
}
