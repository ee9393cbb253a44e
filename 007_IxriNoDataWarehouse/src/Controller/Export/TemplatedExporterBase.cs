/*
 * Holds the state shared by templated exporters: the objects and properties to export, the
 * template, the target path and the template source reader. The Set methods only store their
 * arguments, so they must run before an export reads these values.
 */
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using OfficeOpenXml;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public class TemplatedExporterBase
    {
        public IEnumerable<object> Exportables { get; set; } 
        public IEnumerable<Property> ExportableProperties { get; set; } 
        public Template Template { get; set; } 
        public string TargetFilePath { get; set; }
        public ITemplateSourceReader TemplateSourceReader { get; set; }
        public void SetTargetFile(string targetFilePath)
        {
            this.TargetFilePath = targetFilePath;
        }
        public void SetTemplate(Template template)
        {
            this.Template = template;
        }
        public void SetTemplateSourceReader(ITemplateSourceReader templateSourceReader)
        {
            this.TemplateSourceReader = templateSourceReader;
        }
        public void SetExportables(IEnumerable<object> exportables,IEnumerable<Property> exportableProperties)
        {
            this.Exportables = exportables;
            this.ExportableProperties = exportableProperties;
        }
        /// <summary>
        /// Template must be set. Loads the template's stored file and returns the temporary path
        /// GetTempFile gives for it, or an empty string when there is no stored file.
        /// </summary>
        public string CreateTemporarySourceFile()
        {
            if (this.Template.RtfFile != null)
            {
                this.Template.RtfFile.LoadFile(false);
                return this.Template.RtfFile.GetTempFile(null);   
            }
            else
            {
                return String.Empty;
            }
        }


    }
}
