/*
 * Holds one translation of a position's texts, with each plain text paired with a formatted
 * variant. PositionDto.Translations holds a list of these, and none of these properties carry
 * Import or Export attributes.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs
{
	public class PositionTextDto: EntityDto
    {
        public string Name { get; set; }
        public string FormattedName { get; set; }
        public string FormattedText { get; set; }
        public string Info { get; set; }
        public string FormattedInfo { get; set; }
        public string Info2 { get; set; }
        public string FormattedInfo2 { get; set; }
        public string Info3 { get; set; }
        public string FormattedInfo3 { get; set; }
        public string OwnerHashcode { get; set; }

        public string TranslationCollectionHashcode { get; set; }
    }
}
