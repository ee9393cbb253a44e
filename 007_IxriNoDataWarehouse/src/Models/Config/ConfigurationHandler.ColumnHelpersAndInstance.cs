/*
 * Builds and rewrites grid column descriptions, and hands the active configuration to many static
 * holders. GenerateTranslationColumns appends one hidden text column per translation collection of
 * the current data instance. AddBindingPrefix rewrites each column's binding and sort path in
 * place under a parent path. SetConfigurationInstance copies one Configuration into many static
 * fields so those types read the same settings.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Translation;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        private static object locker = new object();

        /// <summary>
        /// Appends to the caller's list rather than returning a new one; if there is no current
        /// instance, or it has no configuration, nothing is added.
        /// </summary>
        private static void GenerateTranslationColumns(List<GridColumnRepresentative> columns, OwnerType ownerType, string bindingPrefix = null, int version = 3, string folderTranslationCode = "GridTranslations")
        {
            if (DataCollection.CurrentInstance?.Configuration != null)
            {
                foreach (TranslationCollection tc in DataCollection.CurrentInstance.Configuration.TranslationCollections)
                {
                    // Indexes NameTranslations by the collection's Hashcode, so a collection with
                    // Hashcode 42 yields the binding NameTranslations[42].
                    string binding = $"NameTranslations[{tc.Hashcode}]";
                    // Columns start hidden, and the header joins the translated
                    // GridTranslatedNames label and the collection name with a dash.
                    columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, binding)
                    {
                        Version = 3,
                        IsVisible = false,
                        Translation = $"{DataCollection.CurrentInstance.GetTranslation("GridTranslatedNames")} - {tc.Name}",
                        FolderTranslationCode = folderTranslationCode
                    });
                }
            }
        }

        /// <summary>
        /// Rewrites every column in place and returns the same list, so the call can be chained.
        /// </summary>
        private static List<GridColumnRepresentative> AddBindingPrefix(List<GridColumnRepresentative> columns, string bindingPrefix)
        {
            columns.ForEach(col => AddBindingPrefix(col, bindingPrefix));

            return columns;
        }

        /// <summary>
        /// A Binding of "." becomes the prefix itself; any other binding is joined to the prefix
        /// with exactly one dot, so Name under prefix Order gives Order.Name, and under prefix
        /// Order. it also gives Order.Name.
        /// </summary>
        private static void AddBindingPrefix(GridColumnRepresentative column, string bindingPrefix)
        {
            if (column.Binding == ".")
            {
                column.Binding = bindingPrefix;
            }
            else if (bindingPrefix.EndsWith("."))
            {
                column.Binding = bindingPrefix + column.Binding;
            }
            else
            {
                column.Binding = bindingPrefix + "." + column.Binding;
            }

            // SortMemberPath follows the same three cases, but only when it is set, so an empty
            // sort path stays empty.
            if (!string.IsNullOrEmpty(column.SortMemberPath))
            {
                if (column.SortMemberPath == ".")
                {
                    column.SortMemberPath = bindingPrefix;
                }
                else if (bindingPrefix.EndsWith("."))
                {
                    column.SortMemberPath = bindingPrefix + column.SortMemberPath;
                }
                else
                {
                    column.SortMemberPath = bindingPrefix + "." + column.SortMemberPath;
                }
            }
            // Cleared once the paths are rewritten, so the column does not keep the Hashcode it
            // had under its earlier paths.
            column.Hashcode = null;
        }

        /// <summary>
        /// Copies one configuration into the static Configuration fields of the controller and of
        /// each model type, so they all read the same settings until the next call.
        /// </summary>
        public static void SetConfigurationInstance(Configuration configuration)
        {
            Configuration.Instance = configuration;
            TapiController.Configuration = configuration;
            SerializableDocument.Configuration = configuration;
            EmploymentData.Configuration = configuration;
            EmploymentDataRow.Configuration = configuration;
            Price.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.ArticleDeliveryStatusHelper.Configuration = configuration;
            // Takes Client from DataCollection.CurrentInstance, which must therefore be set before
            // this method runs.
            global::IxriNo.DataWarehouse.Models.Storable.ArticleDeliveryStatusHelper.Client = DataCollection.CurrentInstance.Client;
            global::IxriNo.DataWarehouse.Models.Storable.DayFactor.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Document.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Expenditure.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Generic.Property.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Generic.PropertyGroup.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Generic.PropertyValue.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Generic.PropertyValueHolder.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.History.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Image.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Person.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Position.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Process.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.RentalScale.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Settings.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Supply.Configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.Template.Configuration = configuration;
            // This type keeps the configuration in a field named _configuration instead of a
            // Configuration property.
            global::IxriNo.DataWarehouse.Models.Storable.TransportExportSettingsTemplate._configuration = configuration;
            global::IxriNo.DataWarehouse.Models.Storable.SettingsReminderSettings.Configuration = configuration;
        }
    }
}
