using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Assigns a device check template to an article: how often the check is due (IntervalDays),
    /// how many days before that it may already be done (IntervalDaysOffset), and whether it is
    /// required before goods issue or after return. Stored in "articlesummarydevicechecktemplates"
    /// with the article in ArticleSummaryHashcode and the template in DeviceCheckTemplateHashcode.
    /// </summary>
    [StorableClass(TableName = "articlesummarydevicechecktemplates")]
    public class ArticleSummaryDeviceCheckTemplate : StorableBase
    {
        private ArticleSummary _articleSummary;
        [StorableProperty]
        public ArticleSummary ArticleSummary
        {
            get => _articleSummary;
            set => SetPropertyField(ref _articleSummary, value);
        }

        private DeviceCheckTemplate _deviceCheckTemplate;
        [StorableProperty]
        public DeviceCheckTemplate DeviceCheckTemplate
        {
            get => _deviceCheckTemplate;
            set => SetPropertyField(ref _deviceCheckTemplate, value);
        }

        private int _intervalDays;
        [StorableProperty]
        public int IntervalDays
        {
            get => _intervalDays;
            set => SetPropertyField(ref _intervalDays, value);
        }

        private int _intervalDaysOffset;
        [StorableProperty]
        public int IntervalDaysOffset
        {
            get => _intervalDaysOffset;
            set => SetPropertyField(ref _intervalDaysOffset, value);
        }

        private bool _deviceCheckBeforeGoodsIssue;
        [StorableProperty]
        public bool DeviceCheckBeforeGoodsIssue
        {
            get => _deviceCheckBeforeGoodsIssue;
            set => SetPropertyField(ref _deviceCheckBeforeGoodsIssue, value);
        }

        private bool _deviceCheckAfterReturn;
        [StorableProperty]
        public bool DeviceCheckAfterReturn
        {
            get => _deviceCheckAfterReturn;
            set => SetPropertyField(ref _deviceCheckAfterReturn, value);
        }

        /// <summary>
        /// Copies template, interval and flags; the target keeps its own hashcode and article.
        /// </summary>
        public void Clone(ref ArticleSummaryDeviceCheckTemplate clonedTemplate)
        {
            clonedTemplate.DeviceCheckTemplate = DeviceCheckTemplate;
            clonedTemplate.IntervalDays = IntervalDays;
            clonedTemplate.IntervalDaysOffset = IntervalDaysOffset;
            clonedTemplate.DeviceCheckBeforeGoodsIssue = DeviceCheckBeforeGoodsIssue;
            clonedTemplate.DeviceCheckAfterReturn = DeviceCheckAfterReturn;
        }
    }
}
