/*
 * Implements ITranslator without any lookup: GetTranslation returns the given code unchanged.
 */
using IxriNo.Core.Interfaces;

namespace IxriNo.Core.Models
{
    public class DummyTranslator : ITranslator
    {
        public DummyTranslator()
        {
        }

        public string GetTranslation(string code)
        {
            return code;
        }
    }
}
