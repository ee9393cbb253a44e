using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using DataRow = IxriNo.DataWarehouse.Models.Import.DataRow;
using ImportConfiguration = IxriNo.DataWarehouse.Models.Import.Configuration;

namespace IxriNo.DataWarehouse.Controller.Import
{
    /// <summary>
    /// Imports a tabular file into objects of one target type. The file is read by the CSV
    /// importer, or by the Excel importer for .xls/.xlsx/.xlsm files. Import turns the data rows
    /// into objects: a row whose identifier columns match an object already held in the data
    /// collection (or one created by an earlier row of the same import) updates that object,
    /// any other row creates a new one. Nothing is stored here; the caller stores
    /// ImportedObjects and UpdatedObjects.
    /// </summary>
    public class FileImporter
    {
        private readonly DataCollection _dataCollection;
        private readonly Type _targetType;
        private readonly Dictionary<Type, List<object>> _objectsByType = new Dictionary<Type, List<object>>();

        /// <summary>Column headers by data row content, recorded by CreateDataRows.</summary>
        private readonly Dictionary<DataRowContent, string> _columnNames = new Dictionary<DataRowContent, string>();

        /// <summary>
        /// Cell suffixes of a property group that only carry quantities and take no part in
        /// finding the grouped object.
        /// </summary>
        private static readonly string[] QuantitySuffixes = { "StoragePlaceCount", "StoragePlaceMinCount", "StoragePlaceMaxCount" };

        public FileImporter(DataCollection dataCollection, Type targetType)
        {
            _dataCollection = dataCollection;
            _targetType = targetType;
        }

        /// <summary>The type the rows are imported into. May be null for a read-only use.</summary>
        public Type TargetType => _targetType;

        /// <summary>Objects created by the last Import, in row order.</summary>
        public List<IImportable> ImportedObjects { get; } = new List<IImportable>();

        /// <summary>Existing objects changed by the last Import, each listed once.</summary>
        public List<IImportable> UpdatedObjects { get; } = new List<IImportable>();

        /// <summary>
        /// Tells the import dialog to store the imported and updated objects right after the
        /// import; false leaves storing to whoever shows the dialog.
        /// </summary>
        public bool SaveImmediately { get; set; } = true;

        /// <summary>Decides which object a row fills; isNew tells whether it is a new one.</summary>
        public delegate IImportable GetImportableOverwrite(DataRow row, ref bool isNew);

        /// <summary>
        /// When set, it replaces the lookup by identifier columns: every row fills the object it
        /// returns (a null result skips the row).
        /// </summary>
        public GetImportableOverwrite GetImportableOverwriteProp { get; set; }

        #region Reading the file

        /// <summary>
        /// Chooses the reader by the file extension: Excel for .xls, .xlsx and .xlsm, CSV for
        /// everything else.
        /// </summary>
        public static ITabularFileImporter GetTabularFileImporter(string filePath)
        {
            var extension = Path.GetExtension(filePath ?? string.Empty).ToLowerInvariant();
            if (extension == ".xls" || extension == ".xlsx" || extension == ".xlsm")
                return new ExcelTabularFileImporter();

            return new CsvTabularFileImporter();
        }

        public List<ImportColumn> ReadFileColumns(ImportConfiguration configuration)
        {
            return GetTabularFileImporter(configuration.FilePath).ReadFileColumns(configuration);
        }

        public void NormalizeImportFile(ImportConfiguration configuration, string filePath)
        {
            GetTabularFileImporter(filePath).NormalizeImportFile(configuration, filePath);
        }

        public int CountLines(ImportConfiguration configuration)
        {
            return GetTabularFileImporter(configuration.FilePath).CountLines(configuration);
        }

        /// <summary>
        /// Reads the data rows. The column header of every cell is remembered for Import, which
        /// needs it for generic property values. With importableProperties the cells of each row
        /// are ordered as the importable properties are, so that for example AddressMatching is
        /// set before AddressDefaultProcessVariation.
        /// </summary>
        public List<DataRow> CreateDataRows(ImportConfiguration configuration, List<ImportColumn> importColumns, List<ImportableProperty> importableProperties = null)
        {
            var rows = GetTabularFileImporter(configuration.FilePath).CreateDataRows(configuration, importColumns, null);

            foreach (var row in rows)
            {
                // Unsorted, the cells stand in file column order, so the index is the column index.
                for (int i = 0; i < row.Content.Count; i++)
                {
                    var column = importColumns?.FirstOrDefault(ic => ic.Index == i);
                    if (column != null)
                        _columnNames[row.Content[i]] = column.Column;
                }

                if (importableProperties != null)
                {
                    row.Content = row.Content.OrderBy(drc => importableProperties.IndexOf(importableProperties.FirstOrDefault(impProp => drc?.TargetProperty?.Property == impProp.Property))).ToList();
                }
            }

            return rows;
        }

        #endregion

        #region Import

        /// <summary>
        /// Builds the target objects from the rows. Rows flagged with import errors are skipped. A
        /// row whose values cannot be converted, or whose object rejects a value, gets the error in
        /// its ImportErrors and changes nothing. Changes to existing objects run on the dispatcher
        /// (when given), because those objects may be shown on screen.
        /// </summary>
        public void Import(Dispatcher dispatcher, List<DataRow> dataRows)
        {
            ImportedObjects.Clear();
            UpdatedObjects.Clear();

            if (_targetType == null || dataRows == null)
                return;

            foreach (var row in dataRows)
            {
                if (row == null || row.ImportHasErrors)
                    continue;

                try
                {
                    var assignments = CreateAssignments(row);
                    IImportable existing;
                    if (GetImportableOverwriteProp != null)
                    {
                        bool isNew = false;
                        var target = GetImportableOverwriteProp(row, ref isNew);
                        if (target == null)
                            continue;
                        if (isNew)
                        {
                            Apply(target, assignments);
                            ImportedObjects.Add(target);
                            continue;
                        }
                        existing = target;
                    }
                    else
                    {
                        existing = FindExisting(row);
                    }

                    if (existing != null)
                    {
                        Action apply = () => Apply(existing, assignments);
                        if (dispatcher != null && !dispatcher.CheckAccess())
                            dispatcher.Invoke(apply);
                        else
                            apply();

                        // An object created by an earlier row stays in ImportedObjects.
                        if (!ImportedObjects.Contains(existing) && !UpdatedObjects.Contains(existing))
                            UpdatedObjects.Add(existing);
                    }
                    else
                    {
                        var created = CreateTarget();
                        Apply(created, assignments);
                        ImportedObjects.Add(created);
                    }
                }
                catch (Exception ex)
                {
                    var e = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                    row.ImportHasErrors = true;
                    row.ImportErrors.Add(e.Message);
                }
            }
        }

        private static void Apply(IImportable target, List<KeyValuePair<string, object>> assignments)
        {
            foreach (var assignment in assignments)
            {
                if (assignment.Value is WarehouseStoragePlaceAmount amount)
                    amount.ApplyTo(target);
                else
                    target.SetProperty(assignment.Key, assignment.Value);
            }
        }

        /// <summary>
        /// Creates the target through its parameterless constructor, or else through one that
        /// takes the configuration and the database client. New storables count as loaded.
        /// </summary>
        private IImportable CreateTarget()
        {
            object result;
            if (_targetType.GetConstructor(Type.EmptyTypes) != null)
            {
                result = Activator.CreateInstance(_targetType);
            }
            else
            {
                result = Activator.CreateInstance(_targetType, _dataCollection.Configuration, _dataCollection.Client);
            }

            var isLoaded = _targetType.GetProperty("IsLoaded", BindingFlags.Instance | BindingFlags.Public);
            if (isLoaded != null && isLoaded.CanWrite && isLoaded.PropertyType == typeof(bool))
                isLoaded.SetValue(result, true);

            if (!(result is IImportable importable))
                throw new ImportException(_targetType.Name + " is not importable.");

            return importable;
        }

        /// <summary>
        /// Finds the object a row updates. An identifier without identifier groups decides alone;
        /// identifiers sharing a group must all match the same object. Empty identifier cells
        /// take no part. Objects created earlier in this import are searched too.
        /// </summary>
        private IImportable FindExisting(DataRow row)
        {
            var identifiers = row.Content.Where(c => c.TargetProperty != null && c.TargetProperty.IsIdentifier && !string.IsNullOrWhiteSpace(c.Value)).ToList();
            if (identifiers.Count == 0)
                return null;

            var candidates = GetObjects(_targetType).OfType<IImportable>().Concat(ImportedObjects).ToList();

            foreach (var identifier in identifiers.Where(i => i.TargetProperty.IdentifierGroups == null || i.TargetProperty.IdentifierGroups.Count == 0))
            {
                var match = candidates.FirstOrDefault(c => IdentifierMatches(c, identifier));
                if (match != null)
                    return match;
            }

            foreach (var group in identifiers.Where(i => i.TargetProperty.IdentifierGroups != null).SelectMany(i => i.TargetProperty.IdentifierGroups).Distinct())
            {
                var members = identifiers.Where(i => i.TargetProperty.IdentifierGroups != null && i.TargetProperty.IdentifierGroups.Contains(group)).ToList();
                var match = candidates.FirstOrDefault(c => members.All(m => IdentifierMatches(c, m)));
                if (match != null)
                    return match;
            }

            return null;
        }

        /// <summary>
        /// Uses the property's IdentifierPredicate; without one the member named by Property must
        /// hold the trimmed cell text exactly.
        /// </summary>
        private static bool IdentifierMatches(IImportable candidate, DataRowContent content)
        {
            var value = content.Value.Trim();
            if (content.TargetProperty.IdentifierPredicate != null)
                return content.TargetProperty.IdentifierPredicate(candidate, value);

            var memberValue = GetMemberValue(candidate, content.TargetProperty.Property);
            return memberValue != null && string.Equals(Convert.ToString(memberValue, CultureInfo.CurrentCulture)?.Trim(), value, StringComparison.Ordinal);
        }

        /// <summary>
        /// Converts the cells of a row into the key/value pairs passed to SetProperty, in cell
        /// order. Cells of one PropertyGroup become one pair keyed by the group. Empty cells are
        /// left out, so an update keeps the values of empty cells.
        /// </summary>
        private List<KeyValuePair<string, object>> CreateAssignments(DataRow row)
        {
            var result = new List<KeyValuePair<string, object>>();
            var doneGroups = new HashSet<string>();

            foreach (var content in row.Content)
            {
                var property = content.TargetProperty;
                if (property == null || string.IsNullOrEmpty(property.Property))
                    continue;

                if (!string.IsNullOrEmpty(property.PropertyGroup) && IsGroupConversion(property.ConversionType))
                {
                    if (!doneGroups.Add(property.PropertyGroup))
                        continue;

                    var parts = row.Content.Where(c => c.TargetProperty != null && c.TargetProperty.PropertyGroup == property.PropertyGroup && !string.IsNullOrWhiteSpace(c.Value)).ToList();
                    if (parts.Count == 0)
                        continue;

                    result.Add(ConvertGroup(property.ConversionType, property.PropertyGroup, parts));
                    continue;
                }

                if (string.IsNullOrWhiteSpace(content.Value))
                    continue;

                result.Add(new KeyValuePair<string, object>(property.Property, ConvertCell(content, row)));
            }

            return result;
        }

        private static bool IsGroupConversion(ImportConversionType conversionType)
        {
            switch (conversionType)
            {
                case ImportConversionType.Tax:
                case ImportConversionType.Accounting:
                case ImportConversionType.CostCenter:
                case ImportConversionType.Payment:
                case ImportConversionType.ArticleSummary:
                case ImportConversionType.WarehouseAndStoragePlace:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region Conversion of single cells

        private object ConvertCell(DataRowContent content, DataRow row)
        {
            var property = content.TargetProperty;
            var text = content.Value.Trim();

            switch (property.ConversionType)
            {
                case ImportConversionType.String:
                case ImportConversionType.ArticleNumber:
                    return text;
                case ImportConversionType.Number:
                    return ParseDecimal(text, property);
                case ImportConversionType.Bool:
                    return ParseBool(text, property);
                case ImportConversionType.Date:
                    return ParseDate(text, property);
                case ImportConversionType.Notice:
                    return new Notice { Text = text, IsLoaded = true };
                case ImportConversionType.ScanCodes:
                    return text.Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries)
                               .Select(code => code.Trim()).Where(code => code.Length > 0).Distinct()
                               .Select(code => new ScanCode { Code = code }).ToList();
                case ImportConversionType.TranslatableEnum:
                    // The importables set translatable enums from their numeric value.
                    if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int numericValue))
                        return numericValue;
                    var enumType = GetPropertyType(property.Property);
                    var enumValue = enumType != null ? FindTranslatableEnum(enumType, text) : null;
                    if (enumValue == null)
                        throw NotFound(property, text);
                    return GetMemberValue(enumValue, "NumericValue");
                case ImportConversionType.GenericPropertyArticleInstance:
                    return CreatePropertyValue(content, text);
                case ImportConversionType.ArticleSummaryBySummaryHashcode:
                    return FindByHashcode(typeof(ArticleSummary), text, property);
                case ImportConversionType.PersonByHashcode:
                    return FindByHashcode(typeof(Person), text, property);
                case ImportConversionType.PersonContactMatching:
                case ImportConversionType.PersonAddressMatching:
                    return FindCompany(text, property);
                case ImportConversionType.PersonAddressDefaultVariation:
                    return CreateAddressDefault(row, text, property);
                case ImportConversionType.ClientNullable:
                    return FindByText(typeof(Client), text, property);
                case ImportConversionType.Language:
                    return FindByText(typeof(IxriNo.DataWarehouse.Models.Translation.TranslationCollection), text, property);
                default:
                    // Every other conversion looks the text up among the objects or enum values of
                    // the target member's type.
                    var targetType = GetPropertyType(property.Property);
                    if (targetType == null || targetType == typeof(string) || targetType == typeof(object))
                        throw new ImportException(string.Format("{0}: {1}", Translate("ImportErrorUnknownProperty"), property.Property));
                    return FindByText(targetType, text, property);
            }
        }

        private decimal ParseDecimal(string text, ImportableProperty property)
        {
            if (decimal.TryParse(text, NumberStyles.Number | NumberStyles.AllowCurrencySymbol, CultureInfo.CurrentCulture, out decimal result)
                || decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out result))
                return result;

            throw Invalid(property, text);
        }

        private bool ParseBool(string text, ImportableProperty property)
        {
            switch (text.ToLowerInvariant())
            {
                case "1": case "true": case "wahr": case "yes": case "ja": case "y": case "j": case "x":
                    return true;
                case "0": case "false": case "falsch": case "no": case "nein": case "n": case "-":
                    return false;
                default:
                    throw Invalid(property, text);
            }
        }

        private static readonly string[] DateFormats = { "dd.MM.yyyy", "d.M.yyyy", "dd.MM.yy", "dd.MM.yyyy HH:mm", "dd.MM.yyyy HH:mm:ss", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss", "dd/MM/yyyy", "MM/dd/yyyy", "yyyyMMdd" };

        /// <summary>
        /// Reads dates in the current culture, then in the common fixed formats, and finally as an
        /// Excel serial date number.
        /// </summary>
        private DateTime ParseDate(string text, ImportableProperty property)
        {
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime result)
                || DateTime.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;

            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double serial) && serial > 0 && serial < 2958466)
                return DateTime.FromOADate(serial);

            throw Invalid(property, text);
        }

        /// <summary>
        /// A generic property value for the property named like the cell's column header.
        /// </summary>
        private object CreatePropertyValue(DataRowContent content, string text)
        {
            _columnNames.TryGetValue(content, out string columnName);
            var genericProperty = _dataCollection.Properties.FirstOrDefault(p => string.Equals(p.Name, columnName?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (genericProperty == null)
                throw NotFound(content.TargetProperty, columnName);

            var propertyValue = new IxriNo.DataWarehouse.Models.Storable.Generic.PropertyValue(_dataCollection.Configuration, _dataCollection.Client);
            propertyValue.Property = genericProperty;
            propertyValue.Value = text;
            propertyValue.IsLoaded = true;
            propertyValue.IsStored = false;
            return propertyValue;
        }

        /// <summary>
        /// A company by customer number, or else by company name.
        /// </summary>
        private Person FindCompany(string text, ImportableProperty property)
        {
            var companies = GetObjects(typeof(Person)).Cast<Person>().Where(p => p.PersonVariation == IxriNo.DataWarehouse.Models.Enum.PersonVariation.Company).ToList();
            var company = companies.FirstOrDefault(p => string.Equals(p.CustomerNumber?.Trim(), text, StringComparison.OrdinalIgnoreCase))
                          ?? companies.FirstOrDefault(p => string.Equals(p.Company?.Trim(), text, StringComparison.OrdinalIgnoreCase));
            if (company == null)
                throw NotFound(property, text);
            return company;
        }

        /// <summary>
        /// The default address for a process variation belongs to the company given in the same
        /// row's address matching cell.
        /// </summary>
        private PersonAddressDefaultImportHelper CreateAddressDefault(DataRow row, string text, ImportableProperty property)
        {
            var matching = row.Content.FirstOrDefault(c => c.TargetProperty != null && c.TargetProperty.ConversionType == ImportConversionType.PersonAddressMatching && !string.IsNullOrWhiteSpace(c.Value));
            if (matching == null)
                throw NotFound(property, text);

            var variation = FindTranslatableEnum(typeof(IxriNo.DataWarehouse.Models.Enum.ProcessVariation), text) as IxriNo.DataWarehouse.Models.Enum.ProcessVariation;
            if (variation == null)
                throw NotFound(property, text);

            return new PersonAddressDefaultImportHelper { Company = FindCompany(matching.Value.Trim(), matching.TargetProperty), ProcessVariation = variation };
        }

        #endregion

        #region Conversion of property groups

        /// <summary>
        /// Finds the one object the cells of a group describe; each cell names a member by the part
        /// of its Property after the group name (TaxName -> Name, ArticleBarcode -> Barcode).
        /// Storage places are set on the member named group + "StoragePlace" when the target has
        /// it; a quantity for a storage place is booked into the target's storage place list.
        /// </summary>
        private KeyValuePair<string, object> ConvertGroup(ImportConversionType conversionType, string group, List<DataRowContent> parts)
        {
            Type type;
            switch (conversionType)
            {
                case ImportConversionType.Tax: type = typeof(Tax); break;
                case ImportConversionType.Accounting: type = typeof(Account); break;
                case ImportConversionType.CostCenter: type = typeof(CostCenter); break;
                case ImportConversionType.Payment: type = typeof(Payment); break;
                case ImportConversionType.ArticleSummary: type = typeof(ArticleSummary); break;
                default: type = typeof(WarehouseStoragePlace); break;
            }

            var criteria = parts.Select(p => new KeyValuePair<string, string>(GroupSuffix(group, p.TargetProperty.Property), p.Value.Trim()))
                                .Where(c => !QuantitySuffixes.Contains(c.Key)).ToList();
            var first = parts[0].TargetProperty;
            var description = string.Join(" / ", criteria.Select(c => c.Value));

            object found = criteria.Count == 0 ? null : GetObjects(type).FirstOrDefault(candidate => criteria.All(c => GroupMemberMatches(candidate, type, c.Key, c.Value)));
            if (found == null)
                throw NotFound(first, description);

            if (type == typeof(WarehouseStoragePlace))
            {
                var key = group + "StoragePlace";
                var member = _targetType.GetProperty(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (member != null && member.CanWrite)
                    return new KeyValuePair<string, object>(member.Name, found);

                var count = parts.FirstOrDefault(p => GroupSuffix(group, p.TargetProperty.Property) == "StoragePlaceCount");
                var amount = count != null ? ParseDecimal(count.Value.Trim(), count.TargetProperty) : 0m;
                return new KeyValuePair<string, object>(group, new WarehouseStoragePlaceAmount((WarehouseStoragePlace)found, amount));
            }

            return new KeyValuePair<string, object>(group, found);
        }

        private static string GroupSuffix(string group, string property)
        {
            return property.StartsWith(group, StringComparison.Ordinal) ? property.Substring(group.Length) : property;
        }

        private bool GroupMemberMatches(object candidate, Type type, string suffix, string text)
        {
            string path = suffix;
            if (suffix == "Type")
                path = "ArticleType";
            else if (suffix == "TaxValue")
                path = "Tax.Value";
            else if (suffix == "Tax" && type == typeof(Account))
                path = "Tax.Name";
            else if (suffix == "Name" && type == typeof(WarehouseStoragePlace))
                path = "Warehouse.Name";

            object value = candidate;
            foreach (var name in path.Split('.'))
            {
                value = GetMemberValue(value, name);
                if (value == null)
                    return false;
            }

            return ValueMatches(value, text);
        }

        /// <summary>
        /// Numbers compare by value, translatable enums by number, display name or value, anything
        /// else by its text without regard to case.
        /// </summary>
        private static bool ValueMatches(object value, string text)
        {
            switch (value)
            {
                case decimal d:
                    return (decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal parsed) || decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out parsed)) && parsed == d;
                case int i:
                    return int.TryParse(text, out int parsedInt) && parsedInt == i;
                case double dbl:
                    return (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out double parsedDouble) || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out parsedDouble)) && parsedDouble == dbl;
            }

            if (IsTranslatableEnum(value.GetType()))
                return EnumMatches(value, text);

            return string.Equals(Convert.ToString(value, CultureInfo.CurrentCulture)?.Trim(), text, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Lookups

        /// <summary>
        /// Finds an object of the type by the text: translatable enums among their static values,
        /// other types among the data collection's objects, by hashcode first, then by name,
        /// number, code or display text.
        /// </summary>
        private object FindByText(Type type, string text, ImportableProperty property)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;

            if (IsTranslatableEnum(type))
            {
                var enumValue = FindTranslatableEnum(type, text);
                if (enumValue == null)
                    throw NotFound(property, text);
                return enumValue;
            }

            var candidates = GetObjects(type);
            var result = candidates.FirstOrDefault(c => string.Equals(GetMemberValue(c, "Hashcode") as string, text, StringComparison.Ordinal));
            if (result != null)
                return result;

            foreach (var member in new[] { "Name", "Company", "Number", "CustomerNumber", "Value", "Code", "IsoCode", "ShortName", "DisplayName", "Description", "StoragePlace", "Barcode" })
            {
                result = candidates.FirstOrDefault(c => GetMemberValue(c, member) is string s && string.Equals(s.Trim(), text, StringComparison.OrdinalIgnoreCase));
                if (result != null)
                    return result;
            }

            result = candidates.FirstOrDefault(c => string.Equals(c.ToString()?.Trim(), text, StringComparison.OrdinalIgnoreCase));
            if (result == null)
                throw NotFound(property, text);
            return result;
        }

        private object FindByHashcode(Type type, string text, ImportableProperty property)
        {
            var result = GetObjects(type).FirstOrDefault(c => string.Equals(GetMemberValue(c, "Hashcode") as string, text, StringComparison.Ordinal));
            if (result == null)
                throw NotFound(property, text);
            return result;
        }

        private static bool IsTranslatableEnum(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.Name == "TranslatableEnum")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The static values a translatable enum type declares in its public static fields and
        /// properties.
        /// </summary>
        private static List<object> GetTranslatableEnumValues(Type type)
        {
            var values = new List<object>();
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => type.IsAssignableFrom(f.FieldType)))
                values.Add(field.GetValue(null));
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => type.IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0))
                values.Add(property.GetValue(null));
            return values.Where(v => v != null).Distinct().ToList();
        }

        private static object FindTranslatableEnum(Type type, string text)
        {
            return GetTranslatableEnumValues(type).FirstOrDefault(v => EnumMatches(v, text));
        }

        /// <summary>
        /// As the article type predicate does: by number, display name or value; here also by
        /// export value and translated name, without regard to case.
        /// </summary>
        private static bool EnumMatches(object enumValue, string text)
        {
            foreach (var member in new[] { "NumericValue", "DisplayName", "Value", "ExportValue", "DisplayNameTranslated" })
            {
                var value = GetMemberValue(enumValue, member);
                if (value != null && string.Equals(Convert.ToString(value, CultureInfo.InvariantCulture)?.Trim(), text, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// All objects of the type (or derived from it) that the data collection holds in its
        /// public collections, each once. Read once per type and import.
        /// </summary>
        private List<object> GetObjects(Type type)
        {
            if (_objectsByType.TryGetValue(type, out var cached))
                return cached;

            var result = new List<object>();
            if (_dataCollection != null)
            {
                foreach (var collection in _dataCollection.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0))
                {
                    var elementType = GetElementType(collection.PropertyType);
                    if (elementType == null || !(type.IsAssignableFrom(elementType) || elementType.IsAssignableFrom(type)))
                        continue;

                    try
                    {
                        if (collection.GetValue(_dataCollection) is IEnumerable items)
                            result.AddRange(items.Cast<object>().Where(type.IsInstanceOfType));
                    }
                    catch (Exception ex)
                    {
                        // A collection that cannot be read is left out of the lookup.
                        ExceptionLog.LogDebug(ex);
                    }
                }
            }

            result = result.Distinct().ToList();
            _objectsByType[type] = result;
            return result;
        }

        private static Type GetElementType(Type collectionType)
        {
            if (collectionType == typeof(string))
                return null;

            var enumerable = collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? collectionType
                : collectionType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        private Type GetPropertyType(string propertyName)
        {
            var property = _targetType?.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
            return property == null ? null : (Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType);
        }

        private static object GetMemberValue(object obj, string name)
        {
            if (obj == null)
                return null;

            var property = obj.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (property != null && property.GetIndexParameters().Length == 0)
                return property.GetValue(obj);

            var field = obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
            return field?.GetValue(obj);
        }

        #endregion

        #region Messages

        private string Translate(string code)
        {
            return _dataCollection?.Configuration?.TranslationCollection?.GetTranslation(code) ?? code;
        }

        private ImportException NotFound(ImportableProperty property, string text)
        {
            return new ImportException(string.Format("{0} {1}: {2}", Translate("ImportErrorValueNotFound"), property?.Name, text));
        }

        private ImportException Invalid(ImportableProperty property, string text)
        {
            return new ImportException(string.Format("{0} {1}: {2}", Translate("ImportErrorInvalidValue"), property?.Name, text));
        }

        #endregion

        /// <summary>
        /// A storage place with a quantity for a target that keeps its stock per storage place
        /// (an article summary): the quantity is set on the entry for that place, which is added
        /// when the target has none yet.
        /// </summary>
        private class WarehouseStoragePlaceAmount
        {
            private readonly WarehouseStoragePlace _storagePlace;
            private readonly decimal _amount;

            public WarehouseStoragePlaceAmount(WarehouseStoragePlace storagePlace, decimal amount)
            {
                _storagePlace = storagePlace;
                _amount = amount;
            }

            public void ApplyTo(IImportable target)
            {
                if (!(target is ArticleSummary summary))
                    return;

                if (summary.WarehouseStoragePlaces == null)
                    summary.WarehouseStoragePlaces = new List<WarehouseStoragePlaceArticle>();

                var entry = summary.WarehouseStoragePlaces.FirstOrDefault(w => w.WarehouseStoragePlace == _storagePlace);
                if (entry == null)
                {
                    entry = new WarehouseStoragePlaceArticle { WarehouseStoragePlace = _storagePlace, ArticleSummary = summary, IsLoaded = true };
                    summary.WarehouseStoragePlaces.Add(entry);
                }
                entry.Amount = _amount;
            }
        }
    }
}
