/*
 * Holds one property's value on a position and on an article, each with an optional display
 * override. A flag records whether the position value should be overwritten.
 */
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    public class PositionArticleDifferenceHelperValue
    {
        public string Property { get; set; }
        public string PropertyName { get; set; }
        public object PositionValue { get; set; }
        public object ArticleValue { get; set; }

        /// <summary>
        /// Returns the override when one is set, otherwise the raw PositionValue. Setting null
        /// clears the override, so the raw value shows again.
        /// </summary>
        public object ShownPositionValue
        {
            get
            {
                object returnValue = PositionValue;
                if (_shownPositionValue != null)
                {
                    returnValue = _shownPositionValue;
                }
                return returnValue;
            }

            set
            {
                _shownPositionValue = value;
            }
        }
        /// <summary>
        /// Same rule as ShownPositionValue, falling back to ArticleValue when no override is set.
        /// </summary>
        public object ShownArticleValue
        {
            get
            {
                object returnValue = ArticleValue;
                if (_shownArticleValue != null)
                {
                    returnValue = _shownArticleValue;
                }
                return returnValue;
            }

            set
            {
                _shownArticleValue = value;
            }
        }
        public bool OverwritePositionValue { get; set; }
        private object _shownPositionValue;
        private object _shownArticleValue;

    }
}
