/*
 * Holds the layout, table, font, barcode and document settings of an export template and persists
 * them through stored procedures sent over the Database client kept from construction. Load fills
 * the object from a definition row, the process variation and process type cross tables and the
 * template columns, and it creates Document objects whose file content is fetched in a further
 * step. Store, Update and Delete send the definition and rebuild the cross-table rows, then hand
 * the columns and documents to StoringProcessor. Clone copies the settings into another Template
 * and gives it its own copies of the documents and columns. Static bulk loaders fill the process
 * types and variations of many templates with one query per cross table, and the static
 * Configuration is shared by every instance and replaced by each constructor call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Translation;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// Template entity that carries its own persistence logic. Each instance method that sends a
    /// command uses the Database client given to the constructor, while the static loaders work on
    /// a client passed in.
    /// </summary>
    [ReferencableClass]
    public class Template : IStorable, IStorableBase, IPositionExportSettings
    {
        /// <summary>
        /// Columns of the template, in list order. Load with loadColumns replaces this list with a
        /// new one, and Clone gives the target a new list when this one is non-empty. Store, Update
        /// and Delete set each column's Template or IsDeleted before handing the list to
        /// StoringProcessor.
        /// </summary>
        public List<TemplateColumn> TemplateColumns;
        /// <summary>
        /// Columns taken out of the template that still have to be written as deleted. Update flags
        /// each of them IsDeleted, hands them to StoringProcessor and then empties this list, so it
        /// holds only the removals made since the last Update.
        /// </summary>
        public List<TemplateColumn> RemovedTemplateColumns;
        public string Name { get; set; }
        public TemplateType TemplateType { get; set; }
        /// <summary>
        /// Process types the template applies to. Saving deletes every stored row of the template
        /// and inserts one row per entry, so the list as it stands at save time replaces whatever
        /// rows were stored before.
        /// </summary>
        public List<ProcessType> ProcessType { get; set; } = new List<ProcessType>();
        public List<ProcessVariation> ProcessVariation { get; set; } = new List<ProcessVariation>();
        public OwnerType OwnerType { get; set; }
        /// <summary>
        /// Picked on load as the first TranslationCollection of the configuration whose Name
        /// matches the stored column, and left null when none matches. StoreDefinition and
        /// UpdateDefinition read its Name without a null check, so it has to be set before saving.
        /// </summary>
        public TranslationCollection DefaultLanguage { get; set; }
        
        public ProcessConclusionTablePrintType ConclusionTablePrintType { get; set; }
        public ProcessCarryOverTablePrintPosition CarryOverTablePosition { get; set; }
        public ProcessCarryOverTablePrintType CarryOverTableType { get; set; }

        public bool ConclusionTableHideZeroTax { get; set; }
        public bool ConclusionTableHideDiscountBlock { get; set; }
        public string ConclusionTableFontName { get; set; }
        public int ConclusionTableFontSize { get; set; }
        public bool DrawHorizontalLine { get; set; }

        public Document RtfFile { get; set; }
        public Document BackgroundImage { get; set; }
        public Document BackgroundImageSecondary { get; set; }


        public bool AutoPageBreak { get; set; }
        public bool ContainerExportSplit { get; set; }

        public BorderStyle InnerBorderStyle { get; set; }
        public float InnerBorderWidth{ get; set; }
        public BorderStyle OuterBorderStyle { get; set; }
        public float OuterBorderWidth { get; set; }
        /// <summary>
        /// Static, so one value is shared by all Template instances, and every constructor call
        /// overwrites it. DefinitionReadDataReader uses it for the conclusion table print type,
        /// while its other lookups use the configuration parameter.
        /// </summary>
        public static Configuration Configuration { get; set; }

        public ExportTableHeaderType TableHeaderType { get; set; }
        public ExportTableType TableType { get; set; }
        public string ClientHashcode { get; set; }
        /// <summary>
        /// Setting the client also sets ClientHashcode from the client's Hashcode, or to null when
        /// the value is null. Assigning ClientHashcode directly leaves the Client object unchanged,
        /// and the store methods write ClientHashcode, not Client.
        /// </summary>
        public Client Client
        {
            get => _client;
            set
            {
                _client = value;
                ClientHashcode = _client?.Hashcode;
            }
        }
        public int BarcodeWidth { get; set; }
        public int BarcodeHeight { get; set; }
        public int BarcodeMargin { get; set; }
        public bool InvertBarcode { get; set; }
        public bool IsArchived { get; set; }
        /// <summary>
        /// These defaults apply only to templates that are never loaded. DefinitionReadDataReader
        /// overwrites them from the row, including the cell padding, the indentation width, the
        /// formatting style and the four TextSettings values.
        /// </summary>
        public TemplateDataType TemplateDataType { get; set; } = TemplateDataType.Rtf;

        public double CellPadding { get; set; } = 40d;
        public PositionFormattingStyle PositionFormattingStyle { get; set; } = PositionFormattingStyle.Detailed;
        public int IndentationWidth { get; set; } = 200;
        public TextSettings TitleSettings { get; set; } = new TextSettings();
        public TextSettings ContentSettings { get; set; } = new TextSettings();
        public TextSettings ChildTitleSettings { get; set; } = new TextSettings();
        public TextSettings ChildContentSettings { get; set; } = new TextSettings();

        /// <summary>
        /// Print dialog options of the template: a description shown above the preview, a print
        /// server that takes the output instead of the preview, the e-invoice kind, and whether
        /// the output is mailed, uploaded to its source or gets the e-invoice data embedded.
        /// </summary>
        public string TemplateDescription { get; set; }
        public PrintServer PrintServer { get; set; }
        public ForceEInvoiceSetting EInvoiceType { get; set; }
        public bool WithEMail { get; set; }
        public bool UploadOutput { get; set; }
        public bool CreateZugferd { get; set; }

        /// <summary>
        /// File name of the template file; null while no file is assigned.
        /// </summary>
        public string Filename => RtfFile?.Filename;

        /// <summary>
        /// Creates an unsaved template with a new 32-digit hex Hashcode (Guid format N, without
        /// hyphens), the Single template type and empty column lists. The configuration goes into
        /// the static Configuration property, so it also changes the value seen by every other
        /// instance.
        /// </summary>
        public Template(Configuration configuration, Database client)
        {
            Hashcode = Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _dbClient = client;
            TemplateType = TemplateType.Single;
            TemplateColumns = new List<TemplateColumn>();
            RemovedTemplateColumns = new List<TemplateColumn>();
        }

        /// <summary>
        /// Copies the settings of this template into a target template that the caller has already
        /// constructed; the ref parameter is only read, never reassigned. Client and
        /// DefaultLanguage become shared references, the four TextSettings are copied field by
        /// field, and documents and columns are cloned as new objects. The target keeps its own
        /// Hashcode.
        /// </summary>
        public void Clone(ref Template clonedTemplate)
        {
            clonedTemplate.Client = Client;
            // The copy's name gets a suffix: Invoice becomes Invoice 2, and cloning that copy
            // again gives Invoice 2 2.
            clonedTemplate.Name = Name + " 2";
            clonedTemplate.OwnerType = OwnerType;
            clonedTemplate.TemplateType = TemplateType;
            clonedTemplate.DefaultLanguage = DefaultLanguage;
            clonedTemplate.AutoPageBreak = AutoPageBreak;
            clonedTemplate.ContainerExportSplit = ContainerExportSplit;
            clonedTemplate.InnerBorderStyle = InnerBorderStyle;
            clonedTemplate.InnerBorderWidth = InnerBorderWidth;
            clonedTemplate.OuterBorderStyle = OuterBorderStyle;
            clonedTemplate.OuterBorderWidth = OuterBorderWidth;
            clonedTemplate.DrawHorizontalLine = DrawHorizontalLine;
            
            // A process type is added only when the target does not already hold it, so cloning
            // into a target that already lists a type keeps that type once. The process variations
            // below are appended without such a check.
            foreach (var pt in ProcessType)
            {
                if (!clonedTemplate.ProcessType.Contains(pt))
                {
                    clonedTemplate.ProcessType.Add(pt);   
                }   
            }

            foreach (var pv in ProcessVariation)
            {
                clonedTemplate.ProcessVariation.Add(pv);
            }

            clonedTemplate.ConclusionTableHideZeroTax = ConclusionTableHideZeroTax;
            clonedTemplate.ConclusionTableHideDiscountBlock = ConclusionTableHideDiscountBlock;
            clonedTemplate.ConclusionTableFontSize = ConclusionTableFontSize;
            clonedTemplate.ConclusionTableFontName = ConclusionTableFontName;
            clonedTemplate.ConclusionTablePrintType = ConclusionTablePrintType;
            clonedTemplate.CarryOverTablePosition = CarryOverTablePosition;
            clonedTemplate.CarryOverTableType = CarryOverTableType;
            clonedTemplate.TableHeaderType = TableHeaderType;
            clonedTemplate.TableType = TableType;
            clonedTemplate.PositionFormattingStyle = PositionFormattingStyle;
            clonedTemplate.IndentationWidth = IndentationWidth;
            clonedTemplate.TemplateDataType = TemplateDataType;
            clonedTemplate.CellPadding = CellPadding;
            clonedTemplate.IndentContainerChildren = IndentContainerChildren;
            clonedTemplate.IndentInfo = IndentInfo;
            clonedTemplate.IndentReferenceArticles = IndentReferenceArticles;
            // Only FontColor, FontSize and IsBold are copied, and they go into the TextSettings
            // objects the target already owns instead of into the source objects assigned to the
            // target.
            clonedTemplate.TitleSettings.FontColor = TitleSettings.FontColor;
            clonedTemplate.TitleSettings.FontSize = TitleSettings.FontSize;
            clonedTemplate.TitleSettings.IsBold = TitleSettings.IsBold;
            clonedTemplate.ChildTitleSettings.FontColor = ChildTitleSettings.FontColor;
            clonedTemplate.ChildTitleSettings.FontSize = ChildTitleSettings.FontSize;
            clonedTemplate.ChildTitleSettings.IsBold = ChildTitleSettings.IsBold;
            clonedTemplate.ContentSettings.FontColor = ContentSettings.FontColor;
            clonedTemplate.ContentSettings.FontSize = ContentSettings.FontSize;
            clonedTemplate.ContentSettings.IsBold = ContentSettings.IsBold;
            clonedTemplate.ChildContentSettings.FontColor = ChildContentSettings.FontColor;
            clonedTemplate.ChildContentSettings.FontSize = ChildContentSettings.FontSize;
            clonedTemplate.ChildContentSettings.IsBold = ChildContentSettings.IsBold;
            clonedTemplate.BarcodeWidth = BarcodeWidth;
            clonedTemplate.BarcodeHeight = BarcodeHeight;
            clonedTemplate.BarcodeMargin = BarcodeMargin;
            clonedTemplate.InvertBarcode = InvertBarcode;
            
            
            // LoadFile(false) runs on the source document first, so cloning also fetches this
            // template's file content. Each document is then cloned into a new Document flagged
            // loaded, not stored and unchanged, so the copy carries the content and counts as not
            // yet stored.
            Document rtfDocument = new Document();

            if (RtfFile != null)
            {
                RtfFile.LoadFile(false);
                RtfFile.Clone(ref rtfDocument, false);
                rtfDocument.IsLoaded = true;
                rtfDocument.IsStored = false;
                rtfDocument.HasChanged = false;

                clonedTemplate.RtfFile = rtfDocument;
            }

            if (BackgroundImage != null)
            {
                BackgroundImage.LoadFile(false);
                Document bgImage = new Document();
                BackgroundImage.Clone(ref bgImage, false);
                bgImage.IsLoaded = true;
                bgImage.IsStored = false;
                bgImage.HasChanged = false;

                clonedTemplate.BackgroundImage = bgImage;
            }

            if (BackgroundImageSecondary != null)
            {
                BackgroundImageSecondary.LoadFile(false);
                Document bgImageSec = new Document();
                BackgroundImageSecondary.Clone(ref bgImageSec, false);
                bgImageSec.IsLoaded = true;
                bgImageSec.IsStored = false;
                bgImageSec.HasChanged = false;

                clonedTemplate.BackgroundImageSecondary = bgImageSec;
            }
            
            

            // When this template has no columns, the target keeps the column list it already had.
            // Otherwise the target's list is replaced by new column clones in the same order, each
            // flagged like the cloned documents.
            if (TemplateColumns.Count > 0)
            {
                List<TemplateColumn> templateColumns = new List<TemplateColumn>();
                for (int i = 0; i < TemplateColumns.Count; i++)
                {
                    TemplateColumn templateColumn = new TemplateColumn();
                    TemplateColumns[i].Clone(ref templateColumn);
                    templateColumn.IsLoaded = true;
                    templateColumn.IsStored = false;
                    templateColumn.HasChanged = false;


                    templateColumns.Add(templateColumn);
                }
                clonedTemplate.TemplateColumns = templateColumns;
            }
        }

        #region IStorable

        public string Identification => "Template";
        public string Hashcode { get; set; }
        public bool IsStored { get; set; }
        public bool IsLoaded { get; set; }
        public bool HasChanged { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Loads the definition, the cross tables, the columns and the document records, but not
        /// the document file contents.
        /// </summary>
        public void Load()
        {
            Load(true, false);
        }

        /// <summary>
        /// Loads in a fixed order. The definition row comes first because it sets Hashcode and
        /// creates the Document objects from their stored hashcodes. Then come the process
        /// variations and types, the columns and the document records, and, when loadFullFiles is
        /// true, the file contents of the RTF file and both background images. Any exception is
        /// logged and not rethrown, so the method returns normally with whatever was filled before
        /// the failure; the helpers it calls log and rethrow.
        /// </summary>
        public void Load(bool loadDefinition, bool loadFullFiles, bool loadColumns = true)
        {
            try
            {
                if (loadDefinition)
                {
                    LoadDefinition();
                    // LoadTemplateProcessVariations clears both ProcessVariation and ProcessType,
                    // which drops the entries the definition row added. The process types
                    // therefore have to be loaded after it, because swapping these two calls would
                    // empty the list just read.
                    LoadTemplateProcessVariations();
                    LoadTemplateProcessTypes();
                }

                // The returned list replaces TemplateColumns outright; RemovedTemplateColumns is
                // not touched.
                if (loadColumns)
                {
                    TemplateColumns = TemplateColumn.LoadTemplateColumnsForTemplate(Configuration, _dbClient, this);
                }

                // A document exists here only when the definition row held a hashcode for it or
                // when it was set earlier. Each one loads its record and is flagged loaded and
                // stored, since it came from the database.
                if (RtfFile != null)
                {
                    RtfFile.Load();
                    RtfFile.IsLoaded = true;
                    RtfFile.IsStored = true;
                }

                if (BackgroundImage != null)
                {
                    BackgroundImage.Load();
                    BackgroundImage.IsLoaded = true;
                    BackgroundImage.IsStored = true;
                }

                if (BackgroundImageSecondary != null)
                {
                    BackgroundImageSecondary.Load();
                    BackgroundImageSecondary.IsLoaded = true;
                    BackgroundImageSecondary.IsStored = true;
                }

                // File contents are fetched only on request; without it the documents hold their
                // records, but this method has not called LoadFile on them.
                if (loadFullFiles)
                {
                    LoadRtfFile();
                    LoadBackgroundImage();
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
            }
        }

        /// <summary>
        /// Fetches the RTF file content by calling LoadFile(false) on the document. It does nothing
        /// when no RTF file is set, and it logs and rethrows any exception.
        /// </summary>
        public void LoadRtfFile()
        {
            try
            {
                if (RtfFile != null)
                {
                    RtfFile.LoadFile(false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Same as LoadRtfFile for the primary and secondary background images. A missing image is
        /// skipped, and a failure on the primary image stops before the secondary one is loaded.
        /// </summary>
        public void LoadBackgroundImage()
        {
            try
            {
                if (BackgroundImage != null)
                {
                    BackgroundImage.LoadFile(false);
                }

                if(BackgroundImageSecondary != null)
                {
                    BackgroundImageSecondary.LoadFile(false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Links each column to its exportable property by matching the column's
        /// ExportablePropertyHashcode against the Hashcode of the given properties. A column
        /// without a match gets null. The lookup goes through a dictionary, so the cost is one pass
        /// over the properties plus one lookup per column.
        /// </summary>
        public void AssignPropertiesForColumns(List<Property> properties)
        {
            // ToDictionary throws when two properties share a Hashcode or a Hashcode is null, so
            // the list needs unique, non-null hashcodes. A null column hashcode likewise throws in
            // the dictionary lookup below.
            var propertyDict = properties.ToDictionary(p => p.Hashcode);
            for (var i = 0; i < TemplateColumns.Count; i++)
            {
                TemplateColumns[i].ExportableProperty = propertyDict.GetValueOrDefault(TemplateColumns[i].ExportablePropertyHashcode, null);
            }
        }

        /// <summary>
        /// Sends the definition procedure with this template's Hashcode and passes every returned
        /// row to DefinitionReadDataReader. With no row nothing changes. With several rows, the
        /// scalar fields end up holding the last row's values, while process types and variations
        /// can accumulate.
        /// </summary>
        private void LoadDefinition()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_GET_DEFINITION",
                    delegate(IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                DefinitionReadDataReader(Configuration, _dbClient, this, reader);
                            }
                        }
                    });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Reads the cross-table process variations of this template. It clears ProcessType as well
        /// as ProcessVariation, so Load calls LoadTemplateProcessTypes right after it to refill the
        /// types; called on its own, this method leaves the types empty.
        /// </summary>
        public void LoadTemplateProcessVariations()
        {
            try
            {
                ProcessVariation.Clear();
                ProcessType.Clear();
                _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_GET_PROCESSVARIATION",
                    delegate(IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@templateHashcode", Hashcode));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ProcessVariationReader(Configuration, _dbClient, this, reader);
                            }
                        }
                    });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Appends the cross-table process types of this template without clearing the list first.
        /// Calling it twice, or without a preceding LoadTemplateProcessVariations, can therefore
        /// leave duplicate entries.
        /// </summary>
        public void LoadTemplateProcessTypes()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_GET_PROCESSTYPE",
                    delegate(IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@templateHashcode", Hashcode));

                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ProcessTypeReader(Configuration, _dbClient, this, reader);
                            }
                        }
                    });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }
        
        /// <summary>
        /// Row handler that maps the ProcessType column to its translatable enum object and appends
        /// it to the template passed in, which need not be this instance.
        /// </summary>
        public void ProcessTypeReader(Configuration configuration, Database client, Template template, IDataReader reader)
        {
            template.ProcessType.Add(StaticTranslatableEnumCollection<ProcessType>.GetObject(ReaderConversion.ToInt32(reader, "ProcessType")));
        }

        /// <summary>
        /// Static counterpart for the ProcessVariation column; like the process type reader, it
        /// appends without a duplicate check.
        /// </summary>
        public static void ProcessVariationReader(Configuration configuration, Database client, Template template, IDataReader reader)
        {
            template.ProcessVariation.Add(StaticTranslatableEnumCollection<ProcessVariation>.GetObject(ReaderConversion.ToInt32(reader, "ProcessVariation")));
        }

        /// <summary>
        /// Maps one definition row onto the template passed in. Hashcode is set first because the
        /// Document objects created below take it as their OwnerHashcode. Client and the three
        /// documents are assigned only when their hashcode columns are non-empty, so a row without
        /// them leaves earlier values in place.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, Template template, IDataReader reader)
        {
            template.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            string clientHashcode = ReaderConversion.ToString(reader, "ClientHashcode");
            if (!string.IsNullOrEmpty(clientHashcode))
            {
                // The client is looked up by hashcode in the shared data collection; setting
                // Client also refreshes ClientHashcode.
                template.Client = DataCollection.CurrentInstance.Clients[clientHashcode];
            }
            template.Name = ReaderConversion.ToString(reader, "Name");
            template.OwnerType = OwnerType.GetType(ReaderConversion.ToInt32(reader, "OwnerType"));
            template.TemplateType = TemplateType.GetType(ReaderConversion.ToInt32(reader, "TemplateType"));
            template.TemplateDataType = StaticTranslatableEnumCollection<TemplateDataType>.GetObject(ReaderConversion.ToInt32(reader, "TemplateDataType"));

            // An empty or null hashcode means the template has no RTF file, which matches the
            // empty string the store methods write for a missing document. The Document created
            // here holds only its hashcode and owner until Load fetches its record.
            var rtfFileDocumentHashcode = ReaderConversion.ToString(reader, "RtfFileDocumentHashcode");

            if (!string.IsNullOrEmpty(rtfFileDocumentHashcode))
            {
                template.RtfFile = new Document()
                {
                    Hashcode = rtfFileDocumentHashcode,
                    OwnerHashcode = template.Hashcode
                };
            }

            var backgroundImageHashcode = ReaderConversion.ToString(reader, "BackgroundImageHashcode");

            if(!string.IsNullOrEmpty(backgroundImageHashcode))
            {
                template.BackgroundImage = new Document()
                {
                    Hashcode = backgroundImageHashcode,
                    OwnerHashcode = template.Hashcode                   
                };
            }

            var backgroundImageSecondaryHashcode = ReaderConversion.ToString(reader, "BackgroundImageSecondaryHashcode");

            if (!string.IsNullOrEmpty(backgroundImageSecondaryHashcode))
            {
                template.BackgroundImageSecondary = new Document()
                {
                    Hashcode = backgroundImageSecondaryHashcode,
                    OwnerHashcode = template.Hashcode
                };
            }


            template.DefaultLanguage = configuration.TranslationCollections.Where(t =>
                t.Name == ReaderConversion.ToString(reader, "DefaultLanguage")).FirstOrDefault();
             
            // These columns are compared with 1, so a stored 2 or -1 reads as false. The store
            // methods write them with Convert.ToInt32, which gives 1 for true and 0 for false.
            template.AutoPageBreak = ReaderConversion.ToInt32(reader, "AutoPageBreak") == 1;
            template.ContainerExportSplit= ReaderConversion.ToInt32(reader, "ContainerExportSplit") == 1;
            template.DrawHorizontalLine = ReaderConversion.ToInt32(reader, "HorizontalLine") == 1;
            
            // A process type on the definition row is added when it is greater than 0 and not yet
            // listed. When this runs from Load, LoadTemplateProcessVariations clears the entry
            // again before the cross table is read.
            int processType = ReaderConversion.ToInt32(reader, "ProcessType");
            if (processType > 0 && !template.ProcessType.Contains(StaticTranslatableEnumCollection<ProcessType>.GetObject(processType)))
            {
                template.ProcessType.Add(StaticTranslatableEnumCollection<ProcessType>.GetObject(processType));
            }
            
            

            // The process variation is added for any value above 0, without the duplicate check
            // that the process type gets.
            int processVariation = ReaderConversion.ToInt32(reader, "ProcessVariation");
            if (processVariation > 0)
            {
                var pv = StaticTranslatableEnumCollection<ProcessVariation>.GetObject(processVariation);
                template.ProcessVariation.Add(pv); 
            }
            
                
            template.ConclusionTableHideZeroTax = ReaderConversion.ToBool(reader, "ConclusionTableHideZeroTax");
            template.ConclusionTableHideDiscountBlock = ReaderConversion.ToBool(reader, "ConclusionTableHideDiscountBlock");
            template.ConclusionTableFontName = ReaderConversion.ToString(reader, "ConclusionTableFontName");
            template.ConclusionTableFontSize = ReaderConversion.ToInt32(reader, "ConclusionTableFontSize");
            template.ConclusionTablePrintType = ProcessConclusionTablePrintType.GetType(Configuration, ReaderConversion.ToInt32(reader, "ConclusionTableType"));
            template.CarryOverTablePosition = ProcessCarryOverTablePrintPosition.GetType(ReaderConversion.ToInt32(reader, "CarryOverTablePosition"));
            template.CarryOverTableType = ProcessCarryOverTablePrintType.GetType(ReaderConversion.ToInt32(reader, "CarryOverTableType"));
            template.TableHeaderType = ExportTableHeaderType.GetType(ReaderConversion.ToInt32(reader, "TableHeaderType"));
            template.TableType = ExportTableType.GetType(ReaderConversion.ToInt32(reader, "TableType"));

            template.InnerBorderStyle = BorderStyle.GetBorderStyle(configuration,ReaderConversion.ToInt32(reader, "InnerBorderStyle"));
            template.InnerBorderWidth = ReaderConversion.ToFloat(reader, "InnerBorderWidth");
            template.OuterBorderStyle = BorderStyle.GetBorderStyle(configuration,ReaderConversion.ToInt32(reader, "OuterBorderStyle"));
            template.OuterBorderWidth = ReaderConversion.ToFloat(reader, "OuterBorderWidth");
            template.CellPadding =  ReaderConversion.ToDouble(reader, "CellPadding");
           
            // The stored integer is cast straight to the enum, and C# does not check the range, so
            // a number with no matching member is kept as an unnamed enum value.
            template.PositionFormattingStyle = (PositionFormattingStyle)ReaderConversion.ToInt32(reader, "PositionFormattingStyle");
            template.IndentContainerChildren = ReaderConversion.ToBool(reader, "IndentContainerChildren");
            template.IndentReferenceArticles = ReaderConversion.ToBool(reader, "IndentReferenceArticles");
            template.IndentInfo = ReaderConversion.ToBool(reader, "IndentInfo");
            template.IndentationWidth = ReaderConversion.ToInt32(reader, "IndentationWidth");
            template.TitleSettings.FontSize = ReaderConversion.ToDouble(reader, "TitleSettingsFontSize");
            // Colors are stored as HTML color strings; the store methods write them with
            // ColorTranslator.ToHtml and this method parses them back with FromHtml.
            template.TitleSettings.FontColor = ColorTranslator.FromHtml(ReaderConversion.ToString(reader, "TitleSettingsFontColor"));
            template.TitleSettings.IsBold = ReaderConversion.ToBool(reader, "TitleSettingsIsBold");

            template.ContentSettings.FontSize = ReaderConversion.ToDouble(reader, "ContentSettingsFontSize");
            template.ContentSettings.FontColor = ColorTranslator.FromHtml(ReaderConversion.ToString(reader, "ContentSettingsFontColor"));
            template.ContentSettings.IsBold = ReaderConversion.ToBool(reader, "ContentSettingsIsBold");

            template.ChildTitleSettings.FontSize = ReaderConversion.ToDouble(reader, "ChildTitleSettingsFontSize");
            template.ChildTitleSettings.FontColor = ColorTranslator.FromHtml(ReaderConversion.ToString(reader, "ChildTitleSettingsFontColor"));
            template.ChildTitleSettings.IsBold = ReaderConversion.ToBool(reader, "ChildTitleSettingsIsBold");
            
            template.ChildContentSettings.FontSize = ReaderConversion.ToDouble(reader, "ChildContentSettingsFontSize");
            template.ChildContentSettings.FontColor = ColorTranslator.FromHtml(ReaderConversion.ToString(reader, "ChildContentSettingsFontColor"));
            template.ChildContentSettings.IsBold = ReaderConversion.ToBool(reader, "ChildContentSettingsIsBold");


            template.BarcodeWidth = ReaderConversion.ToInt32(reader, "BarcodeWidth");
            template.BarcodeHeight = ReaderConversion.ToInt32(reader, "BarcodeHeight");
            template.BarcodeMargin = ReaderConversion.ToInt32(reader, "BarcodeMargin");
            template.InvertBarcode = ReaderConversion.ToBool(reader, "InvertBarcode");

            // Audit fields come from their own columns; IsDeleted comes from the Deleted column.
            template.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            template.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            template.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            template.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            template.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
            template.IsArchived = ReaderConversion.ToBool(reader, "IsArchived");
        }

        /// <summary>
        /// Saves a new template. The documents go first, then the definition row, and then the
        /// process types and variations are rebuilt by deleting every row of the template and
        /// inserting one per list entry. Each column gets this template as its Template before the
        /// column list is handed to StoringProcessor. Unlike Update, this method does not process
        /// RemovedTemplateColumns.
        /// </summary>
        public void Store()
        {
            // The documents are handed to StoringProcessor before the definition, whose command
            // writes their hashcodes.
            SaveFiles();
            StoreDefinition();
            // The delete has to come before the insert; without it, a repeated save would add a
            // second row for every process type.
            DeleteTemplateProcessTypes();
            InsertTemplateProcessTypes();
            DeleteTemplateProcessVariations();
            InsertTemplateProcessVariations();
            
            for (int i = 0; i < TemplateColumns.Count; i++)
            {
                TemplateColumns[i].Template = this;
            }

            StoringProcessor.HandleStorable(TemplateColumns);

        }
        
        /// <summary>
        /// Hands each non-null document to StoringProcessor and skips a null one. Both branches of
        /// each pair make the same call, so the IsStored flag does not change the outcome here.
        /// </summary>
        private void SaveFiles()
        {
            if (RtfFile != null && !RtfFile.IsStored)
            {
                StoringProcessor.HandleStorable(RtfFile);
            }
            else if (RtfFile != null && RtfFile.IsStored)
            {
                StoringProcessor.HandleStorable(RtfFile);
            }
         
            if (BackgroundImage != null && !BackgroundImage.IsStored)
            {
                StoringProcessor.HandleStorable(BackgroundImage);
            }
            else if (BackgroundImage != null && BackgroundImage.IsStored)
            {
                StoringProcessor.HandleStorable(BackgroundImage);
            }
            
            if (BackgroundImageSecondary != null && !BackgroundImageSecondary.IsStored)
            {
                StoringProcessor.HandleStorable(BackgroundImageSecondary);
            }
            else if (BackgroundImageSecondary != null && BackgroundImageSecondary.IsStored)
            {
                StoringProcessor.HandleStorable(BackgroundImageSecondary);
            }
        }

        /// <summary>
        /// Adds one cross-table row per entry in ProcessType. Each row gets a fresh 32-digit hex
        /// hashcode, the template's hashcode, the type's numeric value (or 0 for a null entry), the
        /// audit hashcodes and the template's IsDeleted flag. In C#, each foreach pass has its own
        /// pt variable, so every delegate keeps its own type even if it runs after the loop ends.
        /// </summary>
        private void InsertTemplateProcessTypes()
        {
            try
            {
                foreach (ProcessType pt in ProcessType)
                {
                    _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_CREATE_PROCESS_TYPE",
                        delegate(IDbCommand command)
                        {
                            command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Guid.NewGuid().ToString("N")));
                            command.Parameters.Add(_dbClient.CreateParameter("@templateHashcode", Hashcode));
                            command.Parameters.Add(_dbClient.CreateParameter("@processType", pt?.NumericValue ?? 0));
                            command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                            command.Parameters.Add(_dbClient.CreateParameter("@createdByHashcode", CreatedByHashcode));
                            command.Parameters.Add(_dbClient.CreateParameter("@deleted", IsDeleted));
                            command.ExecuteNonQuery();
                        });
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as InsertTemplateProcessTypes for the ProcessVariation list and its own
        /// procedure; duplicate entries in the list produce duplicate rows.
        /// </summary>
        private void InsertTemplateProcessVariations()
        {
            try
            {
                foreach (ProcessVariation pv in ProcessVariation)
                {
                    _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_CREATE_PROCESS_VARIATION",
                        delegate(IDbCommand command)
                        {
                            command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Guid.NewGuid().ToString("N")));
                            command.Parameters.Add(_dbClient.CreateParameter("@templateHashcode", Hashcode));
                            command.Parameters.Add(_dbClient.CreateParameter("@processVariation", pv?.NumericValue ?? 0));
                            command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                            command.Parameters.Add(_dbClient.CreateParameter("@createdByHashcode", CreatedByHashcode));
                            command.Parameters.Add(_dbClient.CreateParameter("@deleted", IsDeleted));
                            command.ExecuteNonQuery();
                        });
                }
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Removes the process type rows of this template, matched by template hashcode alone, so
        /// it also clears rows inserted by any earlier save.
        /// </summary>
        private void DeleteTemplateProcessTypes()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_DELETE_PROCESS_TYPE",
                    delegate(IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@templateHashcode", Hashcode));
                        command.ExecuteNonQuery();
                    });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Variation counterpart of DeleteTemplateProcessTypes; Store and Update call it right
        /// before InsertTemplateProcessVariations.
        /// </summary>
        private void DeleteTemplateProcessVariations()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_DELETE_PROCESS_VARIATION",
                    delegate(IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@templateHashcode", Hashcode));
                        command.ExecuteNonQuery();
                    });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }
        
        /// <summary>
        /// Writes the full definition of a new template in one procedure call. OwnerType,
        /// TemplateType and DefaultLanguage are read without null checks and must be set.
        /// TemplateDataType passes null when unset, while the other enum-like settings fall back to
        /// 0.
        /// </summary>
        private void StoreDefinition()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_CREATE_DEFINITION",
                    delegate(IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@clientHashcode", ClientHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@name", Name));
                        command.Parameters.Add(_dbClient.CreateParameter("@ownerType", OwnerType.NumericValue));
                        command.Parameters.Add(_dbClient.CreateParameter("@templateType", TemplateType.NumericValue));
                        command.Parameters.Add(_dbClient.CreateParameter("@templateDataType", TemplateDataType?.NumericValue));
                        command.Parameters.Add(_dbClient.CreateParameter("@defaultLanguage", DefaultLanguage.Name));

                        // A missing document, or one without a hashcode, is written as an empty
                        // string, which DefinitionReadDataReader reads back as no document.
                        string rtfOuterHashcode = string.Empty;
                        string bgImageHashcode = string.Empty;
                        string bgImageSecondaryHashcode = string.Empty;

                        if (RtfFile != null && !string.IsNullOrEmpty(RtfFile.Hashcode))
                        {
                            rtfOuterHashcode = RtfFile.Hashcode;
                        }
                        
                        if (BackgroundImage != null && !string.IsNullOrEmpty(BackgroundImage.Hashcode))
                        {
                            bgImageHashcode = BackgroundImage.Hashcode;
                        }
                        
                        if (BackgroundImageSecondary != null && !string.IsNullOrEmpty(BackgroundImageSecondary.Hashcode))
                        {
                            bgImageSecondaryHashcode = BackgroundImageSecondary.Hashcode;
                        }
                        
                        command.Parameters.Add(_dbClient.CreateParameter("@rtfFileDocumentHashcode", rtfOuterHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@backgroundImageHashcode", bgImageHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@backgroundImageSecondaryHashcode", bgImageSecondaryHashcode));
                        // These three flags are sent as 0 or 1 integers to match the comparison
                        // with 1 on load; the other booleans are passed as bool.
                        command.Parameters.Add(_dbClient.CreateParameter("@autoPageBreak", Convert.ToInt32(AutoPageBreak)));
                        command.Parameters.Add(_dbClient.CreateParameter("@containerExportSplit", Convert.ToInt32(ContainerExportSplit)));
                        command.Parameters.Add(_dbClient.CreateParameter("@horizontalLine", Convert.ToInt32(DrawHorizontalLine)));
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableHideZeroTax", ConclusionTableHideZeroTax));
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableHideDiscountBlock", ConclusionTableHideDiscountBlock));
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableFontName", ConclusionTableFontName));
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableFontSize", ConclusionTableFontSize));
                        // Enum-like settings send their NumericValue, or 0 when unset; on load the
                        // same number is turned back into the object through each type's GetType
                        // method.
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableType", ConclusionTablePrintType?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@carryOverTablePosition", CarryOverTablePosition?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@carryOverTableType", CarryOverTableType?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@tableHeaderType", TableHeaderType?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@tableType", TableType?.NumericValue ?? 0));


                        command.Parameters.Add(_dbClient.CreateParameter("@innerBorderStyle", InnerBorderStyle?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@innerBorderWidth", InnerBorderWidth));
                        command.Parameters.Add(_dbClient.CreateParameter("@outerBorderStyle", OuterBorderStyle?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@outerBorderWidth", OuterBorderWidth));
                        command.Parameters.Add(_dbClient.CreateParameter("@cellPadding", CellPadding));
                        

                        // PositionFormattingStyle is a plain enum and is written as its integer
                        // value, the reverse of the cast on load.
                        command.Parameters.Add(_dbClient.CreateParameter("@positionFormattingStyle", (int)PositionFormattingStyle));
                        command.Parameters.Add(_dbClient.CreateParameter("@indentContainerChildren", IndentContainerChildren));
                        command.Parameters.Add(_dbClient.CreateParameter("@indentReferenceArticles", IndentReferenceArticles));
                        command.Parameters.Add(_dbClient.CreateParameter("@indentInfo", IndentInfo));
                        command.Parameters.Add(_dbClient.CreateParameter("@indentationWidth", IndentationWidth));

                        command.Parameters.Add(_dbClient.CreateParameter("@titleSettingsFontSize", TitleSettings.FontSize));
                        command.Parameters.Add(_dbClient.CreateParameter("@titleSettingsFontColor", ColorTranslator.ToHtml(TitleSettings.FontColor)));
                        command.Parameters.Add(_dbClient.CreateParameter("@titleSettingsIsBold", TitleSettings.IsBold));

                        command.Parameters.Add(_dbClient.CreateParameter("@contentSettingsFontSize", ContentSettings.FontSize));
                        command.Parameters.Add(_dbClient.CreateParameter("@contentSettingsFontColor", ColorTranslator.ToHtml(ContentSettings.FontColor)));
                        command.Parameters.Add(_dbClient.CreateParameter("@contentSettingsIsBold", ContentSettings.IsBold));

                        command.Parameters.Add(_dbClient.CreateParameter("@childTitleSettingsFontSize", ChildTitleSettings.FontSize));
                        command.Parameters.Add(_dbClient.CreateParameter("@childTitleSettingsFontColor", ColorTranslator.ToHtml(ChildTitleSettings.FontColor)));
                        command.Parameters.Add(_dbClient.CreateParameter("@childTitleSettingsIsBold", ChildTitleSettings.IsBold));

                        command.Parameters.Add(_dbClient.CreateParameter("@childContentSettingsFontSize", ChildContentSettings.FontSize));
                        command.Parameters.Add(_dbClient.CreateParameter("@childContentSettingsFontColor", ColorTranslator.ToHtml(ChildContentSettings.FontColor)));
                        command.Parameters.Add(_dbClient.CreateParameter("@childContentSettingsIsBold", ChildContentSettings.IsBold));

                        command.Parameters.Add(_dbClient.CreateParameter("@barcodeWidth", BarcodeWidth));
                        command.Parameters.Add(_dbClient.CreateParameter("@barcodeHeight", BarcodeHeight));
                        command.Parameters.Add(_dbClient.CreateParameter("@barcodeMargin", BarcodeMargin));
                        command.Parameters.Add(_dbClient.CreateParameter("@invertBarcode", InvertBarcode));

                        command.Parameters.Add(_dbClient.CreateParameter("@createdByHashcode", CreatedByHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@isArchived", IsArchived));

                        command.ExecuteNonQuery();
                    });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Saves an existing template with the same steps as Store, but through the update
        /// procedure and with the variations rebuilt before the types. Every current column is
        /// flagged not deleted, so each column still in the list is saved as live. The columns in
        /// RemovedTemplateColumns are then flagged deleted and handed over, and the list is cleared
        /// so the next Update does not handle them again.
        /// </summary>
        public void Update()
        {
            SaveFiles();
            UpdateDefinition();
            DeleteTemplateProcessVariations();
            InsertTemplateProcessVariations();
            DeleteTemplateProcessTypes();
            InsertTemplateProcessTypes();

            for (int i = 0; i < TemplateColumns.Count; i++)
            {
                TemplateColumns[i].Template = this;
                TemplateColumns[i].IsDeleted = false;
            }

            StoringProcessor.HandleStorable(TemplateColumns);

            RemovedTemplateColumns.ForEach(t => t.IsDeleted = true);
            StoringProcessor.HandleStorable(RemovedTemplateColumns);
            RemovedTemplateColumns.Clear();
        }
        
        /// <summary>
        /// Sends the same parameter set as StoreDefinition to the update procedure, keyed by
        /// Hashcode, and the same null preconditions apply. A parameter changed in one of the two
        /// methods has to be changed in the other to keep load and save in step.
        /// </summary>
        private void UpdateDefinition()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_UPDATE_DEFINITION",
                    delegate(IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@clientHashcode", ClientHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@name", Name));
                        command.Parameters.Add(_dbClient.CreateParameter("@ownerType", OwnerType.NumericValue));
                        command.Parameters.Add(_dbClient.CreateParameter("@templateType", TemplateType.NumericValue));
                        command.Parameters.Add(_dbClient.CreateParameter("@templateDataType", TemplateDataType?.NumericValue));
                        command.Parameters.Add(_dbClient.CreateParameter("@defaultLanguage", DefaultLanguage.Name));
                        
                        string rtfOuterHashcode = string.Empty;
                        string bgImageHashcode = string.Empty;
                        string bgImageSecondaryHashcode = string.Empty;

                        if (RtfFile != null && !string.IsNullOrEmpty(RtfFile.Hashcode))
                        {
                            rtfOuterHashcode = RtfFile.Hashcode;
                        }

                        if (BackgroundImage != null && !string.IsNullOrEmpty(BackgroundImage.Hashcode))
                        {
                            bgImageHashcode = BackgroundImage.Hashcode;
                        }
                        
                        if (BackgroundImageSecondary != null && !string.IsNullOrEmpty(BackgroundImageSecondary.Hashcode))
                        {
                            bgImageSecondaryHashcode = BackgroundImageSecondary.Hashcode;
                        }

                        command.Parameters.Add(_dbClient.CreateParameter("@rtfFileDocumentHashcode", rtfOuterHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@backgroundImageHashcode", bgImageHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@backgroundImageSecondaryHashcode", bgImageSecondaryHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@autoPageBreak", Convert.ToInt32(AutoPageBreak)));
                        command.Parameters.Add(_dbClient.CreateParameter("@containerExportSplit", Convert.ToInt32(ContainerExportSplit)));
                        command.Parameters.Add(_dbClient.CreateParameter("@horizontalLine", Convert.ToInt32(DrawHorizontalLine)));
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableHideZeroTax", ConclusionTableHideZeroTax));
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableHideDiscountBlock", ConclusionTableHideDiscountBlock));
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableFontName", ConclusionTableFontName));
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableFontSize", ConclusionTableFontSize));
                        command.Parameters.Add(_dbClient.CreateParameter("@conclusionTableType", ConclusionTablePrintType?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@carryOverTablePosition", CarryOverTablePosition?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@carryOverTableType", CarryOverTableType?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@tableHeaderType", TableHeaderType?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@tableType", TableType?.NumericValue ?? 0));
                       
                        command.Parameters.Add(_dbClient.CreateParameter("@innerBorderStyle", InnerBorderStyle?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@innerBorderWidth", InnerBorderWidth));
                        command.Parameters.Add(_dbClient.CreateParameter("@outerBorderStyle", OuterBorderStyle?.NumericValue ?? 0));
                        command.Parameters.Add(_dbClient.CreateParameter("@outerBorderWidth", OuterBorderWidth));
                        command.Parameters.Add(_dbClient.CreateParameter("@cellPadding", CellPadding));
                       
                        command.Parameters.Add(_dbClient.CreateParameter("@positionFormattingStyle", (int)PositionFormattingStyle));
                        command.Parameters.Add(_dbClient.CreateParameter("@indentContainerChildren", IndentContainerChildren));
                        command.Parameters.Add(_dbClient.CreateParameter("@indentReferenceArticles", IndentReferenceArticles));
                        command.Parameters.Add(_dbClient.CreateParameter("@indentInfo", IndentInfo));
                        command.Parameters.Add(_dbClient.CreateParameter("@indentationWidth", IndentationWidth));
                    
                        command.Parameters.Add(_dbClient.CreateParameter("@titleSettingsFontSize", TitleSettings.FontSize));
                        command.Parameters.Add(_dbClient.CreateParameter("@titleSettingsFontColor", ColorTranslator.ToHtml(TitleSettings.FontColor)));
                        command.Parameters.Add(_dbClient.CreateParameter("@titleSettingsIsBold", TitleSettings.IsBold));

                        command.Parameters.Add(_dbClient.CreateParameter("@contentSettingsFontSize", ContentSettings.FontSize));
                        command.Parameters.Add(_dbClient.CreateParameter("@contentSettingsFontColor", ColorTranslator.ToHtml(ContentSettings.FontColor)));
                        command.Parameters.Add(_dbClient.CreateParameter("@contentSettingsIsBold", ContentSettings.IsBold));

                        command.Parameters.Add(_dbClient.CreateParameter("@childTitleSettingsFontSize", ChildTitleSettings.FontSize));
                        command.Parameters.Add(_dbClient.CreateParameter("@childTitleSettingsFontColor", ColorTranslator.ToHtml(ChildTitleSettings.FontColor)));
                        command.Parameters.Add(_dbClient.CreateParameter("@childTitleSettingsIsBold", ChildTitleSettings.IsBold));

                        command.Parameters.Add(_dbClient.CreateParameter("@childContentSettingsFontSize", ChildContentSettings.FontSize));
                        command.Parameters.Add(_dbClient.CreateParameter("@childContentSettingsFontColor", ColorTranslator.ToHtml(ChildContentSettings.FontColor)));
                        command.Parameters.Add(_dbClient.CreateParameter("@childContentSettingsIsBold", ChildContentSettings.IsBold));

                        command.Parameters.Add(_dbClient.CreateParameter("@barcodeWidth", BarcodeWidth));
                        command.Parameters.Add(_dbClient.CreateParameter("@barcodeHeight", BarcodeHeight));
                        command.Parameters.Add(_dbClient.CreateParameter("@barcodeMargin", BarcodeMargin));
                        command.Parameters.Add(_dbClient.CreateParameter("@invertBarcode", InvertBarcode));

                        command.Parameters.Add(_dbClient.CreateParameter("@createdByHashcode", CreatedByHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@isArchived", IsArchived));

                        command.ExecuteNonQuery();
                    });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Sends the definition delete, then flags every column deleted and hands the columns to
        /// StoringProcessor. The three documents are handed over afterwards as they are, null ones
        /// included.
        /// </summary>
        public void Delete()
        {
            DeleteDefinition();
            TemplateColumns.ForEach(tc => tc.IsDeleted = true);
            StoringProcessor.HandleStorable(TemplateColumns);
            
            StoringProcessor.HandleStorable(RtfFile);
            StoringProcessor.HandleStorable(BackgroundImage);
            StoringProcessor.HandleStorable(BackgroundImageSecondary);
        }

        /// <summary>
        /// Deletes the definition by Hashcode and passes LastModifiedByHashcode along with it.
        /// </summary>
        private void DeleteDefinition()
        {
            try
            {
                _dbClient.QueueDbStoredProcCommand("PUBLIC_TEMPLATE_DELETE_DEFINITION",
                    delegate(IDbCommand command)
                    {
                        command.Parameters.Add(_dbClient.CreateParameter("@hashcode", Hashcode));
                        command.Parameters.Add(_dbClient.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                        command.ExecuteNonQuery();
                    });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }
        #endregion

        #region IStorableBase

        public DateTime Created { get; set; }
        public DateTime Changed { get; set; }
        public string CreatedByHashcode { get; set; }
        public string LastModifiedByHashcode { get; set; }

        #endregion
        
        public bool IndentContainerChildren { get; set; }
        public bool IndentReferenceArticles { get; set; }
        public bool IndentInfo { get; set; }

        private Client _client;
        private Database _dbClient;

        /// <summary>
        /// Shows the template by its Name, which is null for a template that has been neither named
        /// nor loaded.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Fills ProcessType and ProcessVariation for a list of templates with one query per cross
        /// table instead of calls per template. Each loader clears only its own list, so the order
        /// of the two calls does not matter.
        /// </summary>
        public static void BulkLoadTemplateCrossTables(Database client, List<Template> list)
        {
            BulkLoadTemplateProcessTypes(client, list);
            BulkLoadTemplateProcessVariations(client, list);
        }


        /// <summary>
        /// Clears ProcessVariation on every given template, then reads all non-deleted variation
        /// rows for their hashcodes in one parameterized query and adds each value to the template
        /// it belongs to. A template without rows ends with an empty list.
        /// </summary>
        public static void BulkLoadTemplateProcessVariations(Database client, List<Template> templates)
        {
            try
            {
                foreach (var t in templates)
                {
                    t.ProcessVariation.Clear(); 
                }
                // The dictionary is built before the empty check. A repeated or null Hashcode in
                // the list throws here, and the exception is logged and rethrown.
                var dict = templates.ToDictionary(t => t.Hashcode);
                // Returning on an empty list avoids sending an IN clause with no values, which SQL
                // does not accept.
                if (templates.Count == 0)
                {
                    return;
                }
                // One parameter name per template, numbered by position: for three templates the
                // clause reads IN(@templateHashcode0,@templateHashcode1,@templateHashcode2). Only
                // these names, never the hashcodes themselves, go into the SQL text.
                var parameterNames = templates.Select((t, i) => "@templateHashcode" + i).ToList();
                string sqlString =
                    @"SELECT TemplateHashcode, ProcessVariation 
        FROM templateprocessvariation
        WHERE IsDeleted = 0
        AND TemplateHashcode IN(" + string.Join(",", parameterNames) + ")";
                client.QueueDbCommand(sqlString, delegate(IDbCommand command)
                {
                    for (int i = 0; i < templates.Count; i++)
                    {
                        command.Parameters.Add(client.CreateParameter(parameterNames[i], templates[i].Hashcode));
                    }

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Rows are matched back to their template by hashcode, and a row for a
                            // hashcode not in the list is skipped. Each row adds one entry, so
                            // duplicate rows give duplicate entries.
                            var template = dict.GetValueOrDefault(ReaderConversion.ToString(reader, "TemplateHashcode"), null);
                            if (template != null)
                            {
                                template.ProcessVariation.Add(StaticTranslatableEnumCollection<ProcessVariation>.GetObject(ReaderConversion.ToInt32(reader, "ProcessVariation")));
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Logged with no owner, since the method is static and serves many templates.
                ex.Log(null);
                throw;
            }
        }

        /// <summary>
        /// Process type counterpart of BulkLoadTemplateProcessVariations, with the same clearing,
        /// empty-list return and parameter numbering. Unlike LoadTemplateProcessVariations, it
        /// clears only the process type list.
        /// </summary>
        public static void BulkLoadTemplateProcessTypes(Database client, List<Template> templates)
        {
            try
            {
                foreach (var t in templates)
                {
                    t.ProcessType.Clear(); 
                }
                var dict = templates.ToDictionary(t => t.Hashcode);
                if (templates.Count == 0)
                {
                    return;
                }
                var parameterNames = templates.Select((t, i) => "@templateHashcode" + i).ToList();
                string sqlString =
                    @"SELECT TemplateHashcode, ProcessType 
        FROM templateprocesstype
        WHERE IsDeleted = 0
        AND TemplateHashcode IN(" + string.Join(",", parameterNames) + ")";
                client.QueueDbCommand(sqlString, delegate(IDbCommand command)
                {
                    for (int i = 0; i < templates.Count; i++)
                    {
                        command.Parameters.Add(client.CreateParameter(parameterNames[i], templates[i].Hashcode));
                    }

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var template = dict.GetValueOrDefault(ReaderConversion.ToString(reader, "TemplateHashcode"), null);
                            if (template != null)
                            {
                                template.ProcessType.Add(StaticTranslatableEnumCollection<ProcessType>.GetObject(ReaderConversion.ToInt32(reader, "ProcessType")));
                            }
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                ex.Log(null);
                throw;
            }
        }
    }
}
