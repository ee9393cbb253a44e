/*
 * Exporter configured through setters. The GetPossible methods offer the input files, output files
 * and readers to choose from, and the Set methods store those choices.
 */
using System.Collections.Generic;

using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Export {
    public interface ITemplatedExporter {

        IEnumerable<string> GetPossibleInputFiles();
        IEnumerable<string> GetPossibleOutputFiles();
        IEnumerable<ITemplateSourceReader> GetPossibleTemplateSourceReaders();

        void SetTemplateSourceReader(ITemplateSourceReader reader);
        void SetExportables(IEnumerable<object> exportables, IEnumerable<Property> exportableProperties);
        void SetTemplate(Template template);
        void SetTargetFile(string targetFile);

        /// <summary>
        /// Takes no arguments, so it relies on the reader, exportables, template and target file
        /// set earlier.
        /// </summary>
        void Export();
    }


}
