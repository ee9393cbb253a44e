/*
 * Defines the net and gross price presentations as two static instances and offers a way to switch
 * between them.
 */
using System.Collections.Generic;
using NJsonSchema.Annotations;

namespace IxriNo.Core.Models.Enum
{
    [JsonSchemaFlatten]
    public class PricePresentation : ValuedTranslatableEnum
    {
        public const string NET = "NET";
        public const string GROSS = "GROSS";

        private static List<PricePresentation> _presentations;

        /// <summary>
        /// Net maps to Gross, while Gross and any argument not equal to Net map to Net.
        /// </summary>
        public static PricePresentation GetPricePresentationOpposite(PricePresentation presentation)
        {
            return presentation == Net ? Gross : Net;
        }
        /// <summary>
        /// Returns a new list on each call, with Net first.
        /// </summary>
        public static List<PricePresentation> GetPricePresentations()
        {
            return new List<PricePresentation> { Net, Gross };
        }

        public static PricePresentation Net = new PricePresentation { Value = NET, NumericValue = 0, DisplayName = CurrentTranslator.GetTranslation("Net") };
        public static PricePresentation Gross = new PricePresentation { Value = GROSS, NumericValue = 1, DisplayName = CurrentTranslator.GetTranslation("Gross") };
    }
}
