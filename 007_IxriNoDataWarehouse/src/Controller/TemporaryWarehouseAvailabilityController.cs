/*
 * Computes how much of each article is available per warehouse on a given day. It queues database
 * procedures that fill and read an incoming/outgoing table whose name is rewritten per user, or to
 * a shared "cached" name. It then adds on-hand stock from storage places or instance counts.
 * CalculateTemporaryWarehouseAvailabilities runs the whole chain in order: create and clear a
 * calculation table, fill it with incoming and outgoing movements, drop the read table, rename the
 * calculation table into its place, then read. GetWarehouseDayAmountHelperParents repeats only the
 * read step for every day of a range to build statistic grid rows.
 * AddTemporaryWarehouseMinAvailabilityColumns maintains the matching grid columns.
 */
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.STM;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
	/// <summary>
	/// Holds only static members; the one shared state is the DateLastAvailabilitiesCalculated
	/// property.
	/// </summary>
	public class TemporaryWarehouseAvailabilityController
	{
		/// <summary>
		/// One availability result for an article summary (and, for instance calculations, one
		/// article instance) in one warehouse on one date.
		/// </summary>
		public class TemporaryWarehouseAvailabilityHelper
		{
			/// <summary>
			/// Null stands for the extra no-warehouse slot added by the per-warehouse loops, or for
			/// a database row whose warehouse hashcode did not resolve.
			/// </summary>
			public Models.Storable.Warehouse Warehouse { get; set; }
			/// <summary>
			/// Set only by CalculateInstanceAvailabilitiesForWarehouse; stays null for
			/// summary-level results.
			/// </summary>
			public Models.Storable.ArticleInstance Article { get; set; }
			public Models.Storable.ArticleSummary ArticleSummary { get; set; }
			/// <summary>
			/// Starts as the database result for the date, then on-hand stock is added (and for
			/// mass articles an offset is subtracted), so it can be negative.
			/// </summary>
			public decimal Value { get; set; }
			public DateTime Date { get; set; }
		}

		/// <summary>
		/// Placeholder that command texts contain in backquotes; PersonalizeTempTableForCommand
		/// swaps it for the per-user or cached table name, with or without the _calc suffix.
		/// </summary>
		public const string TEMP_TABLE_NAME = "temp_incoming_outgoing";
		/// <summary>
		/// Second placeholder; it is always mapped to the non-calc read table, which lets one
		/// command name both tables, as the rename step does.
		/// </summary>
		public const string TEMP_TABLE2_NAME = "temp2_incoming_outgoing";
		/// <summary>
		/// Written only by GetDateLastAvailabilitiesCalculated, so it stays null until that method
		/// has run.
		/// </summary>
		public static DateTime? DateLastAvailabilitiesCalculated { get; private set; }

		/// <summary>
		/// Makes sure the grid has one source-warehouse status column and one "available in" column
		/// per key of temporaryWarehouseMinAvailabilities; returns true only when a column was
		/// added, and returns false without touching the list when the feature is disabled.
		/// </summary>
		public static bool AddTemporaryWarehouseMinAvailabilityColumns(DataCollection dataCollection, Dictionary<string, Decimal> temporaryWarehouseMinAvailabilities, List<Models.Config.GridColumnRepresentative> columns)
		{
			if (!dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation)
				return false;

			bool hasChanged = false;
			// Duplicates are all removed rather than trimmed to one; the next check then re-adds a
			// single column. Example: two matching columns are both removed, none with the
			// identifier remain, so one is added and hasChanged becomes true. The removal alone
			// does not set hasChanged.
			if (columns.Count(c => c.TemplateName == "DataGridTemplateColumnPositionStatusSourceWarehouse"
								&& c.TranslationCode == "GridStatusSourceWarehouseHeadline") > 1)
			{
				//Remove Columns in case of Multiple occurences.
				columns.RemoveAll(c => c.TemplateName == "DataGridTemplateColumnPositionStatusSourceWarehouse"
								&& c.TranslationCode == "GridStatusSourceWarehouseHeadline");
			}
			// Presence is checked by AdditionalIdentifier, not by template name, so a column
			// carrying that identifier blocks the add.
			if (columns.Count(c => c.AdditionalIdentifier == "StatusSourceWarehouse") == 0)
			{
				columns.Add(new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridStatusSourceWarehouseHeadline")
				{
					TemplateName = "DataGridTemplateColumnPositionStatusSourceWarehouse",
					IsVisible = true,
					Translation = dataCollection.Configuration.TranslationCollection.GetTranslation("GridStatusSourceWarehouseHeadline"),
					ContextMenuTranslation = dataCollection.Configuration.TranslationCollection.GetTranslation("GridStatusSourceWarehouse"),
					ContextMenuTranslationCode = "GridStatusSourceWarehouse",
					ToolTipTranslationCode = "ToolTipStatusSourceWarehouse",
					ToolTipTranslation = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipStatusSourceWarehouse"),
					AdditionalIdentifier = "StatusSourceWarehouse",
					KeepOnStartup = true
				});
				hasChanged = true;
			}
			// A null dictionary leaves only the status column handling.
			if (temporaryWarehouseMinAvailabilities != null)
			{
				foreach (var minAvailability in temporaryWarehouseMinAvailabilities)
				{
					// An unresolved key falls back to the translated unknown-warehouse name, so a
					// column is still produced for it.
					Models.Storable.Warehouse warehouse = dataCollection.Warehouse[minAvailability.Key];
					// Both translations are used as format strings whose {0} receives the
					// warehouse name.
					string availableIn = dataCollection.Configuration.TranslationCollection.GetTranslation("GridAvailableIn");
					string availableInTooltip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipAvailableIn");
					if (warehouse != null)
					{
						availableIn = String.Format(availableIn, warehouse.Name);
						availableInTooltip = String.Format(availableInTooltip, warehouse.Name);
					}
					else
					{
						availableIn = String.Format(availableIn, dataCollection.GetTranslation("UnknownWarehouseName"));
						availableInTooltip = String.Format(availableInTooltip, dataCollection.GetTranslation("UnknownWarehouseName"));
					}
					// Existing columns are matched by the formatted text stored in
					// TranslationCode. If the warehouse name or translation text changes, no match
					// is found and a new column is added beside the old one.
					GridColumnRepresentative column = columns.FirstOrDefault(c => c.TranslationCode == availableIn);
					if (column == null)
					{
						column = new GridColumnRepresentative(
							$"TemporaryWarehouseMinAvailabilities[{minAvailability.Key}]",
							availableIn, true);
						columns.Add(column);
						hasChanged = true;
					}
					// Rewritten on every call so a matched column always binds to the current key,
					// even when it was found by its text.
					column.Binding = $"TemporaryWarehouseMinAvailabilities[{minAvailability.Key}]";
					column.TranslationCode = availableIn;
					column.Translation = availableIn;
					column.ToolTipTranslationCode = availableInTooltip;
					column.ToolTipTranslation = availableInTooltip;
					column.KeepOnStartup = true;
				}
			}
			return hasChanged;
		}

		/// <summary>
		/// Returns the Min Amount of the ArticleSummary available in each Warehouse for the given date.
		/// </summary>
		/// <param name="dataCollection">Used to load Storable objects.</param>
		/// <returns>A dictionary with Key: WarehouseName, Value: minAvailability</returns>
		public static Dictionary<string, decimal> CalculateTemporaryWarehouseAvailabilities(DataCollection dataCollection,
			string articleSummaryHashcode, DateTime date, int? includedOfferProbability, bool calculateArticleInstances, bool useCachedValues)
		{
			// Keyed by warehouse name, with "" for results without a warehouse. The first result
			// per name wins, so two warehouses sharing a name yield one entry.
			Dictionary<string, decimal> minAmounts = new Dictionary<string, decimal>();
			// An unknown hashcode returns an empty dictionary without queuing any database work.
			Models.Storable.ArticleSummary articleSummary = dataCollection.GetArticleSummary(articleSummaryHashcode);
			if (articleSummary != null)
			{
				// refreshCachedValues keeps its default of false, so with useCachedValues true
				// this only reads the cached table and never rebuilds it. A null result (feature
				// disabled) is treated as no results.
				foreach (TemporaryWarehouseAvailabilityHelper tpwHelper in CalculateTemporaryWarehouseAvailabilities(dataCollection, new List<Models.Storable.ArticleSummary>() { articleSummary },
					date, includedOfferProbability, calculateArticleInstances, useCachedValues) ?? new List<TemporaryWarehouseAvailabilityHelper>())
				{
					if (!minAmounts.ContainsKey(tpwHelper.Warehouse?.Name ?? ""))
						minAmounts.Add(tpwHelper.Warehouse?.Name ?? "", tpwHelper.Value);
				}
			}
			return minAmounts;
		}

		/// <summary>
		/// Returns the Available Amount for each ArticleSummary in each Warehouse for the given date.
		/// </summary>
		/// <param name="dataCollection">Used to load Storable objects.</param>
		/// <param name="articleSummaries">ArticleSummaries for which Amounts should be calculated.</param>
		/// <param name="date">The date for which you want the availablity.</param>
		/// <returns>A List of Helper objects containing ArticleSummary, Warehouse and the current Value.</returns>
		public static List<TemporaryWarehouseAvailabilityHelper> CalculateTemporaryWarehouseAvailabilities(DataCollection dataCollection,
			List<Models.Storable.ArticleSummary> articleSummaries, DateTime date, int? includedOfferProbability,
			bool calculateArticleInstances = false, bool useCachedValues = false, bool refreshCachedValues = false)
		{
			// Equivalent to !useCachedValues || refreshCachedValues. Not cached: rebuild the
			// per-user table. Cached with refresh: rebuild the shared cached table. Cached without
			// refresh: skip all building and only read. These commands are queued before the
			// setting check below.
			if ((useCachedValues && refreshCachedValues) || (!useCachedValues))
			{
				//Prepare backup table to store cached values to prevent them from being overwritten by new calculations
				dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_CREATE_TABLE_INCOMING_OUTGOING", (IDbCommand command) =>
				{
					// The true flag sends create and clear to the _calc table, so the read table
					// keeps its rows while new values are calculated.
					command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, true);
					command.ExecuteNonQuery();
				});
				dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_CLEAR_TABLE_INCOMING_OUTGOING", (IDbCommand command) =>
				{
					command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, true);
					command.ExecuteNonQuery();
				});
			}

			// Callers must handle null here; the single-summary overload does.
			if (!dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation)
			{
				return null;
			}

			// Every known warehouse takes part, both in the precalculation and in the
			// per-warehouse loop of the read step.
			List<Models.Storable.Warehouse> warehouses = dataCollection.Warehouse.ToList();
			PrecalculateTemporaryWarehouseAvailabilities(dataCollection, articleSummaries, warehouses, includedOfferProbability, calculateArticleInstances, useCachedValues, refreshCachedValues);
			//vvv Copying backed-up cached values to table for further calculations vvv
			if ((useCachedValues && refreshCachedValues) || (!useCachedValues))
			{
				// Drop works on the read table (false flag). Rename uses the true flag, so its
				// first placeholder becomes the _calc table and its second becomes the read table,
				// which puts the fresh results under the name the read step uses.
				dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_DROP_TABLE_INCOMING_OUTGOING", (IDbCommand command) =>
				{
					command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, false);
					command.ExecuteNonQuery();
				});
				dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_RENAME_TABLE_INCOMING_OUTGOING", (IDbCommand command) =>
				{
					command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, true);
					command.ExecuteNonQuery();
				});
			}
			// Always reads from the non-calc table, whether or not this call rebuilt it.
			return CalculateAvailabilitiesForWarehouses(dataCollection, articleSummaries, warehouses, date, useCachedValues);
		}

		/// <summary>
		/// Wraps the value in single quotes and doubles every backslash and single quote before it
		/// is spliced into command text. Example: O'B\x becomes 'O''B\\x'. A null value yields ''
		/// because the concatenation treats null as empty.
		/// </summary>
		private static string ToSqlStringLiteral(string value)
		{
			return "'" + value?.Replace("\\", "\\\\").Replace("'", "''") + "'";
		}

		/// <summary>
		/// Queues the procedures that fill the _calc table with incoming and outgoing movements; it
		/// does nothing unless a rebuild is requested by the same flag test used by its caller.
		/// </summary>
		private static void PrecalculateTemporaryWarehouseAvailabilities(DataCollection dataCollection, List<Models.Storable.ArticleSummary> articleSummaries,
			IEnumerable<Models.Storable.Warehouse> warehouses, int? includedOfferProbability, bool calculateArticleInstances, bool useCachedValues, bool refreshCachedValues)
		{
			if ((useCachedValues && refreshCachedValues) || (!useCachedValues))
			{
				var dbClient = dataCollection.Client;
				// An empty or null list becomes the single literal '' so the spliced text is never
				// empty. Two summaries a and b become 'a', 'b'.
				string articleSummaryHashcodes = "''";
				if (articleSummaries != null && articleSummaries.Count > 0)
					articleSummaryHashcodes = String.Join(", ", articleSummaries.Select(a => ToSqlStringLiteral(a.Hashcode)));
				string warehouseHashcodes = "''";
				if (warehouses != null && warehouses.Count() > 0)
					warehouseHashcodes = String.Join(", ", warehouses.Select(w => ToSqlStringLiteral(w.Hashcode)));

				// Governed by a separate setting from the enable flag; when it is off, the calc
				// table is created and cleared but left empty before being renamed.
				if (dataCollection.IxriNoSettings.CalculateTemporaryWarehouseAvailability)
				{
					//Calculate and save in temp table:
					dbClient.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_CALCULATE_INCOMING", (IDbCommand command) =>
					{
						// The probability is a real command parameter, unlike the hashcode lists,
						// and is passed even when null.
						command.Parameters.Add(dbClient.CreateParameter("@includedOfferProbability", includedOfferProbability));
						//Set article summary and warehouse settings
						command.CommandText = command.CommandText.Replace("@articleSummaryHashcodes", articleSummaryHashcodes);
						command.CommandText = command.CommandText.Replace("@warehouseHashcodes", warehouseHashcodes);
						//Set temp table suffix
						command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, true);
						command.ExecuteNonQuery();
					});
					dbClient.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_CALCULATE_OUTGOING", (IDbCommand command) =>
					{
						command.Parameters.Add(dbClient.CreateParameter("@includedOfferProbability", includedOfferProbability));
						//Set article summary and warehouse settings
						command.CommandText = command.CommandText.Replace("@articleSummaryHashcodes", articleSummaryHashcodes);
						command.CommandText = command.CommandText.Replace("@warehouseHashcodes", warehouseHashcodes);
						//Set temp table suffix
						command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, true);
						command.ExecuteNonQuery();
					});
					// Instance-level movements are only calculated on request;
					// CalculateInstanceAvailabilitiesForWarehouse reads them later.
					if (calculateArticleInstances)
					{
						//Calculate and save in temp table:
						dbClient.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_CALCULATE_INCOMING_INSTANCES", (IDbCommand command) =>
						{
							command.Parameters.Add(dbClient.CreateParameter("@includedOfferProbability", includedOfferProbability));
							//Set article summary and warehouse settings
							command.CommandText = command.CommandText.Replace("@articleSummaryHashcodes", articleSummaryHashcodes);
							command.CommandText = command.CommandText.Replace("@warehouseHashcodes", warehouseHashcodes);
							//Set temp table suffix
							command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, true);
							command.ExecuteNonQuery();
						});
						dbClient.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_CALCULATE_OUTGOING_INSTANCES", (IDbCommand command) =>
						{
							command.Parameters.Add(dbClient.CreateParameter("@includedOfferProbability", includedOfferProbability));
							//Set article summary and warehouse settings
							command.CommandText = command.CommandText.Replace("@articleSummaryHashcodes", articleSummaryHashcodes);
							command.CommandText = command.CommandText.Replace("@warehouseHashcodes", warehouseHashcodes);
							//Set temp table suffix
							command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, true);
							command.ExecuteNonQuery();
						});
					}
				}
			}
		}

		/// <summary>
		/// Reads the movement result for startDate from the read table, then makes sure there is
		/// one helper per summary for each warehouse plus a no-warehouse slot. Each helper then has
		/// on-hand stock added to its database value.
		/// </summary>
		public static List<TemporaryWarehouseAvailabilityHelper> CalculateAvailabilitiesForWarehouses(DataCollection dataCollection, 
			List<Models.Storable.ArticleSummary> articleSummaries, List<Models.Storable.Warehouse> warehouses, DateTime startDate,
			bool useCachedValues)
		{
			var dbClient = dataCollection.Client;
			List<TemporaryWarehouseAvailabilityHelper> availabilityHelpers = new List<TemporaryWarehouseAvailabilityHelper>();
			string articleSummaryHashcodes = "''";
			if (articleSummaries != null && articleSummaries.Count > 0)
				articleSummaryHashcodes = String.Join(", ", articleSummaries.Select(a => ToSqlStringLiteral(a.Hashcode)));
			bool allWarehouses = false;
			string warehouseHashcodes = "''";
			// An empty warehouse list sets allWarehouses and passes the literal '' instead of a
			// list.
			if (warehouses != null && warehouses.Count > 0)
				warehouseHashcodes = String.Join(", ", warehouses.Select(w => ToSqlStringLiteral(w.Hashcode)));
			else
				allWarehouses = true;

			//Use temp table of incoming and outgoing articles to calculate period availabilities:
			dbClient.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_GET_INCOMING_OUTGOING", (IDbCommand command) =>
			{
				// Only the date and the all-warehouses flag are parameters; the hashcode lists are
				// text substitutions.
				command.Parameters.Add(dbClient.CreateParameter("@startDate", startDate));
				command.Parameters.Add(dbClient.CreateParameter("@allWarehouses", allWarehouses));
				//Set article summary and warehouse settings
				command.CommandText = command.CommandText.Replace("@articleSummaryHashcodes", articleSummaryHashcodes);
				command.CommandText = command.CommandText.Replace("@warehouseHashcodes", warehouseHashcodes);
				//Set temp table suffix
				command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, false);
				using (IDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						// Rows whose summary cannot be resolved are dropped. A row with an
						// unresolved warehouse keeps a null Warehouse and is later matched by the
						// no-warehouse slot.
						Models.Storable.ArticleSummary articleSummary = dataCollection.GetArticleSummary(ReaderConversion.ToString(reader, "ArticleSummaryHashcode"));
						Models.Storable.Warehouse warehouse = dataCollection.Warehouse[ReaderConversion.ToString(reader, "WarehouseHashcode")];
						decimal value = ReaderConversion.ToDecimal(reader, "RESULT");
						if (articleSummary != null)
						{
							TemporaryWarehouseAvailabilityHelper tpwHelper = new TemporaryWarehouseAvailabilityHelper();
							tpwHelper.Warehouse = warehouse;
							tpwHelper.ArticleSummary = articleSummary;
							tpwHelper.Date = startDate;
							tpwHelper.Value = value;
							availabilityHelpers.Add(tpwHelper);
						}
					}
				}
			});
			// Built from the rows the reader callback has added by this point. Helpers created in
			// the loop below are not in the lookup, so each summary and warehouse pair is matched
			// only against database rows, and the first row wins on duplicates.
			var avaLookup = availabilityHelpers.ToLookup(h => h.ArticleSummary.Hashcode);
			//Determine availabilities per Warehouse
			for (int i = 0; i < (warehouses.Count + 1); i++)
			{
				Models.Storable.Warehouse warehouse = null;
				if (warehouses.Count> i)
				{
					warehouse = warehouses[i];
				}
				foreach (Models.Storable.ArticleSummary articleSummary in articleSummaries)
				{
					TemporaryWarehouseAvailabilityHelper tpwHelper = avaLookup[articleSummary.Hashcode]
						.FirstOrDefault(h => h.Warehouse?.Hashcode == warehouse?.Hashcode);
					if (tpwHelper == null)
					{
						tpwHelper = new TemporaryWarehouseAvailabilityHelper();
						tpwHelper.Warehouse = warehouse;
						tpwHelper.ArticleSummary = articleSummary;
						tpwHelper.Date = startDate;
						availabilityHelpers.Add(tpwHelper);
					}

					// Mass articles sum storage place amounts and subtract an offset. Every other
					// management type falls to the count branch.
					if (articleSummary.ManagementType == ArticleManagementType.MassArticle)
					{
						foreach (Models.Storable.WarehouseStoragePlaceArticle wspa in articleSummary.WarehouseStoragePlaces)
						{
							Models.Storable.WarehouseStoragePlace wsp = dataCollection.WarehouseStoragePlaces[wspa.WarehouseStoragePlaceHashcode];
							// Compares Warehouse objects by reference, so in the null pass this
							// picks up places without a warehouse. Example: database value 5,
							// places in W0 holding 10 and 3, offset 2 gives 5 + 13 - 2 = 16.
							if (wsp != null && wsp.Warehouse == warehouse)
							{
								tpwHelper.Value = tpwHelper.Value + wspa.Amount;
							}
						}
						// The offset is only subtracted for a real warehouse, never in the null
						// pass.
						if(warehouse != null)
						{
							tpwHelper.Value -= ArticleController.CalculateArticleOffsetForWarehouse(dataCollection, articleSummary, warehouse?.Hashcode);
						}
					}
					else //Article summary type instance. Use simple count until syncing is given for warehouses.
					{
						// Sets the count window on the shared summary object to this single day,
						// and leaves it there after the call, before asking for its count in this
						// warehouse.
						articleSummary.CountKeyDateStart = startDate.Date;
						articleSummary.CountKeyDateEnd = startDate.Date;
						tpwHelper.Value = tpwHelper.Value + ArticleSummaryController.GetTemporaryCountForWarehouse(articleSummary, warehouse?.Hashcode, false, false, false);
					}
				}
			}
			return availabilityHelpers;
		}

		/// <summary>
		/// Per article instance version: reads instance-level rows for startDate and ensures a
		/// helper for every instance of each Instance-type summary in each warehouse plus the null
		/// slot.
		/// </summary>
		public static List<TemporaryWarehouseAvailabilityHelper> CalculateInstanceAvailabilitiesForWarehouse(DataCollection dataCollection,
			List<Models.Storable.ArticleSummary> articleSummaries, List<Models.Storable.Warehouse> warehouses, DateTime startDate,
			bool useCachedValues)
		{
			List<TemporaryWarehouseAvailabilityHelper> availabilityHelpers = new List<TemporaryWarehouseAvailabilityHelper>();
			string articleSummaryHashcodes = "''";
			if (articleSummaries != null && articleSummaries.Count > 0)
				articleSummaryHashcodes = String.Join(", ", articleSummaries.Select(a => ToSqlStringLiteral(a.Hashcode)));
			bool allWarehouses = false;
			string warehouseHashcodes = "''";
			if (warehouses != null && warehouses.Count > 0)
				warehouseHashcodes = String.Join(", ", warehouses.Select(w => ToSqlStringLiteral(w.Hashcode)));
			else
				allWarehouses = true;

			//Use temp table of incoming and outgoing articles to calculate period availabilities:
			dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_WAREHOUSE_AVAILABILITY_GET_INCOMING_OUTGOING_INSTANCES", (IDbCommand command) =>
			{
				command.Parameters.Add(dataCollection.Client.CreateParameter("@startDate", startDate));
				command.Parameters.Add(dataCollection.Client.CreateParameter("@allWarehouses", allWarehouses));
				//Set article summary and warehouse settings
				command.CommandText = command.CommandText.Replace("@articleSummaryHashcodes", articleSummaryHashcodes);
				command.CommandText = command.CommandText.Replace("@warehouseHashcodes", warehouseHashcodes);
				//Set temp table suffix
				command.CommandText = PersonalizeTempTableForCommand(command.CommandText, useCachedValues, false);
				using (IDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						Models.Storable.Warehouse warehouse = dataCollection.Warehouse[ReaderConversion.ToString(reader, "WarehouseHashcode")];
						Models.Storable.ArticleSummary articleSummary = dataCollection.GetArticleSummary(ReaderConversion.ToString(reader, "ArticleSummaryHashcode"));
						// Rows need both the summary and the instance to resolve; otherwise they
						// are dropped.
						Models.Storable.ArticleInstance articleInstance = dataCollection.ArticleInstances[ReaderConversion.ToString(reader, "ArticleHashcode")];
						decimal value = ReaderConversion.ToDecimal(reader, "RESULT");
						if (articleSummary != null && articleInstance != null)
						{
							TemporaryWarehouseAvailabilityHelper tpwHelper = new TemporaryWarehouseAvailabilityHelper();
							tpwHelper.Warehouse = warehouse;
							tpwHelper.ArticleSummary = articleSummary;
							tpwHelper.Article = articleInstance;
							tpwHelper.Date = startDate;
							tpwHelper.Value = value;
							availabilityHelpers.Add(tpwHelper);
						}
					}
				}
			});
			// Keyed by instance hashcode, so helpers are matched per instance and warehouse; only
			// rows read so far are included.
			var avaLookup = availabilityHelpers.ToLookup(h => h.Article.Hashcode);
			//Determine availabilities per Warehouse
			for (int i = 0; i < (warehouses.Count + 1); i++)
			{
				Models.Storable.Warehouse warehouse = null;
				if (warehouses.Count > i)
				{
					warehouse = warehouses[i];
				}
				foreach (Models.Storable.ArticleSummary articleSummary in articleSummaries)
				{
					// Other management types produce no instance results here.
					if (articleSummary.ManagementType == ArticleManagementType.Instance)
					{
						foreach (Models.Storable.ArticleInstance articleInstance in articleSummary.ArticleInstances)
						{
							TemporaryWarehouseAvailabilityHelper tpwHelper = avaLookup[articleInstance.Hashcode]
								.FirstOrDefault(h => h.Warehouse?.Hashcode == warehouse?.Hashcode);
							if (tpwHelper == null)
							{
								tpwHelper = new TemporaryWarehouseAvailabilityHelper();
								tpwHelper.Warehouse = warehouse;
								tpwHelper.ArticleSummary = articleSummary;
								tpwHelper.Article = articleInstance;
								tpwHelper.Date = startDate;
								availabilityHelpers.Add(tpwHelper);
							}
							//For easier handling here we use the related warehouse storage place
							if(articleInstance.WarehouseStoragePlace?.Warehouse?.Hashcode == warehouse?.Hashcode)
							{
								// Adds one when the instance's storage place lies in this
								// warehouse. In the null pass, an instance without a storage place
								// or warehouse also matches, because both sides are null.
								tpwHelper.Value = tpwHelper.Value + 1;
							}
						}
					}
				}
			}
			return availabilityHelpers;
		}

		/// <summary>
		/// Rewrites both backquoted placeholders to per-user names. Example: user hashcode AB12
		/// with the calc flag gives `temp_incoming_outgoing_v3_ab12_calc`. The cached flag without
		/// calc gives `temp_incoming_outgoing_v3_cached`. The second placeholder never gets the
		/// suffix.
		/// </summary>
		public static string PersonalizeTempTableForCommand(string commandText, bool useCachedValues, bool useCalculatingTable)
		{
			// Text that contains only the second placeholder is returned unchanged, because
			// temp2_incoming_outgoing does not contain the first name.
			if (String.IsNullOrEmpty(commandText) || !commandText.Contains(TEMP_TABLE_NAME))
				return commandText;

			string cmdOrginalTempText = "`" + TEMP_TABLE_NAME + "`";
			string cmdBackupTempText = "`" + TEMP_TABLE2_NAME + "`";
			// Needs a current instance with a current user even when the cached name will replace
			// the hashcode.
			string usernameHashCode = DataCollection.CurrentInstance.CurrentUser.Hashcode;
			usernameHashCode = usernameHashCode.ToLower();
			//Cached tables will not have username hashcode appended
			if (useCachedValues)
				usernameHashCode = "cached";
			string suffix = "";
			if(useCalculatingTable)
				suffix = "_calc";
			string cmdTempText = "`" + TEMP_TABLE_NAME + "_v3_" + usernameHashCode + suffix + "`";
			string cmdTemp2Text = "`" + TEMP_TABLE_NAME + "_v3_" + usernameHashCode + "`"; //Only used to create same temp cache table for Instances or Statistics

			// Only backquoted occurrences are replaced; the bare name elsewhere in the text stays
			// as it is.
			return commandText.Replace(cmdOrginalTempText, cmdTempText).Replace(cmdBackupTempText, cmdTemp2Text);
		}

		/// <summary>
		/// Takes the latest execution among all non-deleted scheduled tasks whose type string
		/// matches the availability update task; with no such task the result is null. Either way,
		/// the value is stored in the static property.
		/// </summary>
		public static DateTime? GetDateLastAvailabilitiesCalculated()
		{
			DateTime? date = null;
			string taskType = typeof(Controller.STM.Tasks.UpdateArticleAvailabilitiesTask).ToString();
			var availabilityTasks = STMController.GetAllTasks().Where(stm => !stm.IsDeleted && stm.TaskType == taskType).ToList();
			if(availabilityTasks != null && availabilityTasks.Count > 0)
			{
				date = availabilityTasks.Max(t => t.LatestExecution);
			}
			DateLastAvailabilitiesCalculated = date;
			return date;
		}

		/// <summary>
		/// Calculates the minimum Availability for a list of Grouped ArticleSummaryUsageDayAmountHelperParents per Warehouse for the given time period.
		/// Then merges the results with the original grouped ArticleSummaryUsageDayAmountHelperParents to fit them into a StatisticGrid.
		/// </summary>
		public static List<Models.ArticleWarehouseDayAmountHelperParent> GetWarehouseDayAmountHelperParents(DataCollection dataCollection, List<Models.Storable.ArticleSummary> articleSummaries,
			DateTime startDate, DateTime endDate, bool loadArticleInstances, bool useCachedValues, bool negativeAmountsOnly, bool calculateWarehouseAll)
		{
			//Add warehouse empty parents
			List<Models.ArticleWarehouseDayAmountHelperParent> warehouseDayAmountHelperParents = new List<Models.ArticleWarehouseDayAmountHelperParent>();
			// One empty parent is pre-created per summary and known warehouse, so warehouses
			// without matching results still appear in the grid.
			List<Models.Storable.Warehouse> warehouses = dataCollection.Warehouse.ToList();
			foreach (Models.Storable.ArticleSummary articleSummary in articleSummaries)
			{
				foreach (Models.Storable.Warehouse warehouse in warehouses)
				{
					warehouseDayAmountHelperParents.Add(new Models.ArticleWarehouseDayAmountHelperParent()
					{
						Warehouse = warehouse,
						ArticleSummary = articleSummary
					});
				}
			}

			// Rebuilt when a parent is added in the summary loop, because a lookup does not see
			// later list additions.
			var parentsLookup = warehouseDayAmountHelperParents.ToLookup(h => h.ArticleSummary.Hashcode);

			// Inclusive of endDate; an end before the start gives no days and parents with empty
			// lists. Only the read step runs per day, through DataCollection.CurrentInstance, so
			// the table must already hold calculated values.
			for (DateTime currentDate = startDate; currentDate <= endDate; currentDate = currentDate.AddDays(1))
			{
				foreach (TemporaryWarehouseAvailabilityHelper tpwHelper in CalculateAvailabilitiesForWarehouses(DataCollection.CurrentInstance, 
					articleSummaries, warehouses, currentDate, useCachedValues))
				{
					Models.ArticleWarehouseDayAmountHelperParent parent = parentsLookup[tpwHelper.ArticleSummary.Hashcode]
						.FirstOrDefault(h => h.Warehouse?.Hashcode == tpwHelper.Warehouse?.Hashcode);
					// Arises for the no-warehouse slot or an unresolved warehouse; the parent is
					// created on first sight and marked as unknown warehouse.
					if (parent == null)
					{
						parent = new Models.ArticleWarehouseDayAmountHelperParent()
						{
							Warehouse = tpwHelper.Warehouse,
							ArticleSummary = tpwHelper.ArticleSummary
						};
						if(tpwHelper.Warehouse == null)
						{
							parent.IsUnknownWarehouse = true;
						}
						warehouseDayAmountHelperParents.Add(parent);
						parentsLookup = warehouseDayAmountHelperParents.ToLookup(h => h.ArticleSummary.Hashcode);
					}

					// With negativeAmountsOnly, non-negative days are left out but the parent
					// itself stays in the list.
					if(!negativeAmountsOnly || tpwHelper.Value < 0)
					{
						Models.ArticleWarehouseDayAmountHelper warehouseDayAmountHelper = new Models.ArticleWarehouseDayAmountHelper();
						warehouseDayAmountHelper.Date = currentDate;
						warehouseDayAmountHelper.Amount = tpwHelper.Value;
						parent.ArticleSummaryWarehouseDayAmountHelpers.Add(warehouseDayAmountHelper);
					}
				}

				if(loadArticleInstances)
				{
					// Instance results go into the separate instance helper list of the matching
					// parent.
					foreach (TemporaryWarehouseAvailabilityHelper tpwHelper in CalculateInstanceAvailabilitiesForWarehouse(DataCollection.CurrentInstance,
					articleSummaries, warehouses, currentDate, useCachedValues))
					{
						Models.ArticleWarehouseDayAmountHelperParent parent = parentsLookup[tpwHelper.ArticleSummary.Hashcode]
							.FirstOrDefault(h => h.Warehouse?.Hashcode == tpwHelper.Warehouse?.Hashcode);
						if (parent == null)
						{
							parent = new Models.ArticleWarehouseDayAmountHelperParent()
							{
								Warehouse = tpwHelper.Warehouse,
								ArticleSummary = tpwHelper.ArticleSummary
							};
							warehouseDayAmountHelperParents.Add(parent);
						}

						if (!negativeAmountsOnly || tpwHelper.Value < 0)
						{
							Models.ArticleInstanceWarehouseDayAmountHelper warehouseDayAmountHelper = new Models.ArticleInstanceWarehouseDayAmountHelper();
							warehouseDayAmountHelper.Article = tpwHelper.Article;
							warehouseDayAmountHelper.Amount = tpwHelper.Value;
							warehouseDayAmountHelper.Date = currentDate;
							parent.ArticleInstanceWarehouseDayAmountHelpers.Add(warehouseDayAmountHelper);
						}
					}
				}
			}

			// Totals come from the parents found in the lookup for each summary, including any
			// unknown-warehouse parent. Example: W0 at 4 and W1 at -1 on a day give 3.
			if(calculateWarehouseAll) //Sum up all amounts for all warehouses combined and add them as an extra entry in front.
			{
				foreach (Models.Storable.ArticleSummary articleSummary in articleSummaries)
				{
					var allWarehousesParent = new Models.ArticleWarehouseDayAmountHelperParent();
					allWarehousesParent.IsAllWarehousesEntry = true;
					allWarehousesParent.ArticleSummary = articleSummary;
					var helpers = parentsLookup[articleSummary.Hashcode];
					foreach (var helperGroup in helpers.SelectMany(s => s.ArticleSummaryWarehouseDayAmountHelpers).GroupBy(h => h.Date))
					{
						var helper = new Models.ArticleWarehouseDayAmountHelper();
						helper.Date = helperGroup.Key;
						helper.Amount = helperGroup.Sum(d => d.Amount);
						allWarehousesParent.ArticleSummaryWarehouseDayAmountHelpers.Add(helper);
					}
					// Grouped by instance and date together, so each instance gets one summed
					// entry per day.
					foreach (var helperGroup in helpers.SelectMany(s => s.ArticleInstanceWarehouseDayAmountHelpers).GroupBy(h => new Tuple<Models.Storable.ArticleInstance, DateTime>(h.Article, h.Date)))
					{
						var helper = new Models.ArticleInstanceWarehouseDayAmountHelper();
						helper.Article = helperGroup.Key.Item1;
						helper.Date = helperGroup.Key.Item2;
						helper.Amount = helperGroup.Sum(d => d.Amount);
						allWarehousesParent.ArticleInstanceWarehouseDayAmountHelpers.Add(helper);
					}
					// Inserting at position 0 for each summary puts the last summary's total
					// first. Summaries A and B give B's total, then A's, then the warehouse
					// parents.
					warehouseDayAmountHelperParents.Insert(0, allWarehousesParent);
				}
			}

			return warehouseDayAmountHelperParents;
		}
	}
}
