namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Export dialog for the positions of a transport process (each position carrying its
    /// package); FileName proposes the path of the process's export settings.
    /// </summary>
    public class ExportIncPositionsHandler : CSVAndExcelHandler
    {
    }
}
