using IxriNo.Core.Models;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Filter
{
	/// <summary>
	/// Builds one SQL query from the chosen criteria, then applies availability, checkup and
	/// storage place filters in memory.
	/// </summary>
	public class ArticleSqlFilter
	{
		/// <summary>
		/// Extensive filter for searching article instances.
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="text">Filter text, searched in names, codes, suppliers and property values</param>
		/// <param name="articleNumber">Exact match on scan code, article number or barcode</param>
		/// <param name="scanCode">Exact match on scan code, article number, barcode or client override barcode</param>
		/// <param name="articleGroup">Restricts to this group and all of its children</param>
		/// <param name="articleTypes">Restricts to these article types, unless Undefined is included</param>
		/// <param name="articleVariation">Restricts to this article variation</param>
		/// <param name="workingDays">Days used for the availability and checkup filter</param>
		/// <param name="availableStatus">Availability filter applied for the working days</param>
		/// <param name="hideArchived">Excludes archived instances</param>
		/// <param name="hideChecked">Excludes checked summaries</param>
		/// <param name="limitForDeviceCheckArticles">Restricts to articles with a due device check</param>
		/// <param name="limit">Maximum count of results, 0 for no limit</param>
		/// <param name="trade">Restricts to this trade</param>
		/// <param name="articleSelectionGroup">When set, its filter settings and article summaries are combined with the regular filter.
		/// The ArticleSelectionGroup contains: FilterText, ArticleGroup, ScanCode, TradeHashcode and ArticleSummaries.</param>
		/// <param name="resultCount">Count of results found</param>
		/// <param name="clients">Clients to restrict to; defaults to the clients of the current user</param>
		/// <param name="warehouseStoragePlaces">Restricts to these storage places</param>
		/// <returns></returns>
		public static List<ArticleInstance> Filter(
			DataCollection dataCollection,
			string text,
			string articleNumber,
			string scanCode,
			ArticleGroup articleGroup,
			List<ArticleType> articleTypes,
			ArticleVariation articleVariation,
			List<WorkingDay> workingDays,
			AvailableStatus availableStatus,
			bool hideArchived,
			bool hideChecked,
			bool limitForDeviceCheckArticles,
			int limit,
			Trade trade,
			ArticleSelectionGroup articleSelectionGroup,
			out int resultCount,
			List<Client> clients = null,
			List<WarehouseStoragePlace> warehouseStoragePlaces = null )
		{
			List<ArticleInstance> instances = new List<ArticleInstance>();

			// A null or empty client list falls back to the clients of the current user, so the
			// inner filter always gets a non-null list.
			if( clients == null || !clients.Any() )
			{
				clients = ClientController.GetClientsByPersonUser( dataCollection.CurrentUser );
			}

			// With a selection group the result is the intersection of two searches: the group's
			// own criteria plus its summaries, and the caller's regular criteria.
			if( articleSelectionGroup != null )
			{
				List<ArticleInstance> unfilteredRegularFilterResult = new List<ArticleInstance>();

				// First search according to the ArticleSelectionGroup data, for example eg. FilterText, ArticleGroup, ScanCode, TradeHashcode.
				if( articleSelectionGroup.HasFilterSettings )
				{
					// No limit is passed here, so the intersection is computed over complete
					// result sets.
					unfilteredRegularFilterResult = Filter(
						dataCollection,
						articleSelectionGroup.FilterText,
						null,
						null,
						articleSelectionGroup.ArticleGroup,
						Extensions.SingleObjectToList( articleSelectionGroup.ArticleType ),
						articleSelectionGroup.ArticleVariation,
						workingDays,
						availableStatus,
						hideArchived,
						hideChecked,
						limitForDeviceCheckArticles,
						0,
						articleSelectionGroup.Trade,
						clients,
						out resultCount,
						warehouseStoragePlaces );
				}

				// Then search in the ArticleSummaries of the ArticleSelectionGroup.
				if( articleSelectionGroup.ArticleSummaries != null && articleSelectionGroup.ArticleSummaries.Count > 0 )
				{
					// The hashcode set keeps instances from the group's summaries from being added
					// twice when the settings search already found them.
					HashSet<string> unfilteredRegularFilterArticleHashcode = unfilteredRegularFilterResult.Select( a => a.Hashcode ).ToHashSet();

					List<string> articleStringHashcodes = articleSelectionGroup
						.ArticleSummaries
						.Select( s => s.Hashcode )
						.ToList();

					foreach( var item in dataCollection.ArticleSummaries[ articleStringHashcodes ] )
					{
						if( item != null && item.ArticleInstances != null )
						{
							foreach( var articleInstance in item.ArticleInstances )
							{
								if( !unfilteredRegularFilterArticleHashcode.Contains( articleInstance.Hashcode ) )
								{
									unfilteredRegularFilterResult.Add( articleInstance );
									unfilteredRegularFilterArticleHashcode.Add( articleInstance.Hashcode );
								}
							}
						}
					}
				}

				// This search also runs without a limit, and article number and scan code are
				// dropped from it.
				var regularFilterResult = Filter(
					dataCollection,
					text,
					null,
					null,
					articleGroup,
					articleTypes,
					articleVariation,
					workingDays,
					availableStatus,
					hideArchived,
					hideChecked,
					limitForDeviceCheckArticles,
					0,
					trade,
					clients,
					out resultCount,
					warehouseStoragePlaces );

				HashSet<string> regularFilterArticleHashcodes = regularFilterResult.Select( a => a.Hashcode ).ToHashSet();

				instances = unfilteredRegularFilterResult
					.Where( s =>  regularFilterArticleHashcodes.Contains( s.Hashcode ) )
					.ToList();

				// The count is taken after the intersection, replacing the count set by either
				// inner search.
				resultCount = instances.Count;
			}
			else
			{
				instances = Filter(
					dataCollection,
					text,
					articleNumber,
					scanCode,
					articleGroup,
					articleTypes,
					articleVariation,
					workingDays,
					availableStatus,
					hideArchived,
					hideChecked,
					limitForDeviceCheckArticles,
					limit,
					trade,
					clients,
					out resultCount,
					warehouseStoragePlaces );
			}

			return instances;
		}

		/// <summary>
		/// Performs the actual search for article instances in the database.
		/// </summary>
		/// <param name="dataCollection"></param>
		/// <param name="text">Filter text, searched in names, codes, suppliers and property values</param>
		/// <param name="articleNumber">Exact match on scan code, article number or barcode</param>
		/// <param name="scanCode">Exact match on scan code, article number, barcode or client override barcode</param>
		/// <param name="articleGroup">Restricts to this group and all of its children</param>
		/// <param name="articleTypes">Restricts to these article types, unless Undefined is included</param>
		/// <param name="articleVariation">Restricts to this article variation</param>
		/// <param name="workingDays">Days used for the availability and checkup filter</param>
		/// <param name="availableStatus">Availability filter applied for the working days</param>
		/// <param name="hideArchived">Excludes archived instances</param>
		/// <param name="hideChecked">Excludes checked summaries</param>
		/// <param name="limitForDeviceCheckArticles">Restricts to articles with a due device check</param>
		/// <param name="limit">Maximum count of results, 0 for no limit</param>
		/// <param name="trade">Restricts to this trade</param>
		/// <param name="resultCount">Count of results found</param>
		/// <param name="clients">Clients to restrict to</param>
		/// <param name="warehouseStoragePlaces">Restricts to these storage places</param>
		/// <returns></returns>
		private static List<ArticleInstance> Filter(
			DataCollection dataCollection,
			string text,
			string articleNumber,
			string scanCode,
			ArticleGroup articleGroup,
			List<ArticleType> articleTypes,
			ArticleVariation articleVariation,
			List<WorkingDay> workingDays,
			AvailableStatus availableStatus,
			bool hideArchived,
			bool hideChecked,
			bool limitForDeviceCheckArticles,
			int limit,
			Trade trade,
			List<Client> clients,
			out int resultCount,
			List<WarehouseStoragePlace> warehouseStoragePlaces = null )
		{
			List<ArticleInstance> result = null;
			resultCount = 0;
			// Clients is never null when called from the public method, so this shortcut only
			// applies to callers that pass null themselves.
			if( string.IsNullOrEmpty( text ) &&
				string.IsNullOrEmpty( articleNumber ) &&
				 string.IsNullOrEmpty( scanCode ) &&
				 articleGroup == null &&
				( articleTypes == null || articleTypes.Count == 0 ) &&
				 articleVariation == null &&
				 workingDays == null &&
				 availableStatus == null &&
				 !hideArchived &&
				 !hideChecked &&
				 limit == 0 &&
				 trade == null &&
				 clients == null )
			{
				// No filter at all, just pass all elements
				resultCount = dataCollection.ArticleInstances.Count;
				result = dataCollection.ArticleInstances.ToList();
			}
			if( result == null )
			{
				HashSet<string> hashcodesResult = new HashSet<string>();

				// The query is assembled from parts: sql1 matches instance and summary fields,
				// sql2 matches property values, sql3 matches client override barcodes, and sql4
				// holds the shared conditions added to sql1 and sql2.
				dataCollection.Client.QueueDbCommand( string.Empty, ( IDbCommand command ) =>
				{
					StringBuilder sql = new StringBuilder();
					StringBuilder sql1 = new StringBuilder();
					StringBuilder sql2 = new StringBuilder();
					StringBuilder sql3 = new StringBuilder();
					StringBuilder sql4 = new StringBuilder();

					// DISTINCT over the union is needed because the left joins on texts, scan
					// codes and supplies can return one instance several times.
					sql.AppendLine( "SELECT DISTINCT tbl.Hashcode FROM (" );

					sql1.AppendLine( "SELECT a.Hashcode, summary.Name" );
					sql1.AppendLine( "FROM articleinstances a" );
					sql1.AppendLine( "INNER JOIN articlesummaries summary ON summary.Hashcode = a.SummaryHashcode" );
					sql1.AppendLine( "LEFT JOIN articlesummarytexts t ON t.OwnerHashcode = summary.Hashcode AND t.IsDeleted = 0" );
					sql1.AppendLine( "LEFT JOIN scancodes sc ON sc.OwnerHashcode = a.Hashcode AND sc.IsDeleted = 0" );
					sql1.AppendLine( "LEFT JOIN supplies su ON su.ArticleHashcode = summary.Hashcode AND su.Deleted = 0" );
					sql1.AppendLine( "LEFT JOIN person p ON p.Hashcode = su.SupplierHashcode AND p.Deleted = 0" );

					sql2.AppendLine( "SELECT a.Hashcode, summary.Name" );
					sql2.AppendLine( "FROM sys_propertyvalues pv" );
					sql2.AppendLine( "INNER JOIN articleinstances a ON a.Hashcode = pv.OwnerHashcode" );
					sql2.AppendLine( "INNER JOIN articlesummaries summary ON summary.Hashcode = a.SummaryHashcode" );
					sql2.AppendLine( "LEFT JOIN scancodes sc ON sc.OwnerHashcode = a.Hashcode AND sc.IsDeleted = 0" );
					if( limitForDeviceCheckArticles )
					{
						// The same joins go into both sql1 and sql2, because the device check
						// conditions in sql4 refer to dct and dca in both.
						string sqlToAppend = $@"INNER JOIN articlesummarydevicechecktemplates dct
                                ON summary.Hashcode = dct.ArticleSummaryHashcode
                            LEFT JOIN devicecheckprotocolarticles dca
                                ON dca.ArticleHashcode = a.Hashcode
                                AND dca.ArticleSummaryDeviceCheckTemplateHashcode = dct.Hashcode
                                AND dca.Created = ( SELECT MAX( dca2.Created ) FROM devicecheckprotocolarticles dca2
                                    WHERE dca2.ArticleHashcode = a.Hashcode
                                    AND dca2.ArticleSummaryDeviceCheckTemplateHashcode = dct.Hashcode )";
						sql1.AppendLine( sqlToAppend );
						sql2.AppendLine( sqlToAppend );
					}
					sql2.AppendLine( "WHERE a.IsDeleted = 0 AND pv.Deleted = 0" );
					// "@num" is only added for numeric text, yet sql2 always uses it; sql2 is only
					// put into the query when text is given.
					sql2.AppendLine( "AND ( pv.ValueText LIKE @name OR ( @num IS NOT NULL AND ( pv.ValueDecimal = @num OR pv.ValueInteger = @num ) ) )" );

					sql1.AppendLine( "WHERE a.IsDeleted = 0" );

					if( !string.IsNullOrEmpty( text ) )
					{
						sql1.Append( "AND (" );
						sql1.AppendLine( "t.Name LIKE @name OR summary.Barcode LIKE @name OR summary.Addition LIKE @name OR summary.Addition2 LIKE @name OR summary.Addition3 LIKE @name OR summary.Details LIKE @name OR t.Info LIKE @name OR t.Info2 LIKE @name OR t.Info3 LIKE @name " );
						sql1.AppendLine( "OR summary.Manufacturer LIKE @name OR summary.ManufacturerName LIKE @name OR t.ShortName LIKE @name" );
						sql1.AppendLine( "OR a.SerialNumber LIKE @name OR a.ArticleNumber LIKE @name OR sc.Code LIKE @name" );
						sql1.AppendLine( "OR su.ExternalArticleNumber LIKE @name OR su.ExternalName LIKE @name" );
						sql1.AppendLine( "OR p.Company LIKE @name OR p.Firstname LIKE @name OR p.Lastname LIKE @name" );
						sql1.AppendLine( ")" );
						command.Parameters.Add( dataCollection.Client.CreateParameter( "@name", "%" + text + "%" ) );
						// Optimization: special treatment for pure numbers!
						if( decimal.TryParse( text, out decimal num ) )
						{
							// Numeric text also matches decimal and integer property values
							// exactly, in addition to the LIKE match.
							command.Parameters.Add( dataCollection.Client.CreateParameter( "@num", num ) );
						}
					}
					if( !string.IsNullOrEmpty( articleNumber ) )
					{
						sql4.AppendLine( "AND ( sc.Code = @articleNumber OR a.ArticleNumber = @articleNumber OR summary.Barcode = @articleNumber )" );
						command.Parameters.Add( dataCollection.Client.CreateParameter( "@articleNumber", articleNumber ) );
					}
					if( !string.IsNullOrEmpty( scanCode ) )
					{
						sql4.AppendLine( "AND ( sc.Code = @scanCode OR a.ArticleNumber = @scanCode OR summary.Barcode = @scanCode )" );
						command.Parameters.Add( dataCollection.Client.CreateParameter( "@scanCode", scanCode ) );
						if( clients != null && clients.Count > 0 )
						{
							// Override barcodes are searched per client; these rows are added by
							// UNION and so skip the sql4 conditions such as group, trade and
							// archive.
							sql3.AppendLine( "SELECT a.Hashcode, summary.Name FROM articlesummaryclientoverrides o" );
							sql3.AppendLine( "INNER JOIN articleinstances a ON a.SummaryHashcode = o.ArticleSummaryHashcode" );
							sql3.AppendLine( "INNER JOIN articlesummaries summary ON summary.Hashcode = a.SummaryHashcode" );
							sql3.AppendLine( "WHERE a.IsDeleted = 0 AND o.IsDeleted = 0" );
							var overrideClientParameters = new List<String>();
							for( int index = 0; index < clients.Count; index++ )
							{
								string name = $"@overrideClientHashcode{index}";
								overrideClientParameters.Add( name );
								command.Parameters.Add( dataCollection.Client.CreateParameter( name, clients[ index ].Hashcode ) );
							}
							sql3.AppendLine( "AND o.ClientHashcode IN(" + String.Join( ",", overrideClientParameters ) + ") AND o.Barcode = @scanCode" );
						}
					}
					if( clients != null )
					{
						if( clients.Count( a => a != null ) > 0 )
						{
							// Instances with no owning client stay visible to every client as well
							// as those owned by a listed client.
							sql4.Append( " AND ( a.OwningClientHashcode IS NULL OR a.OwningClientHashcode = '' OR " );
							for( int index = 0; index < clients.Count; index++ )
							{
								if( clients[ index ] != null )
								{
									string name = $"@clientHashcode{index}";
									sql4.Append( $" a.OwningClientHashcode = {name}" );
									command.Parameters.Add( dataCollection.Client.CreateParameter( name, clients[ index ].Hashcode ) );
									// The separator is added only when a non-null client follows.
									if( clients.Skip( index + 1 ).Any( c => c != null ) ) //if it not the last client in the list, append additional text
									{
										sql4.Append( " OR " );
									}
								}
							}
							sql4.Append( " ) " ); // Closes "AND (" statement of clients
						}
					}
					if( articleGroup != null )
					{
						sql4.Append( "AND summary.ArticleGroupHashcode IN (" );

						// The group itself is added to its children so articles filed directly
						// under it also match.
						var allArticleGroups = BaseArticleGroupController.GetAllChildrenOfGroup( articleGroup );
						// add itself, because the current article group must be participating
						allArticleGroups.Add( articleGroup );

						var tempList = new List<String>();
						int groupIndex = 0;
						foreach( var item in allArticleGroups )
						{
							string name = $"@articleGroupHashcode{groupIndex++}";
							tempList.Add( name );
							command.Parameters.Add( dataCollection.Client.CreateParameter( name, item.Hashcode ) );
						}
						sql4.Append( String.Join( ",", tempList ) );
						sql4.AppendLine( ")" );
					}
					if( trade != null )
					{
						sql4.AppendLine( "AND summary.TradeHashcode = @tradeHashcode" );
						command.Parameters.Add( dataCollection.Client.CreateParameter( "@tradeHashcode", trade.Hashcode ) );
					}
					if( articleTypes != null && articleTypes.Count > 0 )
					{
						// Undefined in the list means any type, so no type condition is added.
						if( !articleTypes.Contains( ArticleType.Undefined ) )
						{
							sql4.Append( "AND summary.ArticleType IN (" );
							// Numeric type values are written straight into the SQL text rather
							// than passed as parameters.
							sql4.Append( string.Join( ", ", articleTypes.Select( t => t.NumericValue ) ) );
							sql4.AppendLine( ")" );
						}
					}
					if( articleVariation != null )
					{
						sql4.AppendLine( "AND summary.ArticleVariation = @articleVariation" );
						command.Parameters.Add( dataCollection.Client.CreateParameter( "@articleVariation", articleVariation.NumericValue ) );
					}
					if( hideArchived )
					{
						sql4.AppendLine( "AND a.IsArchived = 0" );
					}
					if( hideChecked )
					{
						sql4.AppendLine( "AND summary.IsChecked = 0" );
					}
					if( limitForDeviceCheckArticles )
					{
						sql4.AppendLine( "AND dct.IsDeleted = 0" );
						// A device check is due when it has never been recorded or when its last
						// record plus interval minus offset days is today or earlier: created on
						// the 1st, interval 30, offset 5, due from the 26th.
						sql4.AppendLine( "AND ( dca.Hashcode IS NULL OR DATE_ADD( DATE(dca.Created), INTERVAL dct.IntervalDays - dct.IntervalDaysOffset DAY ) <= DATE(NOW()) )" );
					}
					sql1.AppendLine( sql4.ToString() );
					sql2.AppendLine( sql4.ToString() );

					// select text
					sql.AppendLine( sql1.ToString() );
					if( !string.IsNullOrEmpty( text ) && ( sql2.Length > 0 ) )
					{
						// instances per property value
						sql.AppendLine( "UNION" );
						sql.AppendLine( sql2.ToString() );
					}
					if( !string.IsNullOrEmpty( scanCode ) )
					{
						if( sql3.Length > 0 )
						{
							// instances per client override
							sql.AppendLine( "UNION" );
							sql.AppendLine( sql3.ToString() );
						}
					}

					sql.AppendLine( ") AS tbl" );

					// The limit is applied after the union, ordered by summary name, so it limits
					// distinct instances.
					if( limit > 0 )
					{
						// pass results with limit and order
						sql.AppendLine( "ORDER BY tbl.Name ASC" );
						// The limit is written into the SQL text; with 0 or less no limit is set.
						sql.Append( $" LIMIT {limit}" );
					}

					command.CommandText = sql.ToString();
					using( IDataReader reader = command.ExecuteReader() )
					{
						while( reader.Read() )
						{
							hashcodesResult.Add( reader.ToString( "Hashcode" ) );
						}
					}
				} );

				result = dataCollection.ArticleInstances[ hashcodesResult ];
				// Restriction by date, if any
				if( workingDays != null )
				{
					// Without a status, working days still restrict the result to available
					// articles.
					if( availableStatus == null || availableStatus.Value == "AVAILABLE" )
					{
						result = DisposalController.GetAvailableArticles( dataCollection.Configuration, dataCollection.Client, result, workingDays, BookedSearchStatus.Both );
					}
				}
				// For "NOT_AVAILABLE" the available articles for the working days are removed,
				// leaving those booked.
				if( workingDays != null && availableStatus != null && availableStatus.Value == "NOT_AVAILABLE" )
				{
					List<ArticleInstance> bookedArticles = DisposalController.GetAvailableArticles( dataCollection.Configuration, dataCollection.Client, result, workingDays, BookedSearchStatus.Both );
					foreach( var bookedArticle in bookedArticles )
					{
						result.Remove( bookedArticle );
					}
				}

				// For "NEXT_CHECKUP" the working days only give a date range; the earliest and
				// latest days form an inclusive range on the next checkup date.
				if( workingDays != null && availableStatus != null && availableStatus.Value == "NEXT_CHECKUP" && workingDays.Count() >= 1 )
				{
					DateTime start = workingDays.OrderBy( wd => wd.Date ).First().Date;
					DateTime end = workingDays.OrderBy( wd => wd.Date ).Last().Date;

					result = result.Where( art => ( art.NextCheckupDate >= start && art.NextCheckupDate <= end ) ).ToList();
				}

				if( warehouseStoragePlaces != null && warehouseStoragePlaces.Count > 0 )
				{
					result = result.Where( art => warehouseStoragePlaces.Contains( art.WarehouseStoragePlace ) ).ToList();
				}
				// The count comes from the SQL hits, before availability, checkup and storage
				// filters, so it can be larger than the returned list.
				resultCount = hashcodesResult.Count;
			}

			// Hidden absence placeholders are removed on both paths, including the unfiltered
			// shortcut, and the count is reduced to match.
			int removedArticleCount = RemoveArticlesToHide( ref result );

			resultCount -= removedArticleCount;

			return result;
		}

		/// <summary>
		/// Removes the articles not suitable to show from search results (like regulating absence)
		/// </summary>
		/// <param name="articles">Reference to result var in the SQL search query method</param>
		/// <returns>Count of removed articles</returns>
		private static int RemoveArticlesToHide( ref List<ArticleInstance> articles )
		{
			int removedArticles = 0;
			if( articles != null )
			{
				// Only summaries that are not visible and have the configured absence name are
				// removed; a visible summary with that name stays.
				removedArticles = articles.RemoveAll(
					a => a.Summary != null &&
					a.Summary.IsNotVisible &&
					a.Summary.Name == Configuration.ABSENCE_ARTICLE_NAME );
			}
			return removedArticles;
		}
	}
}
