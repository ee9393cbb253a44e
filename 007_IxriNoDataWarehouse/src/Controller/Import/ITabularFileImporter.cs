/*
 * Importer for tabular files, with every call driven by an import Configuration. It reads the
 * file's columns, normalizes the file, counts its lines and turns the columns into DataRows.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Import;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Import {
	public interface ITabularFileImporter {
		List<ImportColumn> ReadFileColumns(Models.Import.Configuration configuration);
		void NormalizeImportFile(Models.Import.Configuration configuration, string filePath);
		int CountLines(Models.Import.Configuration configuration);

		/// <summary>
		/// importableProperties may be left out, in which case null is passed.
		/// </summary>
		List<DataRow> CreateDataRows(Models.Import.Configuration configuration, List<ImportColumn> importColumns, List<ImportableProperty> importableProperties = null);
	}
}
