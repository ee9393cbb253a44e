/*
 * Describes one column of a template for spreadsheet export: which exported property fills it, its
 * width and order, and the font and alignment of its header and cells. The row is stored through
 * StorableProperty attributes, and the related Template and Property objects are linked by
 * hashcode strings. Assigning Template or ExportableProperty also rewrites the matching hashcode.
 * The static loaders read rows through DefinitionReadDataReader and then attach each column to its
 * template. Clone copies the settings onto another column. Font sizes and names left at 0 or empty
 * fall back to the shared static defaults when read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Core.Storing.Attributes;
using System.Data;
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing.Controller;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Contains the infformation about a column of a template. What content will be shown in which column.
    /// </summary>
    [StorableClass(TableName = "templatecolumns", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class TemplateColumn : Generator.StorableBase
    {
        /// <summary>
        /// Stored as its integer value (the reader casts it back), so Left is 0 and Stretch is 3;
        /// reordering or inserting members changes the meaning of rows already saved.
        /// </summary>
        public enum Alignment
        {
            Left,
            Center,
            Right,
            Stretch
        }

        /// <summary>
        /// Stored by integer like Alignment: Top is 0 and Justify is 3, so member order must stay
        /// fixed.
        /// </summary>
        public enum VerticalAlignment
        {
            Top,
            Center,
            Bottom,
            Justify
        }

        /// <summary>
        /// Backing field for Template; the related object is kept in memory only, while
        /// TemplateHashcode is the stored link.
        /// </summary>
        private Template _template;
        /// <summary>
        /// The template this column belongs to.
        /// </summary>
        public Template Template
        {
            get => _template;
            // Keeps TemplateHashcode in step with the object. A null template, or one whose
            // Hashcode is still null or empty, clears the stored link to null instead of keeping
            // the old value.
            set
            {
                _template = value;
                if (_template != null && !string.IsNullOrEmpty(_template.Hashcode))
                {
                    TemplateHashcode = _template.Hashcode;
                }
                else
                {
                    TemplateHashcode = null;
                }
            }
        }

        /// <summary>
        /// Translated nameof the property of the column
        /// </summary>
        public string TranslatedName
        {
            // Uses the Property's own ToString as the display text and returns an empty string
            // while no property is assigned.
            get
            {
                if (ExportableProperty != null)
                {
                    return ExportableProperty.ToString();
                }
                return string.Empty;
            }
            // Writes are accepted and discarded; the value is always derived from
            // ExportableProperty.
            private set { }
        }


        /// <summary>
        /// Translated name of the sub object of the property of the column
        /// </summary>
        public string TranslatedSubObject
        {
            // Returns an empty string unless both the global Configuration instance and a property
            // exist; otherwise it looks up the property's SubObject in the configuration's
            // translation collection.
            get
            {
                var subObjectName = string.Empty;
                if (Configuration.Instance != null && ExportableProperty != null)
                {
                    subObjectName = Configuration.Instance.TranslationCollection.GetTranslation(ExportableProperty.SubObject);
                }
                return subObjectName;

            }
        }

        /// <summary>
        /// The name of the property of the column
        /// </summary>
        public string PropertyName
        {
            // Returns an empty string when no property is assigned, so callers never get null from
            // an unset column.
            get
            {
                var subObjectName = string.Empty;
                if (ExportableProperty != null)
                {
                    subObjectName = ExportableProperty.PropertyName;
                }
                return subObjectName;

            }
        }


        /// <summary>
        /// The prior hashcode of the exportable property of the column, used for update
        /// </summary>
        public string LastExportableHashcode { get; set; }

        /// <summary>
        /// Active selection, used for copying columns
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// The property of the column. Shows which of the values of the object to show in the cell of the excel file.
        /// </summary>
        private Property _exportableProperty;
        /// <summary>
        /// The property of the column. Shows which of the values of the object to show in the cell of the excel file.
        /// </summary>
        public Property ExportableProperty
        {
            get => _exportableProperty;
            // Mirrors the Template setter: the hashcode follows the object, and a null property or
            // an empty hashcode sets ExportablePropertyHashcode to null.
            set
            {
                _exportableProperty = value;
                if (_exportableProperty != null && !string.IsNullOrEmpty(_exportableProperty.Hashcode))
                {
                    ExportablePropertyHashcode = _exportableProperty.Hashcode;
                }
                else
                {
                    ExportablePropertyHashcode = null;
                }
            }
        }

        /// <summary>
        /// To display the column order properly.
        /// </summary>
        public string ColumnOrderLabel
        {
            get
            {
                // An order of 0 reads as an unset order and shows blank; any other value, for
                // example 3, is shown as "3", and negative values keep their sign.
                if (ColumnOrder == 0)
                {
                    return string.Empty;
                }
                return ColumnOrder.ToString();
            }
            private set
            {
            }
        }


        #region Static

        /// <summary>
        /// Shared by every TemplateColumn; a change affects the fonts reported by all columns whose
        /// own font name is empty.
        /// </summary>
        private static string _defaultFontName = "Calibri";
        /// <summary>
        /// Public reference of the static font name
        /// </summary>
        public static string DefaultFontName
        {
            get => _defaultFontName;
            set => _defaultFontName = value;
        }


        /// <summary>
        /// Shared fallback size; with the initial 11, any column that stores 0 as header or cell
        /// size reports 11.
        /// </summary>
        private static int _defaultFontSize = 11;
        /// <summary>
        /// Public reference of the static number
        /// </summary>
        public static int DefaultFontSize
        {
            get => _defaultFontSize;
            set => _defaultFontSize = value;
        }


        #endregion


        #region Storable Properties

        #region Template

        private string _templateHashcode;

        [StorableProperty()]
        public string TemplateHashcode
        {
            get => _templateHashcode;
            set
            {
                // The property name is passed as a string literal, so renaming the property means
                // updating this text too; the same holds for every storable setter below.
                SetPropertyField(ref _templateHashcode, value, "TemplateHashcode");
            }
        }
        #endregion

        #region Exportable Property

        private string _exportablePropertyHashcode;

        [StorableProperty()]
        public string ExportablePropertyHashcode
        {
            get => _exportablePropertyHashcode;
            set
            {
                SetPropertyField(ref _exportablePropertyHashcode, value, "ExportablePropertyHashcode");
            }
        }
        #endregion

        private bool _isSelectable;

        [StorableProperty()]
        public bool IsSelectable
        {
            get => _isSelectable;
            set
            {
                SetPropertyField(ref _isSelectable, value, "IsSelectable");
            }
        }

        private bool _isSelectedByDefault;

        [StorableProperty()]
        public bool IsSelectedByDefault
        {
            get => _isSelectedByDefault;
            set
            {
                SetPropertyField(ref _isSelectedByDefault, value, "IsSelectedByDefault");
            }
        }

        private float _columnWidth;

        [StorableProperty()]
        public float ColumnWidth
        {
            get => _columnWidth;
            set
            {
                SetPropertyField(ref _columnWidth, value, "ColumnWidth");
            }
        }

        #region ColumnOrder

        private int _columnOrder;

        [StorableProperty()]
        public int ColumnOrder
        {
            get => _columnOrder;
            set
            {
                SetPropertyField(ref _columnOrder, value, "ColumnOrder");
            }
        }
        #endregion

        #region HeaderIsBold
        private bool _headerIsBold;

        [StorableProperty()]
        public bool HeaderIsBold
        {
            get => _headerIsBold;
            set
            {
                SetPropertyField(ref _headerIsBold, value, "HeaderIsBold");
            }
        }
        #endregion

        #region headerIsItalic
        private bool _headerIsItalic;

        [StorableProperty()]
        public bool HeaderIsItalic
        {
            get => _headerIsItalic;
            set
            {
                SetPropertyField(ref _headerIsItalic, value, "HeaderIsItalic");
            }
        }
        #endregion

        #region headerIsUnderlined
        private bool _headerIsUnderlined;

        [StorableProperty]
        public bool HeaderIsUnderlined
        {
            get => _headerIsUnderlined;
            set
            {
                SetPropertyField(ref _headerIsUnderlined, value, "HeaderIsUnderlined");
            }
        }
        #endregion

        #region headerFontSize
        private int _headerFontSize;

        [StorableProperty()]
        public int HeaderFontSize
        {
            get
            {
                // 0 marks an unset size: the getter reports DefaultFontSize while the field itself
                // stays 0.
                if (_headerFontSize == 0)
                {
                    return DefaultFontSize;
                }
                return _headerFontSize;
            }
            set
            {
                SetPropertyField(ref _headerFontSize, value, "HeaderFontSize");
            }
        }

        #endregion


        #region headerFontName
        private string _headerFontName;


        [StorableProperty()]
        public string HeaderFontName
        {
            get
            {
                // A null or empty stored name reports DefaultFontName; the field itself is left
                // unchanged.
                if (string.IsNullOrEmpty(_headerFontName))
                {
                    return DefaultFontName;
                }
                return _headerFontName;
            }
            set
            {
                SetPropertyField(ref _headerFontName, value, "HeaderFontName");
            }
        }
        #endregion

        #region Header Alignment

        private Alignment _headerAlignment;

        [StorableProperty(ColumnOverrideName = "HeaderAlignment")]
        public Alignment HeaderAlignment
        {
            get => _headerAlignment;
            set
            {
                SetPropertyField(ref _headerAlignment, value, "HeaderAlignment");
            }
        }

        private VerticalAlignment _headerVerticalAlignment;

        [StorableProperty(ColumnOverrideName = "HeaderVerticalAlignment")]
        public VerticalAlignment HeaderVerticalAlignment
        {
            get => _headerVerticalAlignment;
            set
            {
                SetPropertyField(ref _headerVerticalAlignment, value, "HeaderVerticalAlignment");
            }
        }
        #endregion

        #region cellIsBold
        private bool _cellIsBold;

        [StorableProperty()]
        public bool CellIsBold
        {
            get => _cellIsBold;
            set
            {
                SetPropertyField(ref _cellIsBold, value, "CellIsBold");
            }
        }
        #endregion

        #region cellIsItalic
        private bool _cellIsItalic;

        [StorableProperty]
        public bool CellIsItalic
        {
            get => _cellIsItalic;
            set
            {
                SetPropertyField(ref _cellIsItalic, value, "CellIsItalic");
            }
        }
        #endregion

        #region cellIsUnderlined
        private bool _cellIsUnderlined;

        [StorableProperty()]
        public bool CellIsUnderlined
        {
            get => _cellIsUnderlined;
            set
            {
                SetPropertyField(ref _cellIsUnderlined, value, "CellIsUnderlined");
            }
        }
        #endregion

        #region cellFontSize
        private int _cellFontSize;

        [StorableProperty()]
        public int CellFontSize
        {
            get
            {
                // Same fallback as the header: a stored 0 reads as DefaultFontSize.
                if (_cellFontSize == 0)
                {
                    return DefaultFontSize;
                }
                return _cellFontSize;
            }
            set
            {
                SetPropertyField(ref _cellFontSize, value, "CellFontSize");
            }
        }

        #endregion


        #region cellFontName
        private string _cellFontName;

        [StorableProperty()]
        public string CellFontName
        {
            get
            {
                // Null or empty falls back to DefaultFontName, as for the header font.
                if (string.IsNullOrEmpty(_cellFontName))
                {
                    return DefaultFontName;
                }
                return _cellFontName;
            }
            set
            {
                SetPropertyField(ref _cellFontName, value, "CellFontName");
            }
        }
        #endregion

        #region cellAlignment

        private Alignment _cellAlignment;

        [StorableProperty(ColumnOverrideName = "CellAlignment")]
        public Alignment CellAlignment
        {
            get => _cellAlignment;
            set
            {
                SetPropertyField(ref _cellAlignment, value, "CellAlignment");
            }
        }

        private VerticalAlignment _cellVerticalAlignment;

        [StorableProperty(ColumnOverrideName = "CellVerticalAlignment")]
        public VerticalAlignment CellVerticalAlignment
        {
            get => _cellVerticalAlignment;
            set
            {
                SetPropertyField(ref _cellVerticalAlignment, value, "CellVerticalAlignment");
            }
        }
        #endregion

        #region CreatedProperties
        /// <summary>
        /// Hides the base member only to attach a column name; DateCreated, DateChanged and Deleted
        /// match the flag names given in the StorableClass attribute, so both must change together.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get => base.Created;

            set
            {
                base.Created = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get => base.Changed;
            set
            {
                base.Changed = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get => base.IsDeleted;
            set
            {
                base.IsDeleted = value;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Fills an existing column from the current reader row. Flags are stored as integers and
        /// only the value 1 reads as true. The setters of ExportablePropertyHashcode and
        /// TemplateHashcode are used directly, so the related objects are not set here. The
        /// vertical alignments are read from their stored integers like the other alignments.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, DatabaseApi.Adapter.Database client, TemplateColumn templateColumn, IDataReader reader)
        {
            // Each field is assigned through its public setter, so the hashcodes arrive as plain
            // strings and Template and ExportableProperty stay null until the caller links them.
            templateColumn.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            templateColumn.TemplateHashcode = ReaderConversion.ToString(reader, "TemplateHashcode");
            templateColumn.ExportablePropertyHashcode = ReaderConversion.ToString(reader, "ExportablePropertyHashcode");
            // Any stored value other than 1, such as 0 or 2, reads as false.
            templateColumn.IsSelectable = ReaderConversion.ToInt32(reader, "IsSelectable") == 1;
            templateColumn.IsSelectedByDefault = ReaderConversion.ToInt32(reader, "IsSelectedByDefault") == 1;

            templateColumn.ColumnWidth = ReaderConversion.ToFloat(reader, "ColumnWidth");
            templateColumn.ColumnOrder = ReaderConversion.ToInt32(reader, "ColumnOrder");


            #region Header properties
            templateColumn.HeaderIsBold = ReaderConversion.ToInt32(reader, "HeaderIsBold") == 1;
            templateColumn.HeaderIsItalic = ReaderConversion.ToInt32(reader, "HeaderIsItalic") == 1;
            templateColumn.HeaderIsUnderlined = ReaderConversion.ToInt32(reader, "HeaderIsUnderlined") == 1;
            // A stored 0 is kept as 0 and later reported as DefaultFontSize by the getter.
            templateColumn.HeaderFontSize = ReaderConversion.ToInt32(reader, "HeaderFontSize");
            templateColumn.HeaderFontName = ReaderConversion.ToString(reader, "HeaderFontName");
            // The cast does no range check: a stored integer outside 0 to 3 yields an unnamed
            // Alignment value instead of an error.
            templateColumn.HeaderAlignment = (Alignment)ReaderConversion.ToInt32(reader, "HeaderAlignment");
            templateColumn.HeaderVerticalAlignment = (VerticalAlignment)ReaderConversion.ToInt32(reader, "HeaderVerticalAlignment");
            #endregion

            #region Cell properties
            templateColumn.CellIsBold = ReaderConversion.ToInt32(reader, "CellIsBold") == 1;
            templateColumn.CellIsItalic = ReaderConversion.ToInt32(reader, "CellIsItalic") == 1;
            templateColumn.CellIsUnderlined = ReaderConversion.ToInt32(reader, "CellIsUnderlined") == 1;
            templateColumn.CellFontSize = ReaderConversion.ToInt32(reader, "CellFontSize");
            templateColumn.CellFontName = ReaderConversion.ToString(reader, "CellFontName");
            templateColumn.CellAlignment = (Alignment)ReaderConversion.ToInt32(reader, "CellAlignment");
            templateColumn.CellVerticalAlignment = (VerticalAlignment)ReaderConversion.ToInt32(reader, "CellVerticalAlignment");
            #endregion

            templateColumn.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            templateColumn.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            templateColumn.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            templateColumn.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            // Unlike the other flags, the deleted marker goes through ToBool rather than an
            // integer comparison with 1.
            templateColumn.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
        }

        /// <summary>
        /// Returns a list that is filled inside the callback handed to QueueDbStoredProcCommand, so
        /// it contains rows only once that callback has run. The template must not be null, since
        /// its hashcode is the query parameter.
        /// </summary>
        public static List<TemplateColumn> LoadTemplateColumnsForTemplate(Configuration configuration, DatabaseApi.Adapter.Database client, Template template)
        {
            var templateColumns = new List<TemplateColumn>();
            client.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_GET_COLUMNS", command =>
            {
                command.Parameters.Add(client.CreateParameter("@templateHashcode", template.Hashcode));

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var templateColumn = new TemplateColumn();
                        DefinitionReadDataReader(configuration, client, templateColumn, reader);
                        // Linking the template after reading overwrites the TemplateHashcode just
                        // read with template.Hashcode, or with null if the template has no
                        // hashcode.
                        templateColumn.Template = template;
                        // The load flags are set only after every field is filled, marking the
                        // object as matching its stored row.
                        templateColumn.IsLoaded = true;
                        templateColumn.IsStored = true;
                        templateColumns.Add(templateColumn);
                    }
                }
            });

            return templateColumns;
        }


        /// <summary>
        /// Loads the columns of all templates in one query and appends each column to the
        /// TemplateColumns list of its owner. Existing entries are not cleared, so each call adds
        /// the rows again.
        /// </summary>
        public static void LoadTemplateColumnsForTemplates(Configuration configuration, DatabaseApi.Adapter.Database client, List<Template> templates)
        {
            // ToDictionary throws if two templates share a hashcode or if a hashcode is null, so
            // the list needs distinct, assigned hashcodes.
            var templateDictionary = templates.ToDictionary(t => t.Hashcode);

            client.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_GET_ALL_COLUMNS", command =>
            {

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var templateColumn = new TemplateColumn();
                        DefinitionReadDataReader(configuration, client, templateColumn, reader);
                        templateColumn.IsLoaded = true;
                        templateColumn.IsStored = true;
                        // Rows whose TemplateHashcode matches none of the given templates are read
                        // and then dropped: they are linked to nothing and returned nowhere.
                        var template = templateDictionary.GetValueOrDefault(templateColumn.TemplateHashcode);
                        if (template != null)
                        {
                            templateColumn.Template = template;
                            template.TemplateColumns.Add(templateColumn);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Copies settings into an existing column; the target must not be null, and it is not
        /// replaced despite the ref parameter. Template, Hashcode and the load flags of the target
        /// are left as they were. Because values are read through getters, defaulted fonts become
        /// explicit: a source with header size 0 and DefaultFontSize 11 gives the target a stored
        /// 11.
        /// </summary>
        public void Clone(ref TemplateColumn clonedTemplateColumn)
        {
            clonedTemplateColumn.ColumnOrder = this.ColumnOrder;

            clonedTemplateColumn.ColumnWidth = this.ColumnWidth;

            clonedTemplateColumn.ExportableProperty = this.ExportableProperty;
            // Runs after the ExportableProperty setter, so the target ends with the source's
            // stored hashcode even when the source has no Property object linked.
            clonedTemplateColumn.ExportablePropertyHashcode = this.ExportablePropertyHashcode;

            clonedTemplateColumn.IsSelectable = this.IsSelectable;
            clonedTemplateColumn.IsSelectedByDefault = this.IsSelectedByDefault;

            clonedTemplateColumn.HeaderIsBold = this.HeaderIsBold;

            clonedTemplateColumn.HeaderIsItalic = this.HeaderIsItalic;

            clonedTemplateColumn.HeaderIsUnderlined = this.HeaderIsUnderlined;

            clonedTemplateColumn.HeaderFontSize = this.HeaderFontSize;

            clonedTemplateColumn.HeaderFontName = this.HeaderFontName;

            clonedTemplateColumn.HeaderAlignment = this.HeaderAlignment;

            clonedTemplateColumn.CellIsBold = this.CellIsBold;

            clonedTemplateColumn.CellIsItalic = this.CellIsItalic;

            clonedTemplateColumn.CellIsUnderlined = this.CellIsUnderlined;

            clonedTemplateColumn.CellFontSize = this.CellFontSize;

            clonedTemplateColumn.CellFontName = this.CellFontName;

            clonedTemplateColumn.CellAlignment = this.CellAlignment;
        }

    }
}
