/*
 * Builds one Excel workbook per day listing the orders whose working period covers that day,
 * grouped by production type, with each order's customer, delivery and article positions. The
 * public Export walks through the requested days. For each day it runs one SQL query bound to that
 * day and turns the flat rows into a day → group → process → article tree through the Augment
 * methods. If the day has at least one group, it lays the tree out row by row on a single
 * worksheet and saves it as an .xlsx file in the given folder. The layout methods share only a
 * running row counter that each returns to its caller, so they must be called in the order the
 * private Export uses. The connection, query parameters and footer translations all come from
 * DataCollection.CurrentInstance.
 */
namespace IxriNo.DataWarehouse.Controller.Export.TechnicianArticleDeployment
{
	using IxriNo.Core.Storing.Controller;
	using OfficeOpenXml;
	using OfficeOpenXml.Style;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Linq;

	/// <summary>
	/// All members are static and the class has no fields, so each call works only on its arguments
	/// and on DataCollection.CurrentInstance.
	/// </summary>
	public class TechnicianArticleDeploymentExportController
	{
		/// <summary>
		/// Writes one file per day in the range that has data; days whose query returns no rows
		/// produce no group and therefore no file.
		/// </summary>
		public static void Export(String filePath, DateTime start, DateTime end)
		{
			List<DateTime> dates = new List<DateTime>();

			// The comparison includes the time of day, and every generated date keeps start's
			// time. If start is 10:00 and end is two days later at 08:00, only two dates are
			// produced, because the third would be later than end.
			if ( start < end )
			{
				for ( DateTime date = start ; date <= end ; date = date.AddDays( 1 ) )
				{
					dates.Add( date );
				}
			}
			else
			{
				// When start equals or is after end, only start is exported and end is ignored.
				dates.Add( start );
			}

			foreach ( DateTime date in dates )
			{
				// The query is run again for every date, so a range of seven days means seven
				// separate round trips to the database.
				List<TechnicianArticleDeploymentExportDatabaseModel> selectionResultHelpers = SelectDataFromDatabase( date );
				// The returned list always holds exactly one day, built by
				// AugmentTechnicianArticleDeploymentDays.
				List<TechnicianArticleDeploymentDay> technicianArticleDeploymentDays = GetTechnicianArticleDeploymentDays( selectionResultHelpers, date );

				foreach ( TechnicianArticleDeploymentDay technicianArticleDeploymentDay in technicianArticleDeploymentDays )
				{
					// Skips days without groups so that no empty workbook is written.
					if ( technicianArticleDeploymentDay.TechnicianArticleDeploymentGroups != null && technicianArticleDeploymentDay.TechnicianArticleDeploymentGroups.Count > 0 )
					{
						Export( filePath, technicianArticleDeploymentDay );
					}
				}
			}
		}

		/// <summary>
		/// Appends to the given group one process whose fields are all fixed literals, plus two
		/// articles: Amount 1 with unit "Tag" and Amount 7 with unit "Std.". Nothing from the
		/// database is used.
		/// </summary>
		private static void AddProcessIncludingArticlesToGroup(TechnicianArticleDeploymentGroup mockGroup)
		{
			TechnicianArticleDeploymentProcess technicianArticleDeploymentProcess = new TechnicianArticleDeploymentProcess();
			mockGroup.TechnicianArticleDeploymentProcesses.Add( technicianArticleDeploymentProcess );
			// These times are plain "HH:mm" strings, unlike the "dd.MM. HH:mm" text that
			// AugmentProcesses builds from real rows.
			technicianArticleDeploymentProcess.StartTime = "07:30";
			technicianArticleDeploymentProcess.EndTime = "19:30";
			technicianArticleDeploymentProcess.EventName = "Air Hockey in Garmisch-Partenkirchen";
			technicianArticleDeploymentProcess.Identifier = "AB000000";
			technicianArticleDeploymentProcess.CustomerCompany = "Beispielfirma GmbH & Co. KG";
			technicianArticleDeploymentProcess.CustomerContact = "Max Mustermann";
			technicianArticleDeploymentProcess.CustomerPhone = "01234 000 000 0";
			technicianArticleDeploymentProcess.CustomerStreet = "Musterstr. 1";
			technicianArticleDeploymentProcess.CustomerZipcode = "12345";
			technicianArticleDeploymentProcess.CustomerCity = "Musterstadt";
			technicianArticleDeploymentProcess.DeliveryCompany = "Beispielfirma Sommerfest";
			technicianArticleDeploymentProcess.DeliveryContact = "Person vor Ort";
			technicianArticleDeploymentProcess.DeliveryPhone = "0151 00000000";
			technicianArticleDeploymentProcess.DeliveryStreet = "An der Bundesstraße 7";
			technicianArticleDeploymentProcess.DeliveryZipcode = "00000";
			technicianArticleDeploymentProcess.DeliveryCity = "Sonderort";
			technicianArticleDeploymentProcess.Comment = "Kommentar 1";
			technicianArticleDeploymentProcess.Comment2 = "Kommentar 2";
			technicianArticleDeploymentProcess.Comment3 = "Kommentar 3";
			technicianArticleDeploymentProcess.Agent = "Erika Musterfrau";

			TechnicianArticleDeploymentArticle technicianArticleDeploymentArticle = new TechnicianArticleDeploymentArticle();
			technicianArticleDeploymentProcess.TechnicianArticleDeploymentArticles.Add( technicianArticleDeploymentArticle );
			technicianArticleDeploymentArticle.Amount = 1m;
			technicianArticleDeploymentArticle.Unit = "Tag";
			technicianArticleDeploymentArticle.Article = "Air Hockey";
			technicianArticleDeploymentArticle.Person = "Techniker";

			technicianArticleDeploymentArticle = new TechnicianArticleDeploymentArticle();
			technicianArticleDeploymentProcess.TechnicianArticleDeploymentArticles.Add( technicianArticleDeploymentArticle );
			technicianArticleDeploymentArticle.Amount = 7;
			technicianArticleDeploymentArticle.Unit = "Std.";
			technicianArticleDeploymentArticle.Article = "Kinderschminkaktion";
			technicianArticleDeploymentArticle.Person = "Extern";
		}

		/// <summary>
		/// Returns one model per article position of a non-cancelled order whose first-to-last
		/// working day span, compared by date only, contains the given day. Only the date part of
		/// start matters, because it is reduced to midnight before binding and the SQL also wraps
		/// it in DATE().
		/// </summary>
		private static List<TechnicianArticleDeploymentExportDatabaseModel> SelectDataFromDatabase(DateTime start)
		{
			var result = new List<TechnicianArticleDeploymentExportDatabaseModel>();

			// Agent, customer and delivery fields come from correlated subqueries with LIMIT 1,
			// each wrapped in IFNULL so a missing copy or address yields ''. AssignedPersons is
			// not wrapped, so GROUP_CONCAT gives NULL when no position article matches. Unit codes
			// 0–51 map to fixed labels and any other code becomes 'Undefiniert'. The NOT (NOT
			// parent IS NULL AND IsCharged = 0) filter keeps every top-level position but keeps a
			// child position only if it is charged. Rows come back ordered by order identifier,
			// then position number, then text.
			var query = "" +
				"SELECT " +
				"	" +
				"	p.ProductionTypePrecalculated AS `ProcessProductionType`, " +
				"	p.EventName AS `ProcessEventName`, " +
				"	p.Identifier AS `ProcessIdentifier`, " +
				"	" +
				"	p.FirstWorkingDay AS `ProcessFirstWorkingDay`, " +
				"	p.LastWorkingDay AS `ProcessLastWorkingDay`, " +
				"	" +
				"	IFNULL( ( SELECT pac.Firstname FROM process_agentcopies pac WHERE pac.Hashcode = p.AgentCopyHashcode LIMIT 1 ), '' ) AS `AgentFirstname`, " +
				"	IFNULL( ( SELECT pac.Lastname FROM process_agentcopies pac WHERE pac.Hashcode = p.AgentCopyHashcode LIMIT 1 ), '' ) AS `AgentLastname`, " +
				"	" +
				"	IFNULL( ( SELECT ppc.Company FROM process_personcopies ppc WHERE ppc.SourceHashcode = p.CustomerHashcode LIMIT 1 ), '' ) AS `CustomerCompany`, " +
				"	IFNULL( ( SELECT ppc.Name2 FROM process_personcopies ppc WHERE ppc.SourceHashcode = p.CustomerHashcode LIMIT 1 ), '' ) AS `CustomerName2`, " +
				"	IFNULL( ( SELECT ppc.Tel FROM process_personcopies ppc WHERE ppc.SourceHashcode = p.CustomerHashcode LIMIT 1 ), '' ) AS `CustomerTel`, " +
				"	IFNULL( ( SELECT ppc.Street FROM process_personcopies ppc WHERE ppc.SourceHashcode = p.CustomerHashcode LIMIT 1 ), '' ) AS `CustomerStreet`, " +
				"	IFNULL( ( SELECT ppc.Zipcode FROM process_personcopies ppc WHERE ppc.SourceHashcode = p.CustomerHashcode LIMIT 1 ), '' ) AS `CustomerZipcode`, " +
				"	IFNULL( ( SELECT ppc.City FROM process_personcopies ppc WHERE ppc.SourceHashcode = p.CustomerHashcode LIMIT 1 ), '' ) AS `CustomerCity`, " +
				"	" +
				"	IFNULL( ( SELECT pcc.DeliveryInformation FROM process_personcopies pcc WHERE pcc.Hashcode = p.PersonCopyHashcode LIMIT 1 ), '' ) AS `DeliveryInformation`, " +
				"	" +
				"	IFNULL( ( SELECT ape.Company FROM processalternateshippingaddresses pasa LEFT JOIN person ape ON ape.Hashcode = pasa.AddressHashcode WHERE pasa.ProcessHashcode = p.Hashcode LIMIT 1 ), '' ) AS `DeliveryCompany`, " +
				"	IFNULL( ( SELECT ape.Name2 FROM processalternateshippingaddresses pasa LEFT JOIN person ape ON ape.Hashcode = pasa.AddressHashcode WHERE pasa.ProcessHashcode = p.Hashcode LIMIT 1 ), '' ) AS `DeliveryName2`, " +
				"	IFNULL( ( SELECT ape.Tel FROM processalternateshippingaddresses pasa LEFT JOIN person ape ON ape.Hashcode = pasa.AddressHashcode WHERE pasa.ProcessHashcode = p.Hashcode LIMIT 1 ), '' ) AS `DeliveryTel`, " +
				"	IFNULL( ( SELECT ape.Street FROM processalternateshippingaddresses pasa LEFT JOIN person ape ON ape.Hashcode = pasa.AddressHashcode WHERE pasa.ProcessHashcode = p.Hashcode LIMIT 1 ), '' ) AS `DeliveryStreet`, " +
				"	IFNULL( ( SELECT ape.Zipcode FROM processalternateshippingaddresses pasa LEFT JOIN person ape ON ape.Hashcode = pasa.AddressHashcode WHERE pasa.ProcessHashcode = p.Hashcode LIMIT 1 ), '' ) AS `DeliveryZipcode`, " +
				"	IFNULL( ( SELECT ape.City FROM processalternateshippingaddresses pasa LEFT JOIN person ape ON ape.Hashcode = pasa.AddressHashcode WHERE pasa.ProcessHashcode = p.Hashcode LIMIT 1 ), '' ) AS `DeliveryCity`, " +
				"	" +
				"	p.Comment AS `Comment`, " +
				"	p.Comment2 AS `Comment2`, " +
				"	p.Comment3 AS `Comment3`, " +
				"	" +
				"	pos.ChargedAmount AS `Amount`, " +
				"	CASE " + // Abfrage der hart kodierten Einheiten
				"		WHEN pos.Unit = 0 THEN 'Stck.' " +

				"		WHEN pos.Unit = 1 THEN 'mm' " +
				"		WHEN pos.Unit = 2 THEN 'cm' " +
				"		WHEN pos.Unit = 3 THEN 'm' " +
				"		WHEN pos.Unit = 4 THEN 'km' " +

				"		WHEN pos.Unit = 5 THEN 'mm²' " +
				"		WHEN pos.Unit = 6 THEN 'cm²' " +
				"		WHEN pos.Unit = 7 THEN 'm²' " +
				"		WHEN pos.Unit = 8 THEN 'km²' " +

				"		WHEN pos.Unit = 9 THEN 'mm³' " +
				"		WHEN pos.Unit = 10 THEN 'cm³' " +
				"		WHEN pos.Unit = 11 THEN 'm³' " +
				"		WHEN pos.Unit = 12 THEN 'km³' " +

				"		WHEN pos.Unit = 13 THEN 'ml' " +
				"		WHEN pos.Unit = 14 THEN 'dl' " +
				"		WHEN pos.Unit = 15 THEN 'l' " +

				"		WHEN pos.Unit = 16 THEN 'in' " +
				"		WHEN pos.Unit = 17 THEN 'ft' " +
				"		WHEN pos.Unit = 18 THEN 'yd' " +
				"		WHEN pos.Unit = 19 THEN 'mi' " +

				"		WHEN pos.Unit = 20 THEN 'in²' " +
				"		WHEN pos.Unit = 21 THEN 'ft²' " +
				"		WHEN pos.Unit = 22 THEN 'yd²' " +
				"		WHEN pos.Unit = 23 THEN 'mi²' " +

				"		WHEN pos.Unit = 24 THEN 'in³' " +
				"		WHEN pos.Unit = 25 THEN 'ft³' " +
				"		WHEN pos.Unit = 26 THEN 'yd³' " +
				"		WHEN pos.Unit = 27 THEN 'mi³' " +

				"		WHEN pos.Unit = 28 THEN 'oz' " +
				"		WHEN pos.Unit = 29 THEN 'pt' " +
				"		WHEN pos.Unit = 30 THEN 'qt' " +
				"		WHEN pos.Unit = 31 THEN 'gal' " +
				"		WHEN pos.Unit = 32 THEN 'bbl' " +

				"		WHEN pos.Unit = 33 THEN 'Sek.' " +
				"		WHEN pos.Unit = 34 THEN 'Min.' " +
				"		WHEN pos.Unit = 35 THEN 'Std.' " +
				"		WHEN pos.Unit = 36 THEN 'AE' " +

				"		WHEN pos.Unit = 37 THEN 'Set' " +
				"		WHEN pos.Unit = 38 THEN 'Paar' " +

				"		WHEN pos.Unit = 39 THEN 'Pers.' " +

				"		WHEN pos.Unit = 40 THEN 'bn' " +

				"		WHEN pos.Unit = 41 THEN 'pschl.' " +

				"		WHEN pos.Unit = 42 THEN 'g' " +
				"		WHEN pos.Unit = 43 THEN 'kg' " +
				"		WHEN pos.Unit = 44 THEN 't' " +
				"		WHEN pos.Unit = 45 THEN 'lb' " +

				"		WHEN pos.Unit = 46 THEN 'Tag' " +
				"		WHEN pos.Unit = 47 THEN 'Woche' " +
				"		WHEN pos.Unit = 48 THEN 'Monat' " +
				"		WHEN pos.Unit = 49 THEN 'Jahr' " +
				"		WHEN pos.Unit = 50 THEN 'Interv.' " +

				"		WHEN pos.Unit = 51 THEN 'VPE' " +

				"		ELSE 'Undefiniert' " +
				"	END AS `Unit`, " +
				"	 " +
				"	post.Name AS `Article`, " +
				"	 " +
				"	pos.ParentPositionHashcode AS `ArticleParentHashcode`, " + // Notwendig, um später eine Zuordnung herstellen zu können
				"	pos.ReferenceParentPositionHashcode AS `ReferenceParentPositionHashcode`, " + // Notwendig, um später eine Zuordnung herstellen zu können
				"	pos.FirstWorkingDay AS `PositionFirstWorkingDay`, " +
				"	pos.LastWorkingDay AS `PositionLastWorkingDay`, " +
				"	arts.ArticleType AS `ArticleType`, " +
				"	arts.ArticleVariation AS `ArticleVariation`, " +
				"	( SELECT GROUP_CONCAT( CONCAT( posap.Lastname, ' ', posap.Firstname ) ORDER BY posap.Lastname SEPARATOR ', ' ) FROM positionarticles posa LEFT JOIN articleinstances ai ON posa.ArticleHashcode = ai.Hashcode LEFT JOIN person posap ON posap.Hashcode = ai.SupplierHashcode WHERE posa.PositionHashcode = pos.Hashcode AND ai.IsDeleted = 0 AND posa.Deleted = 0 ) AS `AssignedPersons` " +
				"FROM " +
				"	positions pos " +
				"LEFT JOIN positiontexts post ON " +
				"	pos.Hashcode = post.OwnerHashcode " +
				"LEFT JOIN articlesummaries arts ON " +
				"	pos.AnonymoussummaryArticleHashcode = arts.Hashcode " +
				"LEFT JOIN processes p ON " +
				"	p.Hashcode = pos.ProcessHashcode " +
				"WHERE " +
				"	1=1 " +

				"	AND pos.PositionType = 0 " + // Nur Artikelpositionen
				"	AND pos.IsLastRevision = 1 " +
				"	AND pos.IsPlanningPosition = 0 " +
				"	AND pos.Deleted = 0 " +
				
				"	AND pos.ShowOnPacklist = 1 " +
				"	AND NOT (NOT pos.ParentPositionHashcode IS NULL AND pos.IsCharged = 0) " +

				"	AND ( DATE( @date ) BETWEEN DATE( p.FirstWorkingDay ) AND DATE( p.LastWorkingDay ) ) " +

				"	AND p.ProcessVariation IN ( 2 ) " + // 2 = Auftrag
				"	AND p.IsCancelled = 0 " +
				"	 " +
				" ORDER BY p.Identifier, pos.Pos, post.Name " +
				";" +
				"";

			// Drops the time of day so the bound @date is midnight of the requested day.
			var startOfDay = new DateTime( start.Year, start.Month, start.Day, 0, 0, 0 );
			GetSelectionResultHelperByExecutingQuery( result, query, startOfDay );

			return result;
		}

		/// <summary>
		/// Appends rows to the caller's list instead of returning a new one. Each column name read
		/// here must match an alias in the query, or the read for that column fails.
		/// </summary>
		private static void GetSelectionResultHelperByExecutingQuery(List<TechnicianArticleDeploymentExportDatabaseModel> selectionResultHelpers, String query, DateTime date)
		{
			// Connection, command and reader sit in nested using blocks, so all three are disposed
			// even if reading throws.
			using ( var connection = DataCollection.CurrentInstance.Client.CreateOpenConnection() )
			{
				using ( var command = DataCollection.CurrentInstance.Client.CreateCommand( query, connection ) )
				{
					// The day is passed as a parameter rather than being concatenated into the SQL
					// text.
					command.Parameters.Add( DataCollection.CurrentInstance.Client.CreateParameter( "@date", date ) );
					using ( var reader = command.ExecuteReader() )
					{
						while ( reader.Read() )
						{
							var selectionResultHelper = new TechnicianArticleDeploymentExportDatabaseModel();
							selectionResultHelper.ProcessProductionType = ReaderConversion.ToString( reader, "ProcessProductionType" );
							selectionResultHelper.ProcessEventName = ReaderConversion.ToString( reader, "ProcessEventName" );
							selectionResultHelper.ProcessIdentifier = ReaderConversion.ToString( reader, "ProcessIdentifier" );
							selectionResultHelper.ProcessFirstWorkingDay = ReaderConversion.ToDateTime( reader, "ProcessFirstWorkingDay" );
							selectionResultHelper.ProcessLastWorkingDay = ReaderConversion.ToDateTime( reader, "ProcessLastWorkingDay" );
							selectionResultHelper.AgentFirstname = ReaderConversion.ToString( reader, "AgentFirstname" );
							selectionResultHelper.AgentLastname = ReaderConversion.ToString( reader, "AgentLastname" );
							selectionResultHelper.CustomerCompany = ReaderConversion.ToString( reader, "CustomerCompany" );
							selectionResultHelper.CustomerName2 = ReaderConversion.ToString( reader, "CustomerName2" );
							selectionResultHelper.CustomerTel = ReaderConversion.ToString( reader, "CustomerTel" );
							selectionResultHelper.CustomerStreet = ReaderConversion.ToString( reader, "CustomerStreet" );
							selectionResultHelper.CustomerZipcode = ReaderConversion.ToString( reader, "CustomerZipcode" );
							selectionResultHelper.CustomerCity = ReaderConversion.ToString( reader, "CustomerCity" );
							selectionResultHelper.DeliveryInformation = ReaderConversion.ToString( reader, "DeliveryInformation" );
							selectionResultHelper.DeliveryCompany = ReaderConversion.ToString( reader, "DeliveryCompany" );
							selectionResultHelper.DeliveryName2 = ReaderConversion.ToString( reader, "DeliveryName2" );
							selectionResultHelper.DeliveryTel = ReaderConversion.ToString( reader, "DeliveryTel" );
							selectionResultHelper.DeliveryStreet = ReaderConversion.ToString( reader, "DeliveryStreet" );
							selectionResultHelper.DeliveryZipcode = ReaderConversion.ToString( reader, "DeliveryZipcode" );
							selectionResultHelper.DeliveryCity = ReaderConversion.ToString( reader, "DeliveryCity" );
							selectionResultHelper.Comment = ReaderConversion.ToString( reader, "Comment" );
							selectionResultHelper.Comment2 = ReaderConversion.ToString( reader, "Comment2" );
							selectionResultHelper.Comment3 = ReaderConversion.ToString( reader, "Comment3" );
							// Amount is read as a double here and converted to decimal later in
							// AugmentArticles.
							selectionResultHelper.Amount = ReaderConversion.ToDouble( reader, "Amount" );
							selectionResultHelper.Unit = ReaderConversion.ToString( reader, "Unit" );
							selectionResultHelper.Article = ReaderConversion.ToString( reader, "Article" );
							selectionResultHelper.ArticleParentHashcode = ReaderConversion.ToString( reader, "ArticleParentHashcode" );
							selectionResultHelper.ReferenceParentPositionHashcode = ReaderConversion.ToString( reader, "ReferenceParentPositionHashcode" );
							selectionResultHelper.ArticleType = ReaderConversion.ToInt32( reader, "ArticleType" );
							selectionResultHelper.ArticleVariation = ReaderConversion.ToInt32( reader, "ArticleVariation" );
							// This column can be NULL, as noted at the query, so the value stored
							// depends on how ReaderConversion.ToString handles NULL.
							selectionResultHelper.AssignedPersons = ReaderConversion.ToString( reader, "AssignedPersons" );
							selectionResultHelper.PositionFirstWorkingDay = ReaderConversion.ToDateTime( reader, "PositionFirstWorkingDay" );
							selectionResultHelper.PositionLastWorkingDay = ReaderConversion.ToDateTime( reader, "PositionLastWorkingDay" );

							// Rows are added in the query's sort order, which later decides the
							// order of groups' processes and of articles within a process.
							selectionResultHelpers.Add( selectionResultHelper );
						}
					}
				}
			}
		}

		/// <summary>
		/// Wraps AugmentTechnicianArticleDeploymentDays so that the caller receives a fresh list
		/// containing the single day.
		/// </summary>
		private static List<TechnicianArticleDeploymentDay> GetTechnicianArticleDeploymentDays(List<TechnicianArticleDeploymentExportDatabaseModel> selectionResultHelpers, DateTime date)
		{
			List<TechnicianArticleDeploymentDay> technicianArticleDeploymentDays = new List<TechnicianArticleDeploymentDay>();

			AugmentTechnicianArticleDeploymentDays( selectionResultHelpers, technicianArticleDeploymentDays, date );

			return technicianArticleDeploymentDays;
		}

		/// <summary>
		/// Appends exactly one day to the given list, even when selectionResultHelpers is empty; in
		/// that case the day simply has no groups.
		/// </summary>
		public static void AugmentTechnicianArticleDeploymentDays(List<TechnicianArticleDeploymentExportDatabaseModel> selectionResultHelpers, List<TechnicianArticleDeploymentDay> technicianArticleDeploymentDays, DateTime date)
		{
			// The German culture makes the weekday name in DateFullName German regardless of the
			// machine's culture.
			CultureInfo culture = new CultureInfo( "de-DE" );

			TechnicianArticleDeploymentDay technicianArticleDeploymentDay = new TechnicianArticleDeploymentDay();
			technicianArticleDeploymentDays.Add( technicianArticleDeploymentDay );
			technicianArticleDeploymentDay.Date = date;
			// The format gives a German weekday name, a comma, then a day.month.year date. The
			// same text later becomes both the worksheet name and the sheet's title in cell A1.
			technicianArticleDeploymentDay.DateFullName = date.Date.ToString( "dddd, dd.MM.yyyy", culture );

			AugmentProductionTypes( selectionResultHelpers, technicianArticleDeploymentDay );
		}

		/// <summary>
		/// Creates one group per distinct ComparisonPropertyGroupObject value. Groups are kept in
		/// the order in which each value first appears in the rows.
		/// </summary>
		private static void AugmentProductionTypes(List<TechnicianArticleDeploymentExportDatabaseModel> selectionResultHelpers, TechnicianArticleDeploymentDay day)
		{
			foreach ( var selectionResultHelper in selectionResultHelpers )
			{
				// Matching relies on == between a group's ComparisonProperty and the row's
				// ComparisonPropertyGroupObject; if these never compare equal, every row creates
				// its own group.
				var technicianArticleDeploymentGroup = day.TechnicianArticleDeploymentGroups.FirstOrDefault( tadg => tadg.ComparisonProperty == selectionResultHelper.ComparisonPropertyGroupObject );

				// A group is built completely the first time its key appears, so later rows with
				// the same key are skipped here and handled inside AugmentProcesses.
				if ( technicianArticleDeploymentGroup == null )
				{
					technicianArticleDeploymentGroup = new TechnicianArticleDeploymentGroup();
					day.TechnicianArticleDeploymentGroups.Add( technicianArticleDeploymentGroup );
					technicianArticleDeploymentGroup.ProductionType = selectionResultHelper.ProcessProductionType;

					// All rows are passed, not only the current one, because AugmentProcesses
					// filters out the rows that belong to this group.
					AugmentProcesses( day, selectionResultHelpers, technicianArticleDeploymentGroup );
				}
			}
		}

		/// <summary>
		/// For the given group, creates one process per distinct ComparisonPropertyProcessObject
		/// among the group's rows and fills its header from the first row of that process.
		/// </summary>
		private static void AugmentProcesses(TechnicianArticleDeploymentDay day, List<TechnicianArticleDeploymentExportDatabaseModel> selectionResultHelpers, TechnicianArticleDeploymentGroup productionTypeGroup)
		{
			// Materialised once so that the same filtered list can be reused for every process of
			// the group.
			List<TechnicianArticleDeploymentExportDatabaseModel> selectionResultHelpersForProductionTypeGroup = selectionResultHelpers.Where( srh => srh.ComparisonPropertyGroupObject == productionTypeGroup.ComparisonProperty ).ToList();

			foreach ( TechnicianArticleDeploymentExportDatabaseModel helperForProductionTypeGroup in selectionResultHelpersForProductionTypeGroup )
			{
				// Same first-seen pattern as in AugmentProductionTypes: only the first row of each
				// process builds it, and later rows of that process are skipped.
				TechnicianArticleDeploymentProcess technicianArticleDeploymentProcess = productionTypeGroup.TechnicianArticleDeploymentProcesses.FirstOrDefault( tadp => tadp.ComparisonProperty == helperForProductionTypeGroup.ComparisonPropertyProcessObject );

				if ( technicianArticleDeploymentProcess == null )
				{
					technicianArticleDeploymentProcess = new TechnicianArticleDeploymentProcess();
					productionTypeGroup.TechnicianArticleDeploymentProcesses.Add( technicianArticleDeploymentProcess );
					technicianArticleDeploymentProcess.EventName = helperForProductionTypeGroup.ProcessEventName;
					// The start and end show day.month and time but no year. For a multi-day order
					// they show the order's full span, not the exported day.
					technicianArticleDeploymentProcess.StartTime = helperForProductionTypeGroup.ProcessFirstWorkingDay.ToString( "dd.MM. HH:mm" );
					technicianArticleDeploymentProcess.EndTime = helperForProductionTypeGroup.ProcessLastWorkingDay.ToString( "dd.MM. HH:mm" );
					technicianArticleDeploymentProcess.Identifier = helperForProductionTypeGroup.ProcessIdentifier;
					technicianArticleDeploymentProcess.CustomerCompany = helperForProductionTypeGroup.CustomerCompany;
					technicianArticleDeploymentProcess.CustomerContact = helperForProductionTypeGroup.CustomerName2;
					technicianArticleDeploymentProcess.CustomerPhone = helperForProductionTypeGroup.CustomerTel;
					technicianArticleDeploymentProcess.CustomerStreet = helperForProductionTypeGroup.CustomerStreet;
					technicianArticleDeploymentProcess.CustomerZipcode = helperForProductionTypeGroup.CustomerZipcode;
					technicianArticleDeploymentProcess.CustomerCity = helperForProductionTypeGroup.CustomerCity;
					technicianArticleDeploymentProcess.DeliveryCompany = helperForProductionTypeGroup.DeliveryCompany;
					technicianArticleDeploymentProcess.DeliveryContact = helperForProductionTypeGroup.DeliveryName2;
					technicianArticleDeploymentProcess.DeliveryPhone = helperForProductionTypeGroup.DeliveryTel;
					technicianArticleDeploymentProcess.DeliveryStreet = helperForProductionTypeGroup.DeliveryStreet;
					technicianArticleDeploymentProcess.DeliveryZipcode = helperForProductionTypeGroup.DeliveryZipcode;
					technicianArticleDeploymentProcess.DeliveryCity = helperForProductionTypeGroup.DeliveryCity;
					technicianArticleDeploymentProcess.Comment = helperForProductionTypeGroup.Comment;
					technicianArticleDeploymentProcess.Comment2 = helperForProductionTypeGroup.Comment2;
					technicianArticleDeploymentProcess.Comment3 = helperForProductionTypeGroup.Comment3;
					// When both agent names are empty, as the query's IFNULL fallbacks produce,
					// this yields a single space.
					technicianArticleDeploymentProcess.Agent = String.Format( "{0} {1}", helperForProductionTypeGroup.AgentFirstname, helperForProductionTypeGroup.AgentLastname );
					technicianArticleDeploymentProcess.DeliveryInformation = helperForProductionTypeGroup.DeliveryInformation;

					// Passes only the group's rows, so an order can collect articles only from
					// rows in the same group.
					AugmentArticles( day, selectionResultHelpersForProductionTypeGroup, technicianArticleDeploymentProcess );
				}
			}
		}

		/// <summary>
		/// Adds one article per row of the process whose own position span, compared by date only,
		/// contains the exported day. An order included by its overall span can therefore end up
		/// with no articles.
		/// </summary>
		private static void AugmentArticles(TechnicianArticleDeploymentDay day, List<TechnicianArticleDeploymentExportDatabaseModel> selectionResultHelpers, TechnicianArticleDeploymentProcess process)
		{
			var selectionResultHelpersForProcess = selectionResultHelpers.Where( srh => srh.ComparisonPropertyProcessObject == process.ComparisonProperty ).ToList();
			// Both bounds are inclusive. A position running from the day before to the exported
			// day is kept, while one starting the day after is dropped.
			var relevantSelectionResultHelpers = selectionResultHelpersForProcess.Where( hfp => hfp.PositionLastWorkingDay.Date >= day.Date && hfp.PositionFirstWorkingDay.Date <= day.Date );

			foreach ( var selectionResultHelper in relevantSelectionResultHelpers )
			{
				// Rows are not merged, so two rows describing the same article produce two article
				// lines.
				var technicianArticleDeploymentArticle = new TechnicianArticleDeploymentArticle();
				process.TechnicianArticleDeploymentArticles.Add( technicianArticleDeploymentArticle );
				// Explicit conversion from double to decimal throws OverflowException for NaN,
				// infinity or magnitudes beyond decimal's range.
				technicianArticleDeploymentArticle.Amount = (decimal) selectionResultHelper.Amount;
				technicianArticleDeploymentArticle.Unit = selectionResultHelper.Unit;
				technicianArticleDeploymentArticle.Article = selectionResultHelper.Article;

				// Any position with a parent or a reference parent is indented with an arrow
				// prefix, so "Cable" becomes "---> Cable".
				if ( !String.IsNullOrEmpty( selectionResultHelper.ArticleParentHashcode ) || !String.IsNullOrEmpty( selectionResultHelper.ReferenceParentPositionHashcode ) )
				{
					technicianArticleDeploymentArticle.Article = string.Format( "---> {0}", technicianArticleDeploymentArticle.Article );
				}

				// Only articles of type 3 get the assigned persons; for every other type Person
				// keeps whatever value a new article starts with.
				if ( selectionResultHelper.ArticleType == 3 )
				{
					technicianArticleDeploymentArticle.Person = selectionResultHelper.AssignedPersons;
				}
			}
		}

		/// <summary>
		/// Draws a thin black bottom border under columns A to F of the given row. The callers
		/// ignore the returned range and use this only for the border.
		/// </summary>
		private static ExcelRange CreateRange(ExcelWorksheet worksheet, int row)
		{
			ExcelRange range = worksheet.Cells[ GetFullRow( row ) ];
			range.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
			range.Style.Border.Bottom.Color.SetColor( Color.Black );
			return range;
		}

		/// <summary>
		/// For row 5 this returns "A5:F5", the full width the layout uses.
		/// </summary>
		private static string GetFullRow(int rowCounter)
		{
			return $"A{rowCounter}:F{rowCounter}";
		}

		/// <summary>
		/// GetCell("D", 12) returns "D12".
		/// </summary>
		public static String GetCell(String column, Int32 rowCounter)
		{
			return $"{column}{rowCounter}";
		}

		/// <summary>
		/// Joins two cell addresses into an Excel range such as "A1:B1".
		/// </summary>
		public static String GetRange(String cell1, String cell2)
		{
			return $"{cell1}:{cell2}";
		}

		/// <summary>
		/// Returns a zero-based column index for a one- or two-letter column name and -999 for
		/// anything else.
		/// </summary>
		public static Int32 GetLetterIndex(String input)
		{
			Int32 index = -999;

			if ( !String.IsNullOrEmpty( input ) && input.Length == 1 )
			{
				// Subtracting 65, the code of 'A', maps 'A' to 0 and 'F' to 5; lower case is
				// upper-cased first.
				index = Char.ToUpper( input[0] ) - 65;
			}
			else if ( !String.IsNullOrEmpty( input ) && input.Length == 2 )
			{
				// Only the second letter is used and 26 is added, so "AA" gives 26 and "AZ" gives
				// 51, whatever the first letter is.
				index = Char.ToUpper( input[1] ) - 65;
				index += 26;
			}

			return index;
		}

		/// <summary>
		/// Autofits A and F. Columns B–D are autofitted when the flag is true and otherwise set to
		/// a fixed width of 27.86. E is autofitted up to a width of 60 and wraps longer text.
		/// </summary>
		public static void FitColumns(ExcelWorksheet worksheet, bool autofiltColumnB)
		{
			worksheet.Cells[ "A:A" ].AutoFitColumns();

			if ( autofiltColumnB )
			{
				worksheet.Cells[ "B:B" ].AutoFitColumns();
				worksheet.Cells[ "C:C" ].AutoFitColumns();
				worksheet.Cells[ "D:D" ].AutoFitColumns();
			}
			else
			{
				// The private Export passes false, so customer, delivery and comment columns keep
				// this fixed width instead of growing with long addresses.
				worksheet.Column( 2 ).Width = 27.86;
				worksheet.Column( 3 ).Width = 27.86;
				worksheet.Column( 4 ).Width = 27.86;
			}

			// The arguments 0 and 60 are the minimum and maximum width. Capping E, combined with
			// word wrap, keeps long delivery lines and the time span from widening the page.
			worksheet.Cells[ "E:E" ].AutoFitColumns( 0, 60 );
			worksheet.Cells[ "E:E" ].Style.WrapText = true;

			worksheet.Cells[ "F:F" ].AutoFitColumns();
		}

		/// <summary>
		/// Excel number format with a thousands separator and two decimals.
		/// </summary>
		public const String NUMBER_FORMAT = "#,##0.00";

		/// <summary>
		/// The footer shows a translated label with the current time on the left and a translated
		/// text on the right. Both odd and even pages get the same footer.
		/// </summary>
		public static void SetPrinterSettings(ExcelWorksheet worksheet)
		{
			// Kopf-/Fußzeile
			worksheet.HeaderFooter.OddFooter.LeftAlignedText = $"{DataCollection.CurrentInstance.GetTranslation( "ContentMessageExportStatusFrom" )} {DateTime.Now.ToString( "dd.MM.yyyy HH:mm" )}";
			// DateTime.Now is read again here, so odd and even footers can differ by a minute if
			// the call crosses a minute boundary.
			worksheet.HeaderFooter.EvenFooter.LeftAlignedText = $"{DataCollection.CurrentInstance.GetTranslation( "ContentMessageExportStatusFrom" )} {DateTime.Now.ToString( "dd.MM.yyyy HH:mm" )}";
			worksheet.HeaderFooter.OddFooter.RightAlignedText = DataCollection.CurrentInstance.GetTranslation( "ContentMessageFooterPages" );
			worksheet.HeaderFooter.EvenFooter.RightAlignedText = DataCollection.CurrentInstance.GetTranslation( "ContentMessageFooterPages" );

			// Druckereinstellungen
			worksheet.PrinterSettings.Orientation = eOrientation.Landscape;
			worksheet.PrinterSettings.LeftMargin = 0.25m;
			worksheet.PrinterSettings.RightMargin = 0.25m;
			worksheet.PrinterSettings.TopMargin = 0.25m;
			worksheet.PrinterSettings.BottomMargin = 0.6m;
			// FitToWidth 1 with FitToHeight 0 fits all columns onto one page width while allowing
			// any number of pages in height; FitToPage must be true for these values to apply.
			worksheet.PrinterSettings.FitToHeight = 0;
			worksheet.PrinterSettings.FitToWidth = 1;
			worksheet.PrinterSettings.FitToPage = true;
			worksheet.PrinterSettings.PaperSize = ePaperSize.A4;
		}

		/// <summary>
		/// Writes one day to a new workbook with a single worksheet and saves it under filePath.
		/// The running rowCounter is passed through each Create method in order.
		/// </summary>
		private static void Export(String filePath, TechnicianArticleDeploymentDay technicianArticleDeploymentDay)
		{
			var excelPackage = new ExcelPackage();

			String worksheetName = technicianArticleDeploymentDay.DateFullName;
			// The worksheet name is the German date text built in
			// AugmentTechnicianArticleDeploymentDays.
			ExcelWorksheet worksheet = excelPackage.Workbook.Worksheets.Add( worksheetName );

			int rowCounter = 0;
			// CreateHeader always writes row 1 and returns 1; the increment then makes 2 the row
			// where the first group's border is drawn.
			rowCounter = CreateHeader( worksheet, rowCounter, technicianArticleDeploymentDay.DateFullName );
			rowCounter++;

			// Groups are printed in descending ProductionType text order, not in the order of the
			// query.
			foreach ( TechnicianArticleDeploymentGroup technicianArticleDeploymentGroup in technicianArticleDeploymentDay.TechnicianArticleDeploymentGroups.OrderByDescending( tadg => tadg.ProductionType ) )
			{
				// Traced from the start: the border goes under row 2, CreateProductionType writes
				// its title on row 4 and returns 5.
				CreateRange( worksheet, rowCounter );
				rowCounter = CreateProductionType( worksheet, rowCounter, technicianArticleDeploymentGroup.ProductionType );

				foreach ( TechnicianArticleDeploymentProcess technicianArticleDeploymentProcess in technicianArticleDeploymentGroup.TechnicianArticleDeploymentProcesses )
				{
					CreateRange( worksheet, rowCounter );
					// Item1 is the last address row (12 when called with 5) and Item2 is the row
					// after the last delivery-information line, which is 13 for a single line.
					Tuple<int, int> rowCounters = CreateProcess( worksheet, rowCounter, technicianArticleDeploymentProcess );
					rowCounter = rowCounters.Item1;
					// The row after the address block is left for the article loop, and
					// CreateArticle pre-increments, so the first article lands one row further
					// down (14 in the trace).
					rowCounter++;

					foreach ( TechnicianArticleDeploymentArticle technicianArticleDeploymentArticle in technicianArticleDeploymentProcess.TechnicianArticleDeploymentArticles )
					{
						// Articles fill A, B and F, while delivery-information lines fill column
						// D. The two lists therefore share rows without overwriting each other.
						rowCounter = CreateArticle( worksheet, rowCounter, technicianArticleDeploymentArticle );
					}

					// Continues below whichever block ends lower. With two articles ending at 15
					// and three delivery lines ending at 15, the next process's border goes under
					// row 16.
					rowCounter = Math.Max( rowCounter, rowCounters.Item2 );
					rowCounter++;
				}
			}

			// Passing false gives columns B–D the fixed width instead of autofitting them.
			FitColumns( worksheet, false );
			SetPrinterSettings( worksheet );

			String date = technicianArticleDeploymentDay.Date.ToString( "yyyyMMdd" );
			// The name joins the export time to the minute with the exported day, so exporting the
			// same day twice within one minute yields the same file name.
			String fileName = $"{DateTime.Now.ToString( "yyyyMMddHHmm" )}-{date}";
			String fileNameWithExtension = $"{ExportFileController.ClearFileNameForWindowsWithoutExtension( fileName )}.xlsx";

			var fileInfo = new FileInfo( Path.Combine( filePath, fileNameWithExtension ) );
			// The package is saved only once, after every row has been written.
			excelPackage.SaveAs( fileInfo );
		}

		/// <summary>
		/// Ignores the incoming rowCounter and always writes the title into A1, merged across
		/// A1:B1, in bold 18-point type.
		/// </summary>
		private static int CreateHeader(ExcelWorksheet worksheet, int rowCounter, String dateFullName)
		{
			rowCounter = 1;
			String dateAsText = dateFullName;

			worksheet.Cells[ GetRange( GetCell( "A", rowCounter ), GetCell( "B", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = dateAsText;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Style.Font.Bold = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Style.Font.Size = 18;

			return rowCounter;
		}

		/// <summary>
		/// Leaves one empty row, writes the group title in merged A:B in bold 14-point type, and
		/// returns the row after the title.
		/// </summary>
		private static int CreateProductionType(ExcelWorksheet worksheet, int rowCounter, String productionTypeHeader)
		{
			// From row 2 this writes on row 4, so row 3 stays empty between the border and the
			// title.
			rowCounter += 2;
			String productionTypeHeaderText = productionTypeHeader;

			worksheet.Cells[ GetRange( GetCell( "A", rowCounter ), GetCell( "B", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = productionTypeHeaderText;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Style.Font.Bold = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Style.Font.Size = 14;
			rowCounter++;

			return rowCounter;
		}

		/// <summary>
		/// Writes the order header into seven consecutive rows starting at rowCounter + 1. The
		/// returned tuple holds the last of those rows and the row after the delivery-information
		/// lines.
		/// </summary>
		private static Tuple<int, int> CreateProcess(ExcelWorksheet worksheet, int rowCounter, TechnicianArticleDeploymentProcess process)
		{
			rowCounter++;
			// Event name in merged A:D and start/end text in merged, right-aligned E:F, both 14
			// point.
			worksheet.Cells[ GetRange( GetCell( "A", rowCounter ), GetCell( "D", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = process.EventName;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Style.Font.Size = 14;

			worksheet.Cells[ GetRange( GetCell( "E", rowCounter ), GetCell( "F", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "E", rowCounter ) ].Value = $"{process.StartTime} - {process.EndTime}";
			worksheet.Cells[ GetCell( "E", rowCounter ) ].Style.Font.Size = 14;
			worksheet.Cells[ GetCell( "E", rowCounter ) ].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

			// A second border separates the event line from the identifier and address rows below
			// it.
			CreateRange( worksheet, rowCounter );
			rowCounter++;
			
			worksheet.Cells[ GetRange( GetCell( "A", rowCounter ), GetCell( "B", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = process.Identifier;

			worksheet.Cells[ GetCell( "F", rowCounter ) ].Value = process.Agent;
			worksheet.Cells[ GetCell( "F", rowCounter ) ].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
			rowCounter++;
			
			worksheet.Cells[ GetRange( GetCell( "A", rowCounter ), GetCell( "B", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = process.CustomerCompany;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Style.Font.Bold = true;
			
			worksheet.Cells[ GetCell( "C", rowCounter ) ].Value = process.DeliveryCompany;
			worksheet.Cells[ GetCell( "C", rowCounter ) ].Style.Font.Bold = true;

			worksheet.Cells[ GetCell( "D", rowCounter ) ].Value = process.Comment;
			worksheet.Cells[ GetCell( "D", rowCounter ) ].Style.Font.Bold = true;
			rowCounter++;
			
			worksheet.Cells[ GetRange( GetCell( "A", rowCounter ), GetCell( "B", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = process.CustomerContact;
			worksheet.Cells[ GetCell( "C", rowCounter ) ].Value = process.DeliveryContact;
			worksheet.Cells[ GetCell( "D", rowCounter ) ].Value = process.Comment2;
			rowCounter++;

			worksheet.Cells[ GetRange( GetCell( "A", rowCounter ), GetCell( "B", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = process.CustomerPhone;
			worksheet.Cells[ GetCell( "C", rowCounter ) ].Value = process.DeliveryPhone;
			worksheet.Cells[ GetCell( "D", rowCounter ) ].Value = process.Comment3;
			rowCounter++;
			
			worksheet.Cells[ GetRange( GetCell( "A", rowCounter ), GetCell( "B", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = process.CustomerStreet;
			worksheet.Cells[ GetCell( "C", rowCounter ) ].Value = process.DeliveryStreet;
			rowCounter++;
			
			worksheet.Cells[ GetRange( GetCell( "A", rowCounter ), GetCell( "B", rowCounter ) ) ].Merge = true;
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = $"{process.CustomerZipcode} {process.CustomerCity}";
			worksheet.Cells[ GetCell( "C", rowCounter ) ].Value = $"{process.DeliveryZipcode} {process.DeliveryCity}";
			// D:E is merged only on this first delivery-information row; any further lines sit in
			// D alone.
			worksheet.Cells[ GetRange( GetCell( "D", rowCounter ), GetCell( "E", rowCounter ) ) ].Merge = true;

			// A separate counter is used so that the delivery lines can run past the address block
			// without changing the row returned in Item1.
			int localRowCounter = rowCounter;
			// An empty text still takes one row, filled with the translated placeholder in bold.
			if ( String.IsNullOrEmpty( process.DeliveryInformation ) )
			{
				worksheet.Cells[ GetCell( "D", localRowCounter ) ].Value = DataCollection.CurrentInstance.GetTranslation( "NoDeliveryInformationAvailable" );
				worksheet.Cells[ GetCell( "D", localRowCounter ) ].Style.Font.Bold = true;
				localRowCounter++;
			}
			else
			{
				// "\r\n" is first reduced to "\r" and the text is then split on '\r'. A text using
				// only "\n" line breaks therefore stays on one row.
				var lines = process.DeliveryInformation.Replace( "\r\n", "\r" ).Split( '\r' );
				foreach ( var line in lines )
				{
					worksheet.Cells[ GetCell( "D", localRowCounter ) ].Value = line;
					// Only the first line, which shares its row with the postal codes, is made
					// bold.
					if ( localRowCounter == rowCounter )
					{
						worksheet.Cells[ GetCell( "D", localRowCounter ) ].Style.Font.Bold = true;
					}

					localRowCounter++;
				}
			}

			// For a three-line text starting on row 12 this returns (12, 15).
			return new Tuple<int, int>( rowCounter, localRowCounter );
		}

		/// <summary>
		/// Writes one article on the row after rowCounter and returns that row, so repeated calls
		/// stack articles on consecutive rows.
		/// </summary>
		private static int CreateArticle(ExcelWorksheet worksheet, int rowCounter, TechnicianArticleDeploymentArticle article)
		{
			rowCounter++;
			// The amount is formatted with the current culture, so 7 with unit "Std." becomes "7
			// Std." and 2.5 shows as "2,5" under a German culture.
			worksheet.Cells[ GetCell( "A", rowCounter ) ].Value = $"{article.Amount} {article.Unit}";
			worksheet.Cells[ GetCell( "B", rowCounter ) ].Value = article.Article;
			worksheet.Cells[ GetCell( "F", rowCounter ) ].Value = article.Person;
			worksheet.Cells[ GetCell( "F", rowCounter ) ].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

			return rowCounter;
		}
	}
}
