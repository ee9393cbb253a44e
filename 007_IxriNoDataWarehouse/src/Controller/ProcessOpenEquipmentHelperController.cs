/*
 * Builds one letter-type Process for the measurement export that lists article positions from the
 * confirmation processes sharing a root with the given processes. GetOpenEquipmentExportObjects
 * loads each given process, finds its siblings through DataCollection.CurrentInstance and turns
 * the article positions of the confirmations into helper rows. GetOpenEquipmentExportProcess
 * groups these rows under one heading row per trade, adds blank separator rows and numbers every
 * row. CreateProcessForOpenEquipmentExport then wraps the rows in a new process and copies the
 * person, agent and source warehouse from the first given process.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
	/// <summary>
	/// Klasse, die fuer Aufmass HTML-Export die offenen Positionen ermittelt
	/// </summary>
	public class ProcessOpenEquipmentHelperController
	{
		/// <summary>
		/// Holt aus Vorgänge
		/// </summary>
		public static List<IExportable> GetOpenEquipmentExportProcess(IList processes, bool groupUp = false)
		{
			List<IExportable> exportables = new List<IExportable>();
			// Erstelle werden die offenen Positionen als Export-Objekte aufbereitet.
			List<ProcessOpenEquipmentHelper> openEquipmentExportObjects = GetOpenEquipmentExportObjects(processes);

			// Diese sollen nach Gewerken gruppiert werden
			List<Trade> sourceTrades = openEquipmentExportObjects.Select(h => h.Trade).Distinct().OrderBy(w => w).ToList();
			// Positions without a trade form their own group, and their heading row uses the
			// translated "UndefinedTrade" text.
			List<ProcessOpenEquipmentHelper> groupedOpenEquipmentExportObject = new List<ProcessOpenEquipmentHelper>();
			foreach (Trade trade in sourceTrades)
			{
				var tradeHelpers = openEquipmentExportObjects.Where(h => h.Trade == trade).ToList();

				var emptyHelper = new ProcessOpenEquipmentHelper();
				var tradeHelper = new ProcessOpenEquipmentHelper();

				if (trade != null)
				{
					tradeHelper.Name = trade.Name;
				}
				else
				{
					tradeHelper.Name = DataCollection.CurrentInstance.GetTranslation("UndefinedTrade");
				}

				// The heading row is placed before the trade's rows, and every trade after the
				// first also gets an empty row ahead of it, so each group reads blank, heading,
				// rows.
				tradeHelpers.Insert(0, tradeHelper);

				//Ausser der Erste Eintrag:
				if (sourceTrades.First() != trade)
				{
					//Ersteller eine leere Zwischenzeile
					tradeHelpers.Insert(0, emptyHelper);
				}

				groupedOpenEquipmentExportObject.AddRange(tradeHelpers);
			}

			openEquipmentExportObjects = groupedOpenEquipmentExportObject;
			//Nummerieren
			for (int i = 0; i < openEquipmentExportObjects.Count; i++)
			{
				// Numbering runs over the grouped list, so heading rows and blank rows get numbers
				// too; for example, two trades with one row each are numbered 1 heading, 2 row, 3
				// blank, 4 heading, 5 row.
				openEquipmentExportObjects[i].Pos = (i + 1).ToString();
			}

			// The first entry supplies the person, agent and warehouse, so processes must contain
			// at least one Process.
			var offenePosProcess = CreateProcessForOpenEquipmentExport((Process)processes[0], openEquipmentExportObjects);

			if (offenePosProcess != null)
				exportables.Add(offenePosProcess);

			return exportables;
		}

		/// <summary>
		/// Holt die offenen Positionen eines Vorgangs.
		/// </summary>
		private static List<ProcessOpenEquipmentHelper> GetOpenEquipmentExportObjects(IList processes)
		{
			List<ProcessOpenEquipmentHelper> openEquipmentExportObjects = new List<ProcessOpenEquipmentHelper>();
			//Alle Vorgänge auf denen ein Aufmaß gedruckt wird

			var selectedRootProcesses = new List<Process>();
			var wholeProcesses = new List<Process>();

			foreach (Process selectedProcess in processes)
			{
				selectedProcess.Load();
				selectedProcess.AugmentAll(DataCollection.CurrentInstance);

				//Alle Vorgänge laden die dazu gehören 
				if (!String.IsNullOrEmpty(selectedProcess.RootProcessHashcode))
				{
					// The named filter runs for the shared root before the next line searches
					// DataCollection.CurrentInstance.Processes for processes with that root.
					ProcessSqlFilter.FilterNamed(DataCollection.CurrentInstance, rootProcessHashcodes: new List<string>() { selectedProcess.RootProcessHashcode });
				}
				// The selected process itself is excluded from its siblings, and a process without
				// a root hashcode finds no siblings. wholeProcesses is replaced on each pass,
				// while confirmations collect in selectedRootProcesses without duplicates.
				wholeProcesses = DataCollection.CurrentInstance.Processes.Where(p => p != selectedProcess && !String.IsNullOrEmpty(p.RootProcessHashcode) && p.RootProcessHashcode == selectedProcess.RootProcessHashcode).ToList();
				selectedRootProcesses.AddUniqueRange(wholeProcesses.Where(p => p.ProcessVariation.In(ProcessVariation.Confirmation)));

				// A selected process that is itself a confirmation is included as well.
				if (selectedProcess.ProcessVariation == ProcessVariation.Confirmation)
				{
					selectedRootProcesses.AddUnique(selectedProcess);
				}
			}

			//Nach Aufmassen filtern
			foreach (Process process in selectedRootProcesses)
			{
				// Alle Positionen nach Artikel-Positionen filtern
				foreach (Position position in process.Positions.Where(p => p.PositionType.In(PositionType.Article)))
				{
					ProcessOpenEquipmentHelper exportObject = new ProcessOpenEquipmentHelper();
					// Helper mit entsprechenden Informationen versorgen
					exportObject.Name = position.Name;
					// Each property is read through an as cast, so a missing value or a value that
					// is not a string becomes null.
					exportObject.DeliveryProcessIdentifier = position.GetProperty("DeliveryProcessIdentifier") as string;
					exportObject.RetrievedQuantity = position.GetProperty("RetrievedQuantity") as string;
					exportObject.OpenQuantity = position.GetProperty("OpenQuantity") as string;
					exportObject.DeliveredQuantity = position.GetProperty("DeliveredQuantity") as string;
					exportObject.Position = position;
					exportObject.Trade = position?.ArticleSummary?.Trade;

					openEquipmentExportObjects.Add(exportObject);
				}
			}

			// Verhindert Doppelung
			openEquipmentExportObjects = openEquipmentExportObjects.DistinctBy(r => r.Name).ToList();

			// Rows were reduced to one per position name, keeping the first one seen, so positions
			// with the same name from different confirmations merge into a single row.
			return openEquipmentExportObjects;
		}

		/// <summary>
		/// Erstellt den Vorgang für den Export
		/// </summary>
		private static Process CreateProcessForOpenEquipmentExport(Process p, List<ProcessOpenEquipmentHelper> exportables)
		{
			Process process = null;

			// With no rows, null is returned and the caller adds nothing to its list.
			if (exportables.Count > 0)
			{
				process = new Process();
				process.Person = p.Person;
				process.Agent = p.Agent;
				process.SourceWarehouse = p.SourceWarehouse;
				process.OpenEquipments = exportables.Cast<IExportable>().ToList();

				//Vorgangsart setzen
				process.ProcessVariation = ProcessVariation.Letter;
				process.ProcessType = ProcessType.LetterProcess;
			}
			return process;
		}


	}
}
