using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CyraRex.DataWarehouse;
using CyraRex.DataWarehouse.AddOns;
using CyraRex.DataWarehouse.Config;
using CyraRex.DataWarehouse.Conversion;
using CyraRex.DataWarehouse.Notification;
using CyraRex.DataWarehouse.Translation;
using CyraRex.DataWarehouse.Units;
using Xunit;

namespace CyraRex.Tests
{
    // The settings folder, the add-on controller and the notifications are static: the tests of this class run one at a time.
    public class ConfigurationTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cyrarex-config-" + Guid.NewGuid().ToString("N"));
        private readonly string _previousFolder = AppDataFiles.APPLICATION_FOLDER;
        private readonly CultureInfo _culture = Thread.CurrentThread.CurrentCulture;

        public ConfigurationTests()
        {
            Directory.CreateDirectory(_folder);
            AppDataFiles.APPLICATION_FOLDER = _folder;
            AppDataFiles.ResetAppDataFiles();
            WriteLanguage("English", ("Kilogram", "Kilogram"), ("Ton", "Ton"), ("GridDate", "Date"));
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _culture;
            AppDataFiles.APPLICATION_FOLDER = _previousFolder;
            AppDataFiles.ResetAppDataFiles();
            Directory.Delete(_folder, true);
        }

        private void WriteLanguage(string language, params (string Code, string Text)[] texts)
        {
            var collection = new TranslationCollection
            {
                Language = language,
                Notifications = texts.Select(t => new NotificationCode { ID = t.Code, Message = t.Text }).ToList()
            };
            ConfigurationHandler.SerializeTranslationFile(collection, Path.Combine(AppDataFiles.LANG_FILE_PATH, language + ".lang"));
        }

        [Fact]
        public void SavedConfigurationLoadsBackEncrypted()
        {
            var config = ConfigurationHandler.Default;
            config.Identifier = "office";
            config.Name = "Office";
            config.MySqlServer = "127.0.0.1";
            config.MySqlPassword = "secret-password";
            config.ProcessColumns[0].Width = 120;

            ConfigurationHandler.Save(config, config.FileName);
            var loaded = new ConfigurationCollection().Configurations.Single();

            Assert.Equal(Path.Combine(_folder, "office.jtconfig"), loaded.FileName);
            Assert.Equal("Office", loaded.Name);
            Assert.Equal("127.0.0.1", loaded.MySqlServer);
            Assert.Equal("secret-password", loaded.MySqlPassword);
            Assert.Equal(120, loaded.ProcessColumns[0].Width);
            Assert.Equal("DE", loaded.DateFormat.Name);
            Assert.DoesNotContain("secret-password", File.ReadAllText(config.FileName));
        }

        [Fact]
        public void DefaultConfigurationHoldsUnitsColumnsAndExportFields()
        {
            var config = ConfigurationHandler.Default;

            Assert.Equal("Kilogram", config.WeightFormat.Name);
            Assert.Equal("t", config.UnitCollection.GetUnit(UnitDefinition.TON).Symbol);
            Assert.Equal(UnitDefinition.CENTIMETER, config.PropertyUnits["DimensionDepth"]);
            Assert.Equal(UnitDefinition.EUR, config.PropertyUnits["RentalPrice"]);
            Assert.Equal(11, config.EVENT_ExportableProperties.Count);
            Assert.Equal("Date", config.ProcessColumns.Single(c => c.Binding == "Date").Translation);
            Assert.Equal("dd.MM.yyyy", config.ProcessColumns.Single(c => c.Binding == "Date").Format);
            Assert.Equal("GridIdentifier", config.ProcessColumns.Single(c => c.Binding == "Identifier").Translation);
        }

        [Fact]
        public void LanguageFallsBackToEnglishAndIgnoresCase()
        {
            WriteLanguage("Deutsch", ("Kilogram", "Kilogramm"));
            var config = new Configuration();
            Assert.Equal("English", config.Language);

            config.Language = "deutsch";
            Assert.Equal("Deutsch", config.Language);
            Assert.Equal("Kilogramm", config.TranslationCollection.GetTranslation("Kilogram"));

            config.Language = "Klingon";
            Assert.Equal(string.Empty, config.Language);
            Assert.Equal("Deutsch", config.TranslationCollection.Language);
        }

        [Fact]
        public void AddOnsAreDeclaredEnabledAndSaved()
        {
            var config = ConfigurationHandler.Default;
            config.Identifier = "addons";
            var controller = AddOnController.Instance(config);

            controller.Initialize();
            Assert.True(controller.AddOnExists(AddOnController.ADDON_KEY_PERSONALIZATION_NUMBER_RANGE));
            Assert.False(controller.IsUserGranted(AddOnController.ADDON_KEY_PERSONALIZATION_NUMBER_RANGE));

            controller.EnableAddOn(AddOnController.ADDON_KEY_PERSONALIZATION_NUMBER_RANGE);
            controller.EnableAddOn("UNKNOWN");
            Assert.True(controller.IsUserGranted(AddOnController.ADDON_KEY_PERSONALIZATION_NUMBER_RANGE));
            Assert.False(controller.IsUserGranted("UNKNOWN"));

            var saved = new ConfigurationCollection().Configurations.Single().AddOns;
            Assert.Equal(2, saved.Count);
            var enabled = Assert.Single(saved, a => a.IsEnabled);
            Assert.Equal(AddOnController.ADDON_KEY_PERSONALIZATION_NUMBER_RANGE, enabled.Key);
            Assert.NotNull(enabled.Created);
        }

        [Fact]
        public void NotificationsAreFoundByLanguageAndCodeLastOneWinning()
        {
            var notifications = ConfigurationHandler.Default.NotificationCollection;

            Assert.Same(NotificationCollection.Instance(), notifications);
            Assert.Equal("Kunde", notifications.GetAt(NotificationLanguage.DEUTSCH, "CUSTOMER"));
            Assert.Equal("Customer", notifications.GetAt(NotificationLanguage.ENGLISH, "CUSTOMER"));
            Assert.Null(notifications.GetAt(NotificationLanguage.ENGLISH, "NO-SUCH-CODE"));

            var area = new NotificationArea { Name = "Common", Codes = new List<NotificationCode> { new NotificationCode { ID = "CUSTOMER", Message = "Client" } } };
            notifications.Add(new Notification { Language = NotificationLanguage.ENGLISH, NotificationArea = new List<NotificationArea> { area } });
            Assert.Equal("Client", notifications.GetAt(NotificationLanguage.ENGLISH, "CUSTOMER"));
        }

        [Fact]
        public void SavedColumnLayoutIsMergedWithNewDefinitions()
        {
            var saved = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "OldCode") { Index = 3, Width = 80 },
                new GridColumnRepresentative("Gone", "GridGone") { Index = 1 }
            };
            var current = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", "N2", true, 2),
                new GridColumnRepresentative("City", "GridCity")
            };

            var merged = GridColumnRepresentative.AugmentColumnChanges(saved, current);

            Assert.Equal(new[] { "Name", "City" }, merged.Select(c => c.Binding));
            Assert.Equal((3, 80f, "GridName", "N2"), (merged[0].Index, merged[0].Width, merged[0].TranslationCode, merged[0].Format));
            Assert.Equal(-1, merged[1].Index);

            var cleared = GridColumnRepresentative.AugmentColumnChanges(new List<GridColumnRepresentative> { new GridColumnRepresentative("Name", "GridName") { Index = 0 } }, current);
            Assert.All(cleared, c => Assert.Equal(-1, c.Index));
        }

        [Fact]
        public void ReaderValuesConvertWithDefaultsForNull()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Amount", typeof(decimal));
            table.Columns.Add("Changed", typeof(DateTime));
            table.Rows.Add("tent", 2.5m, new DateTime(2024, 5, 1));
            table.Rows.Add(DBNull.Value, DBNull.Value, DBNull.Value);
            using var reader = table.CreateDataReader();

            reader.Read();
            Assert.Equal("tent", ReaderConversion.ToString(reader, "Name"));
            Assert.Equal(2, ReaderConversion.ToInt32(reader, "Amount"));
            Assert.Equal(new DateTime(2024, 5, 1), ReaderConversion.ToNullableDateTime(reader, "Changed"));
            Assert.Equal(DateTime.MinValue, ReaderConversion.ToDateTime(reader, "NoSuchColumn"));
            Assert.ThrowsAny<Exception>(() => ReaderConversion.ToInt32(reader, "NoSuchColumn"));

            reader.Read();
            Assert.Null(ReaderConversion.ToString(reader, "Name"));
            Assert.Equal(0m, ReaderConversion.ToDecimal(reader, "Amount"));
            Assert.Null(ReaderConversion.ToNullableDateTime(reader, "Changed"));
            Assert.Equal(DateTime.MinValue, ReaderConversion.ToDateTime(reader, "Changed"));
        }

        [Fact]
        public void AppDataPathsFollowTheFolderAfterReset()
        {
            Assert.Equal("1.08.004", AppDataFiles.VERSION_NAME);
            Assert.Equal(Path.Combine(_folder, "log.txt"), AppDataFiles.LOG_FILE_PATH);
            Assert.Equal(Path.Combine(_folder, ".xek"), AppDataFiles.KEY_PATH);
            Assert.Equal(Path.Combine(_folder, "log.txt"), new Configuration().LogPath);
        }
    }
}
