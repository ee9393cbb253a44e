/*
 * Overlays client-specific article texts onto order positions. The list overload walks the
 * positions, the middle overload picks the matching override for the given client, and the first
 * overload copies that override's non-empty fields onto the position in place.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class ArticleSummaryClientOverrideController
    {
        /// <summary>
        /// A field group is copied only when its plain text is non-empty, so an empty override
        /// value keeps the position's own text. The formatted companion is copied along with the
        /// plain text even if the formatted value itself is empty.
        /// </summary>
        public static void ApplyOverride(Position position, ArticleSummaryClientOverride or)
        {
            if (!string.IsNullOrEmpty(or.Name))
            {
                position.Name = or.Name;
                position.FormattedName = or.FormattedName;
            }
            if (!string.IsNullOrEmpty(or.Barcode))
            {
                position.ArticleNumber = or.Barcode;
            }
            if (!string.IsNullOrEmpty(or.Info))
            {
                position.Info = or.Info;
                position.FormattedInfo = or.FormattedInfo;
            }
            if (!string.IsNullOrEmpty(or.Info2))
            {
                position.Info2 = or.Info2;
                position.FormattedInfo2 = or.FormattedInfo2;
            }
            if (!string.IsNullOrEmpty(or.Info3))
            {
                position.Info3 = or.Info3;
                position.FormattedInfo3 = or.FormattedInfo3;
            }
        }

        public static void ApplyOverride(Position position, Client client, IEnumerable<ArticleSummaryClientOverride> overrides)
        {
            // Only the first override matching both article summary and client is applied.
            // Positions without an article summary never match because of the null check.
            var or = overrides.FirstOrDefault(o => o.ArticleSummary != null && o.ArticleSummary == position.ArticleSummary && o.Client == client);
            if (or != null)
            {
                ApplyOverride(position, or);
            }
        }

        public static void ApplyOverride(IEnumerable<Position> positions, Client client, IEnumerable<ArticleSummaryClientOverride> overrides)
        {
            foreach (var position in positions)
            {
                ApplyOverride(position, client, overrides);
            }
        }
    }
}
