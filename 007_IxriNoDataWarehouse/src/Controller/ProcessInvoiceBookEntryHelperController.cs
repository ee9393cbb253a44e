/*
 * Builds invoice book rows for export: each given process is loaded, the invoices and credit notes
 * sharing its root hashcode are gathered, and each becomes a row with date, identifier, person,
 * project, warehouse and net, VAT and gross amounts. GetInvoiceBookEntryExportProcess orders these
 * rows, optionally groups them per warehouse with header, spacer and subtotal rows, and adds
 * totals from CreateTotal. The rows are attached to a new letter process that takes person and
 * agent from the first input process.
 */
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Warehouse = IxriNo.DataWarehouse.Models.Storable.Warehouse;

namespace IxriNo.DataWarehouse.Controller
{
	public class ProcessInvoiceBookEntryHelperController
	{
		public static List<ProcessInvoiceBookEntryHelper> GetInvoiceBookEntryExportObjects(IList processes)
		{
			List<ProcessInvoiceBookEntryHelper> invoiceBookEntryHelpers = new List<ProcessInvoiceBookEntryHelper>();

			List<Process> invoicesAndCreditNotes = new List<Process>();
			List<Process> internalProcesses = new List<Process>();

			// The filter call runs only when a root hashcode exists and its result is discarded,
			// so any effect it has is on DataCollection.CurrentInstance, which the query below
			// reads.
			foreach (Process selectedProcess in processes)
			{
				selectedProcess.Load();
				selectedProcess.AugmentAll(DataCollection.CurrentInstance, null);

				if (!string.IsNullOrEmpty(selectedProcess.RootProcessHashcode))
				{
					ProcessSqlFilter.Filter(
						DataCollection.CurrentInstance,
						null,
						false,
						false,
						false,
						false,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						null,
						0,
						null,
						null,
						null,
						null,
						new List<string>() { selectedProcess.RootProcessHashcode },
						null,
						null,
						null,
						out _,
						null);
				}

				// With an empty root hashcode nothing matches. The list is replaced on every
				// iteration, not accumulated.
				internalProcesses = DataCollection.CurrentInstance
					.Processes
					.Where(p =>
						p != selectedProcess &&
						!string.IsNullOrEmpty(p.RootProcessHashcode)
						&& p.RootProcessHashcode == selectedProcess.RootProcessHashcode)
					.ToList();

				// Selected processes that share a root add the same siblings more than once; the
				// distinct step at the end removes these repeats.
				invoicesAndCreditNotes.AddRange(internalProcesses
					.Where(p => p.ProcessVariation.In(
							ProcessVariation.Invoice,
							ProcessVariation.CancelledInvoice,
							ProcessVariation.CreditNote,
							ProcessVariation.CancelledCreditNote)));

				// A selected credit note is not added here; it appears only as a sibling of
				// another selected process.
				if (selectedProcess.ProcessVariation == ProcessVariation.Invoice ||
					selectedProcess.ProcessVariation == ProcessVariation.ReLi)
				{
					invoicesAndCreditNotes.AddUnique(selectedProcess);
				}
			}

			foreach (Process process in invoicesAndCreditNotes)
			{
				ProcessInvoiceBookEntryHelper helper = new ProcessInvoiceBookEntryHelper();
				helper.Date = process.Date;
				helper.Identifier = process.Identifier;
				helper.Person = process.Person;

				if (!string.IsNullOrEmpty(process.ProcessProjectHashcode))
				{
					helper.ProcessProject = DataCollection.CurrentInstance.ProcessProjects[process.ProcessProjectHashcode];
				}
				helper.Process = process;
				helper.Warehouse = process.SourceWarehouse;

				helper.TotalNet = process.SubtotalDiscountedPrecalculated;
				helper.TotalVAT = process.TaxValuePrecalculated;
				helper.TotalGross = process.TotalPrecalculated;
				helper.SourceProcessBiasedIdentifier = process.SourceProcessBiased?.Identifier ?? string.Empty;

				// Credit notes are sign-flipped so they reduce totals: net 100, VAT 19, gross 119
				// become -100, -19, -119.
				if (process.ProcessVariation == ProcessVariation.CreditNote)
				{
					helper.TotalNet *= -1;
					helper.TotalVAT *= -1;
					helper.TotalGross *= -1;
				}

				invoiceBookEntryHelpers.Add(helper);
			}

			// Distinct by hashcode since it is never quite clear why we currently get processes double
			invoiceBookEntryHelpers = invoiceBookEntryHelpers.OrderBy(exp => exp.Date).DistinctBy(i => i.Process?.Hashcode).ToList();
			// Sorting by date before DistinctBy keeps the earliest row for each process hashcode.
			return invoiceBookEntryHelpers;
		}

		public static List<IExportable> GetInvoiceBookEntryExportProcess(IList processes, bool groupUp = false)
		{
			List<IExportable> list = new List<IExportable>();
			List<ProcessInvoiceBookEntryHelper> exportables = GetInvoiceBookEntryExportObjects(processes);

			// Grouped output for warehouses A and B: A header, A rows newest first, A total,
			// spacer, B header, B rows, B total. With no rows at all, no process is returned.
			if (groupUp)
			{
				List<Warehouse> warehouses = exportables.Select(h => h.Warehouse).Distinct().OrderBy(w => w).ToList();
				List<ProcessInvoiceBookEntryHelper> newList = new List<ProcessInvoiceBookEntryHelper>();
				foreach (Warehouse w in warehouses)
				{
					List<ProcessInvoiceBookEntryHelper> helpers = exportables.Where(h => !h.IsHelperObject && h.Warehouse == w).OrderByDescending(h => h.Date).ToList();

					ProcessInvoiceBookEntryHelper empty = new ProcessInvoiceBookEntryHelper();
					ProcessInvoiceBookEntryHelper project = new ProcessInvoiceBookEntryHelper();
					empty.IsHelperObject = project.IsHelperObject = true;

					if (w != null)
					{
						project.Identifier = w.ToString();
					}
					else
					{
						project.Identifier = DataCollection.CurrentInstance.GetTranslation("UndefinedWarehouse");
					}

					// The spacer goes in at index 0 after the header, so it lands above it; the
					// first warehouse gets none.
					helpers.Insert(0, project);

					if (warehouses.First() != w)
					{
						helpers.Insert(0, empty);
					}

					helpers.Add(CreateTotal(helpers));

					newList.AddRange(helpers);
				}

				exportables = newList;
			}
			else
			{
				// A total row is always added, so the list is never empty and a process is always
				// returned.
				exportables = exportables.OrderBy(h => h.Date).ToList();
				exportables.Add(CreateTotal(exportables));
			}

			// The input list must hold at least one element, and its first element must be a
			// Process.
			Process process = CreateProcessForInvoiceBookEntriesExport((Process)processes[0], exportables);
			if (process != null)
			{
				list.Add(process);
			}

			return list;
		}

		private static ProcessInvoiceBookEntryHelper CreateTotal(List<ProcessInvoiceBookEntryHelper> helpers)
		{
			return new ProcessInvoiceBookEntryHelper()
			{
				TotalNet = helpers.Sum(n => n.TotalNet),
				TotalVAT = helpers.Sum(n => n.TotalVAT),
				TotalGross = helpers.Sum(n => n.TotalGross)
			};
		}

		/// <summary>
		/// Returns null for an empty list, otherwise a letter process holding the rows as
		/// InvoiceBookEntries.
		/// </summary>
		private static Process CreateProcessForInvoiceBookEntriesExport(Process p, List<ProcessInvoiceBookEntryHelper> exportables)
		{
			Process process = null;
			if (exportables.Count > 0)
			{
				process = new Process();
				process.Person = p.Person;
				process.Agent = p.Agent;
				process.InvoiceBookEntries = exportables.Cast<IExportable>().ToList();
				process.ProcessVariation = ProcessVariation.Letter;
				process.ProcessType = ProcessType.LetterProcess;
			}

			return process;
		}
    }
}
