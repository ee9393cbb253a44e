namespace IxriNo.Visuals
{
    /// <summary>
    /// A control that holds a post-PDF script: the script run on every PDF the print control
    /// writes, with the output file's path variables.
    /// </summary>
    public interface IPostPdfScriptHolder
    {
        IPostPdfScript PostPDFTop { get; }
    }
}
