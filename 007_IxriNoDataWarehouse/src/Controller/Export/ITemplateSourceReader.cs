/*
 * ReadSourceFile takes no argument, so it works from a SourceFilePath set beforehand.
 */
namespace IxriNo.DataWarehouse.Controller.Export {
    public interface ITemplateSourceReader {
        string SourceFilePath { get; set; }
        string InputFileExtension { get; }

        void ReadSourceFile();
        
    }
}
