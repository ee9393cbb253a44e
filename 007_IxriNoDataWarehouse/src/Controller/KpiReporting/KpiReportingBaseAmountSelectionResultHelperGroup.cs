/*
 * Adds cached Amount totals to the turnover and margin totals of
 * KpiReportingBaseSelectionResultHelperGroup. It splits entries into the Start–End span and
 * everything else with the inherited SelectionResultHelperIsOriginalTimespan. Subclasses supply
 * the entries by overriding AmountSelectionResultHelpersParentType.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller.KpiReporting
{
    public class KpiReportingBaseAmountSelectionResultHelperGroup : KpiReportingBaseSelectionResultHelperGroup
    {
        /// <summary>
        /// A get-only auto-property without an initializer, so it is null unless a subclass
        /// overrides it, in which case both totals come out as 0.
        /// </summary>
        public virtual List<KpiReportingBaseAmountSelectionResultHelper> AmountSelectionResultHelpersParentType
        {
            get;
        }

        private decimal? _totalAmount;
        /// <summary>
        /// Computed once and then cached, so Start, End and the entries must be final before the
        /// first read. A null source caches 0 as well, so a source that becomes non-null later is
        /// not picked up.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                if( _totalAmount == null && this.AmountSelectionResultHelpersParentType != null )
                {
                    var helpers = GetSelectionHelpersCurrentYear( AmountSelectionResultHelpersParentType );
                    _totalAmount = helpers.Sum( h => h.Amount );
                }

                if( _totalAmount == null )
                {
                    _totalAmount = 0;
                }

                return ( (decimal)_totalAmount );
            }
        }

        private decimal? _totalAmountYearBefore;
        public decimal TotalAmountYearBefore
        {
            get
            {
                if( _totalAmountYearBefore == null && this.AmountSelectionResultHelpersParentType != null )
                {
                    var helpers = GetSelectionHelpersYearBefore( AmountSelectionResultHelpersParentType );
                    _totalAmountYearBefore = helpers.Sum( h => h.Amount );
                }

                if( _totalAmountYearBefore == null )
                {
                    _totalAmountYearBefore = 0;
                }

                return ( (decimal)_totalAmountYearBefore );
            }
        }

        public List<KpiReportingBaseAmountSelectionResultHelper> GetSelectionHelpersCurrentYear( List<KpiReportingBaseAmountSelectionResultHelper> sourceHelpers )
        {
            var helpers = new List<KpiReportingBaseAmountSelectionResultHelper>();

            foreach( var helper in sourceHelpers )
            {
                if( SelectionResultHelperIsOriginalTimespan( helper, Start, End ) )
                {
                    helpers.Add( helper );
                }
            }

            return ( helpers );
        }

        /// <summary>
        /// Takes every entry outside Start–End, including months after End, not only those of the
        /// previous year.
        /// </summary>
        public List<KpiReportingBaseAmountSelectionResultHelper> GetSelectionHelpersYearBefore( List<KpiReportingBaseAmountSelectionResultHelper> sourceHelpers )
        {
            var helpers = new List<KpiReportingBaseAmountSelectionResultHelper>();

            foreach( var helper in sourceHelpers )
            {
                if( !SelectionResultHelperIsOriginalTimespan( helper, Start, End ) )
                {
                    helpers.Add( helper );
                }
            }

            return ( helpers );
        }
    }
}
