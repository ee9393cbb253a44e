namespace IxriNo.Visuals
{
    /// <summary>
    /// A post-PDF script as its holder shows it.
    /// </summary>
    public interface IPostPdfScript
    {
        /// <summary>
        /// The script as it stands now, not a copy taken earlier.
        /// </summary>
        string NonCachedValue { get; }
    }
}
