/*
 * Reads and writes the program's settings files and builds the built-in default configuration.
 * Save writes a Configuration as binary under a shared lock. Translation files are XML
 * TranslationCollection documents, loaded in bulk from the language folder by
 * InitializeTranslations or one at a time. A separate plain-text file holds the chosen language
 * and is written and read back verbatim. GenerateDefaultConfiguration assembles date formats,
 * notification texts in two languages, panel expansion flags, units and property-to-unit mappings,
 * and it also switches the current thread's culture to the default date patterns. Its steps must
 * run in the order shown, because later steps read values set by earlier ones.
 */
using CyraRex.DataWarehouse.Notification;
using CyraRex.DataWarehouse.Translation;
using CyraRex.DataWarehouse.Units;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml.Serialization;
using IxriNo.DataWarehouse.Models.Config;

namespace CyraRex.DataWarehouse.Config
{
    // The namespace CyraRex.DataWarehouse.Notification would hide the class of that name here.
    using Notification = CyraRex.DataWarehouse.Notification.Notification;

    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Shared by every Save call, so two threads saving at once cannot interleave their writes.
        /// Being static, it is one lock for all callers rather than one per instance.
        /// </summary>
        private static object locker = new object();

        #region Methods

        /// <summary>
        /// Overwrites filePath with a binary snapshot of config. FileMode.Create truncates any
        /// existing file or creates a new one, and FileShare.None keeps other handles from opening
        /// the file until the using block closes the stream.
        /// </summary>
        public static void Save(Configuration config, string filePath)
        {
            lock (locker)
            {
                // BinaryFormatter writes the whole object graph reachable from config. Every type
                // reached through its fields, such as the date, unit and notification objects set
                // up in GenerateDefaultConfiguration, must be serializable, or Serialize throws
                // SerializationException.
                IFormatter formatter = new BinaryFormatter();
                using (System.IO.Stream stream = new FileStream(filePath,
                                 FileMode.Create,
                                 FileAccess.Write, FileShare.None))
                {
                    formatter.Serialize(stream, config);
                }
            }
        }

        /// <summary>
        /// Loads each translation file in the language folder into a list, one
        /// TranslationCollection per file. An empty folder gives an empty list. A missing folder
        /// makes GetFiles throw, and a single unreadable or malformed file throws out of the whole
        /// call, so no partial list is returned.
        /// </summary>
        public static List<TranslationCollection> InitializeTranslations()
        {
            List<TranslationCollection> translationCollections = new List<TranslationCollection>();
            List<string> fileList = new List<string>();
            // GetFiles returns full paths, and the result keeps their order, which GetFiles does
            // not promise to sort.
            var dir = Directory.GetFiles(AppDataFiles.LANG_FILE_PATH);

            for(int i = 0; i < dir.Length; i++)
            {
                // Path.GetExtension includes the dot, and this comparison is case-sensitive. A
                // file named x.lang is taken, while x.LANG is skipped, and so is x.lang.bak, whose
                // extension is .bak.
                if(string.Compare(Path.GetExtension(dir[i]),".lang") == 0)
                {
                    fileList.Add(dir[i]);
                }
            }

            for (int i = 0; i < fileList.Count; i++)
            {
                TranslationCollection translationCollection = DeserializeTranslationFile(fileList[i]);
                translationCollections.Add(translationCollection);
            }

            return translationCollections;
        }

        /// <summary>
        /// Reads one XML file into a TranslationCollection. The file must have the root element and
        /// structure that SerializeTranslationFile produces; a file that does not match makes
        /// Deserialize throw InvalidOperationException.
        /// </summary>
        public static TranslationCollection DeserializeTranslationFile(string filePath)
        {
            TranslationCollection translationCollection = null;

            var serializer = new XmlSerializer(typeof(TranslationCollection));
            var reader = new StreamReader(filePath);

            translationCollection = (TranslationCollection)serializer.Deserialize(reader);
            reader.Close();

            return translationCollection;
        }

        /// <summary>
        /// Writes translationCollection as XML to filePath and replaces any existing file, because
        /// StreamWriter opens in overwrite mode with UTF-8 encoding. InitializeTranslations reads
        /// the output back only if the file name ends in .lang.
        /// </summary>
        public static void SerializeTranslationFile(TranslationCollection translationCollection, string filePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TranslationCollection));
            using(TextWriter writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, translationCollection);
                writer.Close();
            }
        }

        /// <summary>
        /// Treats the nullable flag as a plain bool, where null means no choice has been recorded
        /// yet. So true, false and null map to true, false and false.
        /// </summary>
        public static bool LanguageChosen(Configuration configuration)
        {
            if (configuration.LanguageChosen != null)
            {
                return (bool)configuration.LanguageChosen;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Only reports whether the fixed language file path exists; it does not check that the
        /// file is readable or non-empty.
        /// </summary>
        public static bool LanguageFileExists()
        {
            return File.Exists(AppDataFiles.LANGUAGE_FILEPATH);
        }

        /// <summary>
        /// Returns the whole file content unchanged, including any trailing line break. A missing
        /// file throws, so callers check LanguageFileExists first.
        /// </summary>
        public static string ReadLanguageFile()
        {
            string language = string.Empty;
            using(StreamReader sr = new StreamReader(AppDataFiles.LANGUAGE_FILEPATH))
            {
                language = sr.ReadToEnd();
                sr.Close();
            }

            return language;
        }

        /// <summary>
        /// Replaces the language file with exactly the given text, because append is false and
        /// Write adds no line break. ReadLanguageFile later returns the same string: writing en
        /// reads back en, not en followed by a newline.
        /// </summary>
        public static void WriteLanguageFile(string language)
        {
            using (StreamWriter sw = new StreamWriter(AppDataFiles.LANGUAGE_FILEPATH, false))
            {
                sw.Write(language);
                sw.Close();
            }
        }

        /// <summary>
        /// Builds a complete default Configuration from fixed values. Besides returning it, the
        /// method replaces Thread.CurrentThread.CurrentCulture, so calling it changes how dates are
        /// formatted and parsed on the calling thread.
        /// </summary>
        private static Configuration GenerateDefaultConfiguration()
        {
            Configuration generatedConfig = new Configuration();

            #region DateFormat

            // Two date presets are defined, and both are registered in DateFormats. de is also
            // made the default and the current choice.
            Date de = new Date
            {
                Name = "DE",
                ShortDateFormat = "dd.MM.yyyy",
                DateFormat = "dd.MM.yyyy HH:mm",
                MonthDayFormat = "dd.MM.",
                TimeFormat = "HH:mm",
                DateSeparator = "."
            };

            Date unicode = new Date
            {
                Name = "Unicode",
                ShortDateFormat = "yyyy-MM-dd",
                DateFormat = "yyyy-MM-dd HH:mm",
                MonthDayFormat = "MM-dd",
                TimeFormat = "HH:mm",
                DateSeparator = "-"
            };

            generatedConfig.DateFormats.Add(de);
            generatedConfig.DateFormats.Add(unicode);
            // DefaultDateFormat and DateFormat point to the same Date object. Editing a property
            // through one changes the other, unless DateFormat is later replaced by another
            // instance.
            generatedConfig.DefaultDateFormat = de;
            generatedConfig.DateFormat = de; // Default/Initial setting for date format

            // A new CultureInfo with the current culture's name is writable, which lets the
            // patterns below be assigned while that culture's other settings stay as they are.
            // With de, ShortDatePattern becomes dd.MM.yyyy, so day 5 of month 3 prints as 05.03.
            // followed by the four-digit year.
            var culture = new CultureInfo(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            culture.DateTimeFormat.ShortDatePattern = generatedConfig.DateFormat.ShortDateFormat;
            // LongDatePattern gets the date-and-time string, so long date output here also carries
            // hours and minutes.
            culture.DateTimeFormat.LongDatePattern = generatedConfig.DateFormat.DateFormat;
            culture.DateTimeFormat.DateSeparator = generatedConfig.DateFormat.DateSeparator;
            // Only the current thread is affected; other threads keep their own culture.
            Thread.CurrentThread.CurrentCulture = culture;

            #endregion



            #region DataGridTranslations

            // Called with the partly built configuration; the date formats are already set at this
            // point.
            HandleDataGridTranslations(generatedConfig);

            #endregion



            generatedConfig.DefaultDirectory = string.Empty;
            generatedConfig.ExportFooterText = "Created with Ixrino. All rights reserved.";
            generatedConfig.OpenWhenFinished = true;

            #region NotificationCollection

            // Notification texts are grouped by language, then by area, then by code. Area names
            // and code IDs are the same in both languages and only Message differs. So a lookup by
            // area name and ID finds the matching text in whichever language is chosen.
            NotificationArea commonArea = new NotificationArea
            {
                Name = "Common"
            };
            commonArea.Codes = new List<NotificationCode>();
            commonArea.Codes.Add(new NotificationCode { ID = "EVENT", Message = "Event" });
            commonArea.Codes.Add(new NotificationCode { ID = "CUSTOMER", Message = "Kunde" });
            commonArea.Codes.Add(new NotificationCode { ID = "MATERIAL", Message = "Material" });
            commonArea.Codes.Add(new NotificationCode { ID = "PRESET", Message = "Preset" });
            commonArea.Codes.Add(new NotificationCode { ID = "MATERIALINPRESET", Message = "Material in Preset" });
            commonArea.Codes.Add(new NotificationCode { ID = "MATERIALPRESET", Message = "Material Preset" });
            commonArea.Codes.Add(new NotificationCode { ID = "CREW", Message = "Crew" });
            commonArea.Codes.Add(new NotificationCode { ID = "TRANSPORT", Message = "Transport" });
            commonArea.Codes.Add(new NotificationCode { ID = "SKILL", Message = "Fähigkeit"});

            // Each area keeps its own ID list. Here the creation and change dates use DateCreated
            // and DateChanged, while the preset area uses Created and Changed, so a lookup must
            // use the ID of the right area.
            NotificationArea materialPropertiesArea = new NotificationArea
            {
                Name = "Material Properties"
            };
            materialPropertiesArea.Codes = new List<NotificationCode>();
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "ArticleNumber", Message = "Artikelnummer" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "Name", Message = "Name" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "Hashcode", Message = "Hashcode" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "DimensionAttitude", Message = "Breite" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "DimensionLongitude", Message = "Länge" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "DimensionDepth", Message = "Tiefe" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "Weight", Message = "Gewicht" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "RentalPrice", Message = "Vermietpreis" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "SellingPrice", Message = "Verkaufspreis" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "PurchasingPrice", Message = "Einstandspreis" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "ManualLink", Message = "Bedienungsanleitung" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "ImageLink", Message = "Avatarbild" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "Built", Message = "Baujahr" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "Details", Message = "Details" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "MaterialGroup", Message = "Materialgruppe" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "DateCreated", Message = "Erstellt" });
            materialPropertiesArea.Codes.Add(new NotificationCode { ID = "DateChanged", Message = "Zuletzt geändert" });

            // Presets share the dimension and weight IDs with materials. Instead of the three
            // material prices, they have AbsolutePrice and CalculatedRentalPrice.
            NotificationArea presetPropertiesArea = new NotificationArea
            {
                Name = "Preset Properties"
            };
            presetPropertiesArea.Codes = new List<NotificationCode>();
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "ArticleNumber", Message = "Artikelnummer" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "Name", Message = "Name" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "Hashcode", Message = "Hashcode" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "DimensionAttitude", Message = "Breite" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "DimensionLongitude", Message = "Länge" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "DimensionDepth", Message = "Tiefe" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "Weight", Message = "Gewicht" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "AbsolutePrice", Message = "Absoluter Vermietpreis" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "CalculatedRentalPrice", Message = "Errechneter Vermietpreis" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "Details", Message = "Details" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "Created", Message = "Erstellt" });
            presetPropertiesArea.Codes.Add(new NotificationCode { ID = "Changed", Message = "Zuletzt geändert" });

            // The German set holds the three areas in a fixed order: common, material, preset. The
            // English set repeats this order.
            Notification german = new Notification
            {
                Language = NotificationLanguage.DEUTSCH
            };
            german.NotificationArea = new List<NotificationArea>();
            german.NotificationArea.Add(commonArea);
            german.NotificationArea.Add(materialPropertiesArea);
            german.NotificationArea.Add(presetPropertiesArea);

            // New NotificationArea objects are built for English rather than reusing the German
            // ones. The two languages therefore hold separate lists, and changing one does not
            // change the other.
            NotificationArea commonAreaEnglish = new NotificationArea
            {
                Name = "Common"
            };
            commonAreaEnglish.Codes = new List<NotificationCode>();
            commonAreaEnglish.Codes.Add(new NotificationCode { ID = "EVENT", Message = "Event" });
            commonAreaEnglish.Codes.Add(new NotificationCode { ID = "CUSTOMER", Message = "Customer" });
            commonAreaEnglish.Codes.Add(new NotificationCode { ID = "MATERIAL", Message = "Material" });
            commonAreaEnglish.Codes.Add(new NotificationCode { ID = "PRESET", Message = "Preset" });
            commonAreaEnglish.Codes.Add(new NotificationCode { ID = "MATERIALINPRESET", Message = "Material in Preset" });
            commonAreaEnglish.Codes.Add(new NotificationCode { ID = "MATERIALPRESET", Message = "Material Preset" });
            commonAreaEnglish.Codes.Add(new NotificationCode { ID = "CREW", Message = "Crew" });
            commonAreaEnglish.Codes.Add(new NotificationCode { ID = "TRANSPORT", Message = "Transport" });
            commonAreaEnglish.Codes.Add(new NotificationCode { ID = "SKILL", Message = "Skill" });

            // Same 17 IDs as the German material area, in the same order.
            NotificationArea materialPropertiesAreaEnglish = new NotificationArea
            {
                Name = "Material Properties"
            };
            materialPropertiesAreaEnglish.Codes = new List<NotificationCode>();
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "ArticleNumber", Message = "Article number" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Name", Message = "Name" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Hashcode", Message = "Hashcode" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "DimensionAttitude", Message = "Attitude" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "DimensionLongitude", Message = "Longitude" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "DimensionDepth", Message = "Depth" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Weight", Message = "Weight" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "RentalPrice", Message = "Rental price" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "SellingPrice", Message = "Selling price" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "PurchasingPrice", Message = "Purchasing price" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "ManualLink", Message = "Manual" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "ImageLink", Message = "Image" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Built", Message = "Built" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Details", Message = "Details" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "MaterialGroup", Message = "Material group" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "DateCreated", Message = "Created" });
            materialPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "DateChanged", Message = "Last changed" });

            // Same 12 IDs as the German preset area, in the same order.
            NotificationArea presetPropertiesAreaEnglish = new NotificationArea
            {
                Name = "Preset Properties"
            };
            presetPropertiesAreaEnglish.Codes = new List<NotificationCode>();
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "ArticleNumber", Message = "Article number" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Name", Message = "Name" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Hashcode", Message = "Hashcode" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "DimensionAttitude", Message = "Attitude" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "DimensionLongitude", Message = "Longitude" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "DimensionDepth", Message = "Depth" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Weight", Message = "Weight" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "AbsolutePrice", Message = "Absolute rental price" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "CalculatedRentalPrice", Message = "Calculated rental price" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Details", Message = "Details" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Created", Message = "Created" });
            presetPropertiesAreaEnglish.Codes.Add(new NotificationCode { ID = "Changed", Message = "Last changed" });

            Notification english = new Notification
            {
                Language = NotificationLanguage.ENGLISH
            };
            english.NotificationArea = new List<NotificationArea>();
            english.NotificationArea.Add(commonAreaEnglish);
            english.NotificationArea.Add(materialPropertiesAreaEnglish);
            english.NotificationArea.Add(presetPropertiesAreaEnglish);

            // German is added before English, so within these two additions German comes first.
            generatedConfig.NotificationCollection.Notifications.Add(german);
            generatedConfig.NotificationCollection.Notifications.Add(english);

            #endregion

            #region Material Management

            // Panel state defaults: the details pane is open, the first tab is selected, and each
            // material detail section starts expanded.
            generatedConfig.MaterialManagementDetailsIsExpanded = true;
            generatedConfig.MaterialManagementSelectedTabIndex = 0;

            generatedConfig.MATERIAL_DETAILS_NameIsExpanded = true;
            generatedConfig.MATERIAL_DETAILS_EventsIsExpanded = true;
            generatedConfig.MATERIAL_DETAILS_GroupingsIsExpanded = true;
            generatedConfig.MATERIAL_DETAILS_PresetsIsExpanded = true;
            generatedConfig.MATERIAL_DETAILS_PricesIsExpanded = true;
            generatedConfig.MATERIAL_DETAILS_DimensionsIsExpanded = true;
            generatedConfig.MATERIAL_DETAILS_DetailsIsExpanded = true;
            generatedConfig.MATERIAL_DETAILS_FileInformationIsExpanded = true;

            // Equals the MaterialGroup ID used in the material properties area above.
            generatedConfig.MaterialGroupingProperty = "MaterialGroup";

            generatedConfig.GroupMaterial = true;

            #endregion

            #region Preset Management

            generatedConfig.PRESET_DETAILS_NameIsExpanded = true;
            generatedConfig.PRESET_DETAILS_EventsIsExpanded = true;
            generatedConfig.PRESET_DETAILS_CalculatedIsExpanded = true;
            generatedConfig.PRESET_DETAILS_DimensionsIsExpanded = true;
            generatedConfig.PRESET_DETAILS_DetailsIsExpanded = true;
            generatedConfig.PRESET_DETAILS_FileInformationIsExpanded = true;

            #endregion

            #region Units

            // Runs before the GetUnit lookups below, which read generatedConfig.UnitCollection.
            InitilizeUnits(generatedConfig);

            #region Settings of the program

            // Each default and current format pair is fetched by separate GetUnit calls: euro for
            // currency, centimetre for length and kilogram for weight. The current formats must be
            // set before the property mapping below reads them.
            generatedConfig.DefaultCurrencyFormat = generatedConfig.UnitCollection.GetUnit(UnitDefinition.EUR);
            generatedConfig.CurrencyFormat = generatedConfig.UnitCollection.GetUnit(UnitDefinition.EUR);
            generatedConfig.DefaultLengthFormat = generatedConfig.UnitCollection.GetUnit(UnitDefinition.CENTIMETER);
            generatedConfig.LengthFormat = generatedConfig.UnitCollection.GetUnit(UnitDefinition.CENTIMETER);
            generatedConfig.DefaultWeightFormat = generatedConfig.UnitCollection.GetUnit(UnitDefinition.KILOGRAM);
            generatedConfig.WeightFormat = generatedConfig.UnitCollection.GetUnit(UnitDefinition.KILOGRAM);

            #endregion

            #region Properties

            // Maps property IDs to unit definitions taken from the current formats just set. The
            // three dimensions map to centimetre, Weight to kilogram, and the five price
            // properties to euro. The keys match IDs in the notification areas and cover material
            // and preset prices alike.
            generatedConfig.PropertyUnits.Add("DimensionAttitude", generatedConfig.LengthFormat.UnitDefinition);
            generatedConfig.PropertyUnits.Add("DimensionLongitude", generatedConfig.LengthFormat.UnitDefinition);
            generatedConfig.PropertyUnits.Add("DimensionDepth", generatedConfig.LengthFormat.UnitDefinition);
            generatedConfig.PropertyUnits.Add("Weight", generatedConfig.WeightFormat.UnitDefinition);
            generatedConfig.PropertyUnits.Add("RentalPrice", generatedConfig.CurrencyFormat.UnitDefinition);
            generatedConfig.PropertyUnits.Add("SellingPrice", generatedConfig.CurrencyFormat.UnitDefinition);
            generatedConfig.PropertyUnits.Add("PurchasingPrice", generatedConfig.CurrencyFormat.UnitDefinition);
            generatedConfig.PropertyUnits.Add("CalculatedRentalPrice", generatedConfig.CurrencyFormat.UnitDefinition);
            generatedConfig.PropertyUnits.Add("AbsolutePrice", generatedConfig.CurrencyFormat.UnitDefinition);

            #endregion

            #endregion



            #region Export

            // Runs last, after the formats, units and notifications have been set on the
            // configuration.
            HandleExportConfiguration(generatedConfig);

            #endregion

            // Nothing here is written to disk; storing the defaults takes a separate Save call.
            return generatedConfig;
        }
        #endregion
    }
}
