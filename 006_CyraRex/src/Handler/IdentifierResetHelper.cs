/*
 * Plain data holder with four settable properties, two strings and two integers, and no behavior.
 */
namespace CyraRex.Handler
{   
    internal class IdentifierResetHelper
    {
        public string Hashcode { get; set; }
        public int ProcessType { get; set; }   
        public int ProcessVariation { get; set; }   
        public string ClientHashcode { get; set; }   
    }
}
