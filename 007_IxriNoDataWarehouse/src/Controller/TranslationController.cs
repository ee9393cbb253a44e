/*
 * Finds, creates, checks and copies per-language translation objects, matching each one to a
 * language by its TranslationCollectionHashcode, and builds the translated column names and rows
 * used for import. The current UI language sits in one static field shared by every caller; on
 * first read it is filled from the default language, where settings take precedence over
 * configuration. All retrieval overloads end in the hashcode-based GetTranslation.
 * GetOrAddTranslation builds on it and appends a new object when none matches, and each
 * CopyTranslations overload uses that before cloning values and reassigning the list.
 * GenerateTranslatedPropertyIdentifier builds column names that GetTranslatedPropertyValue and
 * GetArticleSummaryTextRows later recognise again.
 */
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Interfaces;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IxriNo.DataWarehouse.Controller
{
    public static class TranslationController
    {
        /// <summary>
        /// Backing store for CurrentUILanguage, shared by all callers; it stays null until first
        /// read or set.
        /// </summary>
        private static TranslationCollection _currentLanguage;

        /// <summary>
        /// Decides what GetTranslation returns when the requested language has no text.
        /// </summary>
        public enum TranslationBehaviour
        {
            ShowDefaultLanguage,
            ShowNothing
        }

        #region "helper properties and methods"

        /// <summary>
        /// Without an assignment this holds ShowDefaultLanguage, the enum's first member and value
        /// zero.
        /// </summary>
        public static TranslationBehaviour CurrentUIMissingTranslationBehaviour { get; set; }
        public static TranslationCollection CurrentUILanguage
        {
            get
            {
                // If DefaultUILanguage is also null, the setter used by ResetDefaultUILanguage
                // throws ArgumentNullException, so this getter throws rather than returning null.
                if (_currentLanguage == null)
                    ResetDefaultUILanguage();
                return _currentLanguage;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("CurrentLanguage cannot be null.");
                _currentLanguage = value;
            }
        }

        public static TranslationCollection DefaultUILanguage
        {
            get
            {
                // Starts from the configuration's collection; a DefaultUILanguage in
                // IxriNoSettings replaces it, and null is returned when neither exists.
                TranslationCollection defaultLanguage = DataCollection.CurrentInstance?.Configuration?.TranslationCollection;
                if (DataCollection.CurrentInstance != null && DataCollection.CurrentInstance.IxriNoSettings != null && DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage != null)
                    defaultLanguage = DataCollection.CurrentInstance.IxriNoSettings.DefaultUILanguage;
                return defaultLanguage;
            }
        }

        public static void ResetDefaultUILanguage()
        {
            CurrentUILanguage = DefaultUILanguage;
        }

        #endregion

        #region "translation retrieval"

        /// <summary>
        /// The target here is DefaultUILanguage, not CurrentUILanguage, and the behaviour is the
        /// current UI setting.
        /// </summary>
        public static T GetTranslation<T>(IEnumerable<T> translations) where T : class, IObjectTranslation
        {
            return GetTranslation(translations, DefaultUILanguage, CurrentUIMissingTranslationBehaviour);
        }

        public static T GetTranslation<T>(this IEnumerable<T> translations, TranslationCollection targetLanguage) where T : class, IObjectTranslation
        {
            return GetTranslation(translations, targetLanguage, CurrentUIMissingTranslationBehaviour);
        }

        /// <summary>
        /// targetLanguage is dereferenced for its Hashcode, so it must not be null.
        /// </summary>
        public static T GetTranslation<T>(IEnumerable<T> translations, TranslationCollection targetLanguage, TranslationBehaviour behaviour) where T : class, IObjectTranslation
        {
            return GetTranslation(translations, targetLanguage.Hashcode, behaviour);
        }

        /// <summary>
        /// Matching is plain string equality on TranslationCollectionHashcode and the first match
        /// wins, so duplicate languages are never reached. Example: texts for languages A and B
        /// with target C return the default-language text under ShowDefaultLanguage, or null under
        /// ShowNothing. Null entries are skipped in the first search.
        /// </summary>
        public static T GetTranslation<T>(IEnumerable<T> translations, string targetLanguageHashcode, TranslationBehaviour behaviour) where T : class, IObjectTranslation
        {
            var translation = translations?.FirstOrDefault(t => t != null && t.TranslationCollectionHashcode == targetLanguageHashcode);
            switch (behaviour)
            {
                case TranslationBehaviour.ShowDefaultLanguage:
                    // default(T) is null here because T is constrained to a class.
                    if (translation == default(T))
                        return translations.FirstOrDefault(t => t.TranslationCollectionHashcode == DefaultUILanguage.Hashcode);
                    else return translation;
                case TranslationBehaviour.ShowNothing:
                    return translation;
                default:
                    // Only reached through an enum value cast from an undefined integer.
                    throw new ArgumentException($"unknown {nameof(behaviour)} '{behaviour}'");
            }
        }

        public static T GetOrAddTranslation<T>(List<T> translations) where T : class, IObjectTranslation
        {
            return GetOrAddTranslation(translations, CurrentUILanguage);
        }

        public static T GetOrAddTranslation<T>(this List<T> translations, TranslationCollection targetLanguage) where T : class, IObjectTranslation
        {
            return GetOrAddTranslation(translations, targetLanguage.Hashcode);
        }

        /// <summary>
        /// Always searches with ShowNothing, so a missing language is created rather than answered
        /// by the default language. The passed list itself is changed, so it must not be null.
        /// </summary>
        public static T GetOrAddTranslation<T>(List<T> translations, string targetLanguageHashcode) where T : class, IObjectTranslation
        {
            var translation = GetTranslation(translations, targetLanguageHashcode, TranslationBehaviour.ShowNothing);
            if(translation == default(T))
            {
                // T needs a public parameterless constructor; otherwise Activator throws.
                translation = Activator.CreateInstance<T>();
                translation.TranslationCollectionHashcode = targetLanguageHashcode;
                translations.Add(translation);
            }
            return translation;
        }

        /// <summary>
        /// Returns true when the target text is absent, when any public property is blank in the
        /// target but filled in the default text, or when anything throws (the exception is
        /// logged). Example: default Name "Chair" with target Name "" gives true. With no default
        /// text, the gap is logged and false is returned, because there is nothing to compare
        /// against.
        /// </summary>
        public static bool IsTranslationMissingProperties<T>(List<T> translations, TranslationCollection targetLanguage) where T : class, IObjectTranslation
        {
            try
            {
                T targetText = GetTranslation(translations, targetLanguage, TranslationBehaviour.ShowNothing);
                T defaultText = GetTranslation(translations, DefaultUILanguage, TranslationBehaviour.ShowNothing);
                if (targetText == default(T))
                    return true;
                if (defaultText == default(T))
                {
                    Exception missingDefaultException = new Exception("86b812 default translation missing: cannot verify target language translation is complete");
                    missingDefaultException.Log(missingDefaultException);
                    return false;
                }
                // Values are compared through ToString, so a null value and an empty or whitespace
                // string count the same.
                return targetText.GetType().GetProperties().Any(property =>
                {
                    string defaultValue = property.GetValue(defaultText)?.ToString();
                    return string.IsNullOrWhiteSpace(property.GetValue(targetText)?.ToString()) && !string.IsNullOrWhiteSpace(defaultValue);
                });
            }
            catch (Exception ex)
            {
                ex.Log(ex);
                return true;
            }
        }

        #endregion

        #region "TranslateableProperty"

        //TranslationPropertyNameing
        public const string TRANSLATED = "Translated";
        /// <summary>
        /// These three words are used as keys for display-name lookups and as the infix in
        /// generated identifiers, and one of them must appear for GetTranslatedPropertyValue to
        /// accept a name.
        /// </summary>
        public const string TRANSLATION = "Translation";
        public const string LANGUAGE = "Language";

        /// <summary>
        /// Builds "&lt;property display name&gt; &lt;word&gt; (&lt;language&gt;)". The word is
        /// Translation for Hashcode, Language for TranslationCollectionHashcode (with the literal
        /// "Hashcode" in front) and Translated for all others. GetArticleSummaryTextRows relies on
        /// the "(&lt;language&gt;)" ending to find a language's columns.
        /// </summary>
        public static string GenerateTranslateablePropertyDisplayName(DataCollection dataCollection, string originalPropertyName, string languageName)
        {
            string orginalPropertyDisplayName = dataCollection.Configuration.TranslationCollection.GetTranslation(originalPropertyName);
            string translationName;

            if (originalPropertyName == "Hashcode")
            {
                translationName = dataCollection.Configuration.TranslationCollection.GetTranslation(TRANSLATION);
                return $"{orginalPropertyDisplayName} {translationName} ({languageName})";
            }
            if (originalPropertyName == "TranslationCollectionHashcode")
            {
                translationName = dataCollection.Configuration.TranslationCollection.GetTranslation(LANGUAGE);
                return $"{ "Hashcode" } {translationName} ({languageName})";
            }

            translationName = dataCollection.Configuration.TranslationCollection.GetTranslation(TRANSLATED);
            return $"{orginalPropertyDisplayName} {translationName} ({languageName})";
        }

        /// <summary>
        /// Example: "Name" and "Deutsch" give "NameTranslatedDeutsch". GetTranslatedPropertyValue
        /// rebuilds this string to identify the language.
        /// </summary>
        public static string GenerateTranslatedPropertyIdentifier(string translatedPropertyName, string languageName)
        {
            return $"{translatedPropertyName}{TranslationController.TRANSLATED}{languageName}";
        }

        #endregion

        #region "Get Proeprty Value from Text by translatedPropertyName"
        /// <summary>
        /// propertyName must contain Translated, Translation or Language, otherwise this throws.
        /// The property used is the first property of T whose name appears inside propertyName, so
        /// the result depends on the order of GetProperties. If the identifier built from that
        /// property does not equal propertyName for any language, or that language has no text,
        /// null is returned.
        /// </summary>
        public static object GetTranslatedPropertyValue<T>(IEnumerable<T> translations, string propertyName) where T : class, IObjectTranslation
        {
            //sanity check                        
            if (!propertyName.Contains(TranslationController.TRANSLATED) && !propertyName.Contains(TranslationController.TRANSLATION) && !propertyName.Contains(TranslationController.LANGUAGE))
                throw new ArgumentException($"9c1eca propertyName '{propertyName}' is not translatable");

            PropertyInfo property = typeof(T).GetProperties().FirstOrDefault(candidate => propertyName.Contains(candidate.Name));
            if (property == default(PropertyInfo))
                return null;

            // EndsWith is a quick filter. The exact rebuilt identifier must also match, so a
            // language name that is only the end of another one is not mistaken for it.
            foreach (var translationCollection in DataCollection.CurrentInstance.Languages) //get language which propertyName ends with
            {
                if (propertyName.EndsWith(translationCollection.Name) && propertyName == GenerateTranslatedPropertyIdentifier(property.Name, translationCollection.Name))
                {
                    // For the language column, the answer is the language's own hashcode, whether
                    // or not a text for it exists.
                    if (propertyName.StartsWith("TranslationCollectionHashcode"))
                        return translationCollection.Hashcode;
                    else return GetTranslation(translations, translationCollection) is T translation ? property.GetValue(translation) : null;
                }
            }
            return null;
        }
        #endregion

        #region "Generate Summary Translation DataRows"
        /// <summary>
        /// Splits each input row into one row per language in data.Languages. Each new row holds
        /// the owner hashcode column, that language's columns, a FormattedName column next to any
        /// accepted Name, and a TranslationCollectionHashcode column. Output is grouped by input
        /// row, then by language order.
        /// </summary>
        public static List<DataRow> GetArticleSummaryTextRows(List<DataRow> rows)
        {
            DataCollection data = DataCollection.CurrentInstance;
            List<DataRow> newRows = new List<DataRow>();
            for (int i = 0; i < rows.Count; i++)
            {
                List<DataRow> newLangRows = new List<DataRow>();
                foreach (TranslationCollection language in data.Languages)
                {

                    List<DataRowContent> newContent = new List<DataRowContent>();
                    // Owner columns are found by a Property prefix, which matches the plain column
                    // added by SetArticleSummaryTextOwnerHashcode.
                    DataRowContent originalLanguageContent = rows[i].Content.FirstOrDefault(c => c.TargetProperty != null && c.TargetProperty.Property.StartsWith(nameof(PositionText.OwnerHashcode)));
                    // A row without an owner hashcode column is left out, like one with an empty
                    // owner hashcode below.
                    if (originalLanguageContent == null)
                        continue;
                    // New DataRowContent objects are created, so the output rows do not share the
                    // input entries and AlreadyUsed starts at false.
                    newContent.Add(new DataRowContent { Value = originalLanguageContent.Value, TargetProperty = originalLanguageContent.TargetProperty, AlreadyUsed = false });

                    // Where is deferred and re-evaluated on each enumeration, so an entry whose
                    // TargetProperty is cleared below drops out of the later NameFormatted lookup.
                    var langContent = rows[i].Content.Where(c => c.TargetProperty != null && c.TargetProperty.Name.EndsWith($"({language.Name})"));
                    foreach (DataRowContent content in langContent)
                    {
                        // Formatted columns are not copied directly; a NameFormatted value
                        // reappears only as the FormattedName column built beside Name.
                        if (content.TargetProperty.Property.Contains("Formatted"))
                            continue;
                        if (content.TargetProperty.Property.StartsWith(nameof(ArticleSummary.Name)))
                        {
                            ArticleSummary originalSummary = data.GetArticleSummary(originalLanguageContent.Value);

                            //search for duplicating names but don't filter same article summary translations
                            if (language == DefaultUILanguage && originalSummary != null && originalSummary.ManagementType != ArticleManagementType.Instance 
                                && data.ArticleSummaries.Any(a=> a.Name == content.Value && a.Hashcode != originalLanguageContent.Value && a.ManagementType == originalSummary.ManagementType))
                                content.TargetProperty = null;
                            else
                            {
                                newContent.Add(new DataRowContent { Value = content.Value, TargetProperty = content.TargetProperty, AlreadyUsed = false });
                                // The formatted name falls back to the plain name when the row has
                                // no NameFormatted column for this language.
                                DataRowContent formattedContent =
                                        langContent.FirstOrDefault(lc => lc.TargetProperty.Property.StartsWith("NameFormatted"));
                                newContent.Add(new DataRowContent
                                {
                                    Value = formattedContent != null ? formattedContent.Value : content.Value,
                                    TargetProperty = new ImportableProperty
                                    {
                                        Name = GenerateTranslateablePropertyDisplayName(DataCollection.CurrentInstance, nameof(PositionText.FormattedName), language.Name),
                                        Property = GenerateTranslatedPropertyIdentifier(nameof(PositionText.FormattedName), language.Name),
                                        ConversionType = ImportConversionType.String
                                    },
                                    AlreadyUsed = false,

                                });
                            }
                        }
                        else
                        {
                            newContent.Add(new DataRowContent { Value = content.Value, TargetProperty = content.TargetProperty, AlreadyUsed = false });
                        }
                    }

                    // The owner entry is the first one added, and every added entry has a
                    // TargetProperty, so these lookups cannot hit null.
                    string ownderHaschcode = newContent.FirstOrDefault(nc => nc.TargetProperty.Property.StartsWith(nameof(PositionText.OwnerHashcode)))?.Value;
                    string langHashcode = newContent.FirstOrDefault(nc => nc.TargetProperty.Property.StartsWith(nameof(PositionText.TranslationCollectionHashcode)))?.Value;
                    // If no language column was present, one is added with this language's
                    // hashcode. The later Count > 2 check then needs at least one text column
                    // besides owner and language. Example: owner plus added hashcode gives a count
                    // of 2, and the row is dropped.
                    if (String.IsNullOrEmpty(langHashcode))
                    {
                        langHashcode = language.Hashcode;
                        newContent.Add(new DataRowContent
                        {
                            Value = langHashcode,
                            TargetProperty = new ImportableProperty
                            {
                                Name = GenerateTranslateablePropertyDisplayName(DataCollection.CurrentInstance, nameof(PositionText.TranslationCollectionHashcode), language.Name),
                                Property = GenerateTranslatedPropertyIdentifier(nameof(PositionText.TranslationCollectionHashcode), language.Name),
                                ConversionType = ImportConversionType.String
                            },
                            AlreadyUsed = false
                        });
                    }

                    //add to collection to add to import table
                    if (!String.IsNullOrEmpty(ownderHaschcode) && !String.IsNullOrEmpty(langHashcode) && newContent.Count > 2)
                        newLangRows.Add(new DataRow { Content = newContent });
                }

                newRows.AddRange(newLangRows);
            }

            return newRows;

        }

        /// <summary>
        /// Overwrites the first column whose Property starts with OwnerHashcode, or else appends a
        /// plain OwnerHashcode column. GetArticleSummaryTextRows finds either form through its own
        /// prefix match.
        /// </summary>
        public static void SetArticleSummaryTextOwnerHashcode(DataRow row, string ownerHashcode)
        {
            DataRowContent ownerHashcodeContent = row.Content.FirstOrDefault(c => c.TargetProperty != null && c.TargetProperty.Property.StartsWith(nameof(PositionText.OwnerHashcode)));
            if (ownerHashcodeContent != null)
                ownerHashcodeContent.Value = ownerHashcode;
            else
                row.Content.Add(new DataRowContent
                {
                    TargetProperty = new ImportableProperty() { Property = nameof(PositionText.OwnerHashcode), Name = DataCollection.CurrentInstance.GetTranslation(nameof(PositionText.OwnerHashcode)), ConversionType = IxriNo.DataWarehouse.Models.Import.ImportConversionType.String },
                    Value = ownerHashcode
                });
        }

        #endregion

        #region "copy Translations"

        /// <summary>
        /// Every copy overload of this shape works on copies made with ToList. GetOrAddTranslation
        /// appends new texts to that copy, so the final assignment is what makes them visible on
        /// the target. Target texts in languages the source lacks are kept, and a matching one has
        /// its values replaced by the clone. The callback sets OwnerHashcode to the target's
        /// hashcode.
        /// </summary>
        public static void CopyTranslations(ArticleSummary source, Position target)
        {
            if (source != null && target != null)
            {
                List<ArticleSummaryText> sourceTranslations = source.Translations.ToList();
                List<PositionText> targetTranslations = target.Translations.ToList();
                foreach (ArticleSummaryText articleTranslation in sourceTranslations)
                {                    
                    PositionText targetText = GetOrAddTranslation(targetTranslations, articleTranslation.TranslationCollectionHashcode);

                    GenericCloneController.Clone(articleTranslation, targetText, (s,t)=> {
                        t.OwnerHashcode = target.Hashcode;
                    });
                }
                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one replaces the target's whole list with fresh clones,
        /// so target texts for languages the source lacks are discarded.
        /// </summary>
        public static void CopyTranslations(Position source, ArticleSummary target)
        {
            if (source != null && target != null)
            {

                List<ArticleSummaryText> targetTranslations = source.Translations.Select(positionText =>
                {
                    return GenericCloneController.Clone<PositionText, ArticleSummaryText>(positionText, new ArticleSummaryText(), null);
                }).ToList();

                // The owner is set after cloning, so each new text belongs to the target summary.
                targetTranslations.ForEach((a) => a.OwnerHashcode = target.Hashcode);

                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// Same merge by language hashcode as the other same-type copies; with two source texts for
        /// one language, the later one overwrites the shared target text.
        /// </summary>
        public static void CopyTranslations(Terms source, Terms target)
        {
            if (source != null && target != null)
            {
                List<TermsText> sourceTranslations = source.Translations.ToList();
                List<TermsText> targetTranslations = target.Translations.ToList();
                foreach (TermsText articleTranslation in sourceTranslations)
                {
                    TermsText targetText = GetOrAddTranslation(targetTranslations, articleTranslation.TranslationCollectionHashcode);

                    GenericCloneController.Clone(articleTranslation, targetText, (s, t) => {
                        t.OwnerHashcode = target.Hashcode;
                    });
                }
                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// Same merge pattern: texts are matched or created by language hashcode, cloned, and their
        /// owner is set to the target.
        /// </summary>
        public static void CopyTranslations(Shipping source, Shipping target)
        {
            if (source != null && target != null)
            {
                List<ShippingText> sourceTranslations = source.Translations.ToList();
                List<ShippingText> targetTranslations = target.Translations.ToList();
                foreach (ShippingText articleTranslation in sourceTranslations)
                {
                    ShippingText targetText = GetOrAddTranslation(targetTranslations, articleTranslation.TranslationCollectionHashcode);

                    GenericCloneController.Clone(articleTranslation, targetText, (s, t) =>
                    {
                        t.OwnerHashcode = target.Hashcode;
                    });
                }
                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// Same merge pattern for tax texts.
        /// </summary>
        public static void CopyTranslations(Tax source, Tax target)
        {
            if (source != null && target != null)
            {
                List<TaxText> sourceTranslations = source.Translations.ToList();
                List<TaxText> targetTranslations = target.Translations.ToList();
                foreach (TaxText articleTranslation in sourceTranslations)
                {
                    TaxText targetText = GetOrAddTranslation(targetTranslations, articleTranslation.TranslationCollectionHashcode);

                    GenericCloneController.Clone(articleTranslation, targetText, (s, t) =>
                    {
                        t.OwnerHashcode = target.Hashcode;
                    });
                }
                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// Same merge pattern between two summaries; the target keeps languages that exist only on
        /// its side.
        /// </summary>
        public static void CopyTranslations(ArticleSummary source, ArticleSummary target)
        {
            if (source != null && target != null)
            {
                List<ArticleSummaryText> sourceTranslations = source.Translations.ToList();
                List<ArticleSummaryText> targetTranslations = target.Translations.ToList();
                foreach (ArticleSummaryText articleTranslation in sourceTranslations)
                {
                    ArticleSummaryText targetText = GetOrAddTranslation(targetTranslations, articleTranslation.TranslationCollectionHashcode);

                    GenericCloneController.Clone(articleTranslation, targetText, (s, t) => {
                        t.OwnerHashcode = target.Hashcode;
                    });
                }
                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// Same merge pattern for payment texts.
        /// </summary>
        public static void CopyTranslations(Payment source, Payment target)
        {
            if (source != null && target != null)
            {
                List<PaymentText> sourceTranslations = source.Translations.ToList();
                List<PaymentText> targetTranslations = target.Translations.ToList();
                foreach (PaymentText articleTranslation in sourceTranslations)
                {
                    PaymentText targetText = GetOrAddTranslation(targetTranslations, articleTranslation.TranslationCollectionHashcode);

                    GenericCloneController.Clone(articleTranslation, targetText, (s, t) =>
                    {
                        t.OwnerHashcode = target.Hashcode;
                    });
                }
                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// Same merge pattern between two positions.
        /// </summary>
        public static void CopyTranslations(Position source, Position target)
        {
            if(source != null && target != null)
            {
                List<PositionText> sourceTranslations = source.Translations.ToList();
                List<PositionText> targetTranslations = target.Translations.ToList();
                foreach(PositionText positionTranslation in sourceTranslations)
                {
                    PositionText targetText = GetOrAddTranslation(targetTranslations, positionTranslation.TranslationCollectionHashcode);

                    GenericCloneController.Clone(positionTranslation, targetText, (s, t) => {
                        t.OwnerHashcode = target.Hashcode;
                    });
                }
                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// Usable as an extension call on a source TextBlock; the merge is the same as in the other
        /// overloads.
        /// </summary>
        public static void CopyTranslations(this TextBlock source, TextBlock target)
        {
            if (source != null && target != null)
            {
                List<TextBlockText> sourceTranslations = source.Translations.ToList();
                List<TextBlockText> targetTranslations = target.Translations.ToList();
                foreach (TextBlockText textBlockTranslation in sourceTranslations)
                {
                    TextBlockText targetText = GetOrAddTranslation(targetTranslations, textBlockTranslation.TranslationCollectionHashcode);

                    GenericCloneController.Clone(textBlockTranslation, targetText, (s, t) => {
                        t.OwnerHashcode = target.Hashcode;
                    });
                }
                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// The property names differ between the two text types, so the callback assigns the fields
        /// explicitly: Text goes to Name, and TextFormatted goes to both FormattedText and
        /// FormattedName.
        /// </summary>
        public static void CopyTranslations(TextBlock source, Position target)
        {
            if (source != null && target != null)
            {
                List<TextBlockText> sourceTranslations = source.Translations.ToList();
                List<PositionText> targetTranslations = target.Translations.ToList();
                foreach (TextBlockText textBlockTranslation in sourceTranslations)
                {
                    PositionText targetText = GetOrAddTranslation(targetTranslations, textBlockTranslation.TranslationCollectionHashcode);

                    GenericCloneController.Clone(textBlockTranslation, targetText, (s, t) => {
                        t.FormattedText = s.TextFormatted;
                        t.FormattedName = s.TextFormatted;
                        t.Name = s.Text;
                        t.OwnerHashcode = target.Hashcode;
                    });
                }
                target.Translations = targetTranslations;
            }
        }

        /// <summary>
        /// Replaces the collection's Notifications with every non-null language item whose
        /// LanguageID equals its NumericValue; the result is an empty list when none match.
        /// </summary>
        public static void CompareLanguage(TranslationCollection translationCollection, DataCollection dataCollection)
        {
            var notifications = dataCollection.LanguageItems.Where(dlpi => dlpi != null && dlpi.LanguageID == translationCollection.NumericValue).ToList();
            translationCollection.Notifications = notifications;
        }


        #endregion
    }
}
