/*
 * Reads a CyraRex configuration stored in binary form and rebuilds it as an IxriNo configuration
 * object. A caller can first copy the file aside with BackupConfiguration, then load it through
 * DeserializeCyraRexConfiguration, pass the result to ConvertConfiguration, and finally remove the
 * source file with DeleteConfiguration. ConvertConfiguration copies the plain settings one by one.
 * It resolves the date format against the target's own list through GetDateFormat, and turns each
 * grid column list into new target objects via ConvertGridColumnRepresentatives and
 * ConvertGridColumnRepresentative. The class holds no fields, and all its members are static,
 * working only on their arguments and on ConfigurationHandler.Default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;
using CyraRex.DataWarehouse;
using CyraRex.DataWarehouse.Config;

namespace IxriNo.DataWarehouse.Models.Config
{
    public class ConfigurationConverter
	{
		/// <summary>
		/// Copies the configuration file to backupFilePath only when the source exists. A missing
		/// source is skipped without any signal, so callers cannot tell from this method whether a
		/// backup was made.
		/// </summary>
		public static void BackupConfiguration(string filePath, string backupFilePath)
		{
			if(File.Exists(filePath))
			{
				// File.Copy is called without the overwrite flag, so it throws IOException when
				// backupFilePath already exists. It also throws if the target directory does not
				// exist.
				File.Copy(filePath, backupFilePath);
			}
		}

		/// <summary>
		/// Removes the configuration file if present. For a path that does not exist it does
		/// nothing, so it can be called repeatedly for the same path.
		/// </summary>
		public static void DeleteConfiguration(string filePath)
		{
			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}
		}

		/// <summary>
		/// Opens filePath read-only, deserializes one object graph from it and returns it as a
		/// CyraRex Configuration. The file must exist, since FileMode.Open throws
		/// FileNotFoundException otherwise. The root object must be that Configuration type, or the
		/// cast throws InvalidCastException.
		/// </summary>
		public static CyraRex.DataWarehouse.Configuration DeserializeCyraRexConfiguration(string filePath)
		{
			CyraRex.DataWarehouse.Configuration cyraRexConfiguration = null;
			// The binder is built from the CyraRex Configuration type. The formatter asks it to
			// resolve each type name read from the stream, so type lookup during loading goes
			// through it rather than through default resolution.
			IFormatter bf = new BinaryFormatter { Binder = new KnownTypesBinder(typeof(CyraRex.DataWarehouse.Configuration)) };

			// FileShare.Read lets other readers open the same file while it is being loaded, but
			// it blocks writers until the using block disposes the stream.
			using (Stream stream = new FileStream(filePath,
						FileMode.Open,
						FileAccess.Read,
						FileShare.Read))
			{

				// Deserialize reads from the current stream position, which is the start of the
				// file here, so the file must hold the Configuration graph as its first serialized
				// object.
				cyraRexConfiguration = (CyraRex.DataWarehouse.Configuration)bf.Deserialize(stream);
				stream.Close();
			}

			return cyraRexConfiguration;
		}

		/// <summary>
		/// Builds the target configuration by assigning each setting from the source property of
		/// the same name, converting only the date format and the grid column lists. The source
		/// must be non-null. Its DateFormat must be non-null as well, because GetDateFormat reads
		/// its Name.
		/// </summary>
		public static IxriNo.DataWarehouse.Models.Config.Configuration ConvertConfiguration(CyraRex.DataWarehouse.Configuration cyraRexConfiguration)
		{
			// Starts from the object ConfigurationHandler.Default returns, so any target property
			// not assigned below keeps the value that object already holds. The DateFormats list
			// used further down also comes from this object.
			var configuration = ConfigurationHandler.Default;
			configuration.TempMasterKey = cyraRexConfiguration.TempMasterKey;
			configuration.KeyFilePath = cyraRexConfiguration.KeyFilePath;
			configuration.LanguageChosen = cyraRexConfiguration.LanguageChosen;
			configuration.Identifier = cyraRexConfiguration.Identifier;
			configuration.Name = cyraRexConfiguration.Name;
			configuration.User = cyraRexConfiguration.User;
			configuration.LogPath = cyraRexConfiguration.LogPath;
			configuration.IsSqlite = cyraRexConfiguration.IsSqlite;
			configuration.IsMySql = cyraRexConfiguration.IsMySql;
			configuration.IsCloud = cyraRexConfiguration.IsCloud;
			configuration.SqliteFilePath = cyraRexConfiguration.SqliteFilePath;
			// The four flat MySql fields of the source are spread into the nested MySql object of
			// the target. That nested object must already be non-null on the object Default
			// returns, or these assignments throw.
			configuration.MySql.Server = cyraRexConfiguration.MySqlServer;
			configuration.MySql.Database = cyraRexConfiguration.MySqlDatabase;
			configuration.MySql.User = cyraRexConfiguration.MySqlUser;
			configuration.MySql.Password = cyraRexConfiguration.MySqlPassword;
			configuration.CloudUser = cyraRexConfiguration.CloudUser;
			configuration.CloudPassword = cyraRexConfiguration.CloudPassword;
			configuration.RegistrationServiceUrl = cyraRexConfiguration.RegistrationServiceUrl;
			configuration.ConnectionServiceUrl = cyraRexConfiguration.ConnectionServiceUrl;
			configuration.UpdateServiceUrl = cyraRexConfiguration.UpdateServiceUrl;
			// The date format is not copied as an object. Its Name is matched against the target's
			// own DateFormats list, so the target ends up referencing one of its own entries, or
			// null if no name matches.
			configuration.DateFormat = GetDateFormat(configuration.DateFormats, cyraRexConfiguration.DateFormat);
			configuration.SummarizeArticle = cyraRexConfiguration.SummarizeArticle;
			configuration.GroupProcessesByProject = cyraRexConfiguration.GroupProcessesByProject;
			configuration.HideArchivedProcesses = cyraRexConfiguration.HideArchivedProcesses;
			configuration.AllowDeselectArticle = cyraRexConfiguration.AllowDeselectArticle;
			configuration.EmploymentShowProductionType = cyraRexConfiguration.EmploymentShowProductionType;
			configuration.EmploymentShowIdentifier = cyraRexConfiguration.EmploymentShowIdentifier;
			configuration.EmploymentShowName = cyraRexConfiguration.EmploymentShowName;
			configuration.EmploymentShowName2 = cyraRexConfiguration.EmploymentShowName2;
			configuration.EmploymentShowProject = cyraRexConfiguration.EmploymentShowProject;
			configuration.EmploymentShowTimespan = cyraRexConfiguration.EmploymentShowTimespan;
			configuration.HideFormErrorPopup = cyraRexConfiguration.HideFormErrorPopup;
			configuration.ProcessWindowHeight = cyraRexConfiguration.ProcessWindowHeight;
			configuration.PositionWindowHeight = cyraRexConfiguration.PositionWindowHeight;
			configuration.ActiveSidebarCustomer = cyraRexConfiguration.ActiveSidebarCustomer;
			configuration.ActiveSidebarSupplier = cyraRexConfiguration.ActiveSidebarSupplier;
			configuration.ActiveSidebarProcess = cyraRexConfiguration.ActiveSidebarProcess;
			configuration.ActiveSidebarCrew = cyraRexConfiguration.ActiveSidebarCrew;
			configuration.ActiveSidebarTransport = cyraRexConfiguration.ActiveSidebarTransport;
			configuration.ActiveSidebarAgent = cyraRexConfiguration.ActiveSidebarAgent;
			configuration.ExpanderDashboardUserControlComingEventsIsExpanded = cyraRexConfiguration.ExpanderDashboardUserControlComingEventsIsExpanded;
			configuration.ExpanderDashboardUserControlMissedCallsIsExpanded = cyraRexConfiguration.ExpanderDashboardUserControlMissedCallsIsExpanded;
			configuration.ExpanderDashboardUserControlReminderIsExpanded = cyraRexConfiguration.ExpanderDashboardUserControlReminderIsExpanded;
			configuration.ExpanderProcessUserControlConnectedProcessesIsExpanded = cyraRexConfiguration.ExpanderProcessUserControlConnectedProcessesIsExpanded;
			configuration.Language = cyraRexConfiguration.Language;
			configuration.TapiLineName = cyraRexConfiguration.TapiLineName;
			configuration.UseTapi = cyraRexConfiguration.UseTapi;
			configuration.PhoneSystemIpAddress = cyraRexConfiguration.PhoneSystemIpAddress;
			configuration.InternationDialingCode = cyraRexConfiguration.InternationDialingCode;
			configuration.RemovePrefixIncomingNumber = cyraRexConfiguration.RemovePrefixIncomingNumber;
			configuration.AppendingPrefixOutgoingNumber = cyraRexConfiguration.AppendingPrefixOutgoingNumber;
			// Every grid column list goes through the same helper, which returns a fresh list even
			// when the source list is null. A null source list therefore becomes an empty list on
			// the target rather than a null.
			configuration.TemplateColumnColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.TemplateColumnColumns);
			configuration.PropertyColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.PropertyColumns);
			configuration.ShortTaxColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortTaxColumns);
			configuration.ShortTermsColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortTermsColumns);
			configuration.ShortPaymentColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortPaymentColumns);
			configuration.ShortShippingColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortShippingColumns);
			configuration.CustomerColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.CustomerColumns);
			configuration.ShortCustomerColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortCustomerColumns);
			configuration.SupplierColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.SupplierColumns);
			configuration.PersonGroupColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.PersonGroupColumns);
			configuration.TitleColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.TitleColumns);
			configuration.PersonUserColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.PersonUserColumns);
			configuration.SalutationColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.SalutationColumns);
			configuration.ReportColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ReportColumns);
			configuration.CrewColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.CrewColumns);
			configuration.ShortCrewColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortCrewColumns);
			configuration.SkillColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.SkillColumns);
			configuration.StatusColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.StatusColumns);
			configuration.TransportColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.TransportColumns);
			configuration.ShortTransportColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortTransportColumns);
			configuration.TransportLicenseColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.TransportLicenseColumns);
			configuration.TransportTypeColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.TransportTypeColumns);
			configuration.ArticleColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ArticleColumns);
			configuration.ShortArticleColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortArticleColumns);
			configuration.ShortContainerPiecesColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortContainerPiecesColumns);
			configuration.ArticleSummaryColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ArticleSummaryColumns);
			configuration.ArticleSummaryCheckoutColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ArticleSummaryCheckoutColumns);
			configuration.ArticleSummaryCheckoutColumnsSelling = ConvertGridColumnRepresentatives(cyraRexConfiguration.ArticleSummaryCheckoutColumnsSelling);
			configuration.EmploymentSidebarTransportColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.EmploymentSidebarTransportColumns);
			configuration.EmploymentSidebarCrewColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.EmploymentSidebarCrewColumns);
			configuration.InventoryArticleColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.InventoryArticleColumns);
			configuration.InventoryArticleSummaryColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.InventoryArticleSummaryColumns);
			configuration.SupplyColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.SupplyColumns);
			configuration.ShortSupplyColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortSupplyColumns);
			configuration.SupplyCheckoutColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.SupplyCheckoutColumns);
			configuration.StockRentalColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.StockRentalColumns);
			configuration.StockCrewColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.StockCrewColumns);
			configuration.StockTransportColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.StockTransportColumns);
			configuration.StockSellingColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.StockSellingColumns);
			configuration.StockFacilityColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.StockFacilityColumns);
			configuration.InventoryColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.InventoryColumns);
			configuration.ArticleGroupColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ArticleGroupColumns);
			configuration.WarehouseColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.WarehouseColumns);
			configuration.WarehouseStoragePlaceColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.WarehouseStoragePlaceColumns);
			configuration.WarehouseStoragePlaceArticleColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.WarehouseStoragePlaceArticleColumns);
			configuration.SidebarStockColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.SidebarStockColumns);
			configuration.SerialColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.SerialColumns);
			configuration.SerialChooseColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.SerialChooseColumns);
			configuration.PositionSerialColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.PositionSerialColumns);
			configuration.ProcessColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProcessColumns);
			configuration.ProcessChildrenColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProcessChildrenColumns);
			configuration.TimeTableColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.TimeTableColumns);
			// The source list PositionColumns is the one mapped into RentalPositionColumns here;
			// the property names differ on the two sides.
			configuration.RentalPositionColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.PositionColumns);
			configuration.ProcessConvertToDeliveryNoteColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProcessConvertToDeliveryNoteColumns);
			configuration.ProcessStatusColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProcessStatusColumns);
			configuration.ProcessConvertToReceiptNoteColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProcessConvertToReceiptNoteColumns);
			configuration.ProcessConvertToInvoiceColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProcessConvertToInvoiceColumns);
			configuration.ProcessConvertToCreditNoteColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProcessConvertToCreditNoteColumns);
			configuration.ShortPositionColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortPositionColumns);
			configuration.DisposalColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.DisposalColumns);
			configuration.DayFactorColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.DayFactorColumns);
			configuration.ProductionTypeColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProductionTypeColumns);
			configuration.DepreciationColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.DepreciationColumns);
			configuration.AccountColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.AccountColumns);
			configuration.BankAccountColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.BankAccountColumns);
			configuration.ProjectColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProjectColumns);
			configuration.ValidationColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ValidationColumns);
			configuration.ProcessPaymentColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ProcessPaymentColumns);
			configuration.TemplateColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.TemplateColumns);
			configuration.DocumentColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.DocumentColumns);
			configuration.ShortDocumentColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ShortDocumentColumns);
			configuration.ImageColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ImageColumns);
			configuration.NoticeColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.NoticeColumns);
			configuration.HistoryColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.HistoryColumns);
			configuration.ReminderColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.ReminderColumns);
			configuration.StatisticSalesColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.StatisticSalesColumns);
			configuration.TextBlockColumns = ConvertGridColumnRepresentatives(cyraRexConfiguration.TextBlockColumns);

			return configuration;
		}

		/// <summary>
		/// Scans dateFormats in order and returns the first entry whose Name equals
		/// cyraRexDate.Name, using ordinal, case-sensitive string equality. For a list whose names
		/// are A, B, B and a source named B, the loop stops at index 1 and returns that entry,
		/// ignoring the later duplicate.
		/// </summary>
		private static IxriNo.DataWarehouse.Models.Config.Date GetDateFormat(List<IxriNo.DataWarehouse.Models.Config.Date> dateFormats, Date cyraRexDate)
		{
			Models.Config.Date date = null;
			for (int i = 0; i < dateFormats.Count; i++)
			{
				if (dateFormats[i].Name == cyraRexDate.Name)
				{
					date = dateFormats[i];
					break;
				}
			}
			// Stays null when the list is empty or no name matches, and ConvertConfiguration
			// assigns that null straight to the target's DateFormat.
			return date;
		}

		/// <summary>
		/// Maps a whole column list and keeps the source order. A source list of three columns at
		/// positions 0, 1 and 2 yields a new list of three converted columns at the same positions.
		/// A null source yields an empty list, so the result is never null.
		/// </summary>
		private static List<IxriNo.DataWarehouse.Models.Config.GridColumnRepresentative> ConvertGridColumnRepresentatives(List<CyraRex.DataWarehouse.Config.GridColumnRepresentative> cyraRexGridColumns )
		{
			List<IxriNo.DataWarehouse.Models.Config.GridColumnRepresentative> joburaGridColumns = new List<Models.Config.GridColumnRepresentative>();
			if(cyraRexGridColumns!=null)
			{
				// Each element must be non-null, because ConvertGridColumnRepresentative reads its
				// members directly.
				for(int i = 0; i < cyraRexGridColumns.Count; i++)
				{
					joburaGridColumns.Add(ConvertGridColumnRepresentative(cyraRexGridColumns[i]));
				}
			}

			return joburaGridColumns;
		}

		/// <summary>
		/// Creates a new target column instead of reusing the source object, so later changes to
		/// either object do not reach the other.
		/// </summary>
		private static IxriNo.DataWarehouse.Models.Config.GridColumnRepresentative ConvertGridColumnRepresentative(CyraRex.DataWarehouse.Config.GridColumnRepresentative cyraRexGridColumn)
		{
	
			// The constructor receives Binding, TranslationCode and true. The initializer runs
			// after the constructor body, so Binding and TranslationCode are set a second time to
			// the same source values. Every listed property therefore ends with the source value,
			// overriding whatever the constructor assigned to it.
			return new IxriNo.DataWarehouse.Models.Config.GridColumnRepresentative(cyraRexGridColumn.Binding, cyraRexGridColumn.TranslationCode, true)
			{
				Version = cyraRexGridColumn.Version,
				Index = cyraRexGridColumn.Index,
				Width = cyraRexGridColumn.Width,
				Binding = cyraRexGridColumn.Binding,
				TranslationCode = cyraRexGridColumn.TranslationCode,
				Translation = cyraRexGridColumn.Translation,
				Format = cyraRexGridColumn.Format,
				IsBool = cyraRexGridColumn.IsBool,
				IsVisible = cyraRexGridColumn.IsVisible
			};
		}
	}
}
