/*
 * Defines three revision statuses as static instances whose long and short display texts are
 * fetched from the configured translation collection while the class's static fields are
 * initialized. Configuration.Instance and its TranslationCollection are therefore dereferenced the
 * first time this type is touched. DisplayNameShort exposes the short text read-only.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ConfirmationRevisionStatus : TranslatableEnum, IComparable
    {
        public ConfirmationRevisionStatus()
        {
        }

        public static ConfirmationRevisionStatus Regular = new ConfirmationRevisionStatus()
        {
            NumericValue = 0,
            TranslationKey = "Regular",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("Regular"),
            _displayNameShort = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("RegularShort")
        };

        /// <summary>
        /// The short text comes from the key with a "Short" suffix, so RevisionType1 reads
        /// "RevisionType1Short".
        /// </summary>
        public static ConfirmationRevisionStatus RevisionType1 = new ConfirmationRevisionStatus()
        {
            NumericValue = 1,
            TranslationKey = "RevisionType1",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("RevisionType1"),
            _displayNameShort = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("RevisionType1Short")
        };

        public static ConfirmationRevisionStatus RevisionType2 = new ConfirmationRevisionStatus()
        {
            NumericValue = 2,
            TranslationKey = "RevisionType2",
            DisplayName = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("RevisionType2"),
            _displayNameShort = Models.Config.Configuration.Instance.TranslationCollection.GetTranslation("RevisionType2Short")
        };

        /// <summary>
        /// Assignable only inside this class through object initializers, because DisplayNameShort
        /// has no setter; an instance made with the public constructor keeps it null.
        /// </summary>
        private string _displayNameShort;
        public string DisplayNameShort
        {
            get
            {
                return _displayNameShort;
            }
        }
    }
}
