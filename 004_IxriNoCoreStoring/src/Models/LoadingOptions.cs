/*
 * Names the properties a load includes or skips; Default is one shared instance whose lists any
 * caller can change.
 */
using System.Collections.Generic;

namespace IxriNo.Core.Storing.Models
{
    public class LoadingOptions
    {
        public static LoadingOptions Default = new LoadingOptions();

        public List<string> LoadProperties;
        public List<string> SkipLoadProperties = new List<string>();
    }
}
