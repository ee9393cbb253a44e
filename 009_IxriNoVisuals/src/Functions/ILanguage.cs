namespace IxriNo.Visuals.Functions
{
    /// <summary>
    /// Marks a control whose texts depend on the chosen language.
    /// </summary>
    public interface ILanguage
    {
    }
}
