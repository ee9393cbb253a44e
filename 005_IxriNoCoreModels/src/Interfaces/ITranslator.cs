namespace IxriNo.Core.Interfaces
{
    /// <summary>
    /// Looks up the text for a translation code; TranslatableEnum.CurrentTranslator holds the one in use.
    /// </summary>
    public interface ITranslator
    {
        string GetTranslation(string code);
    }
}
