/*
 * Builds display entries for path placeholders from the process environment: every variable whose
 * value names an existing directory under the user profile becomes a %NAME% token paired with that
 * path and a readable name. The readable name comes from the current translation table, falling
 * back to the bare variable name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IxriNo.DataWarehouse.Models
{
    public class DirectoryPathPlaceholder
    {
        public string TranslatedName { get; set; }
        public string Placeholder { get; set; }
        public string Value { get; set; }

        public static List<DirectoryPathPlaceholder> GetPlaceholders()
        {
            List<DirectoryPathPlaceholder> placeholders = new List<DirectoryPathPlaceholder>();
            var userProfile = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            foreach (System.Collections.DictionaryEntry environmentVariable in Environment.GetEnvironmentVariables())
            {
                // Variables with a null key or value are skipped rather than turned into empty
                // entries.
                if (environmentVariable.Key != null && environmentVariable.Value != null)
                {
                    string name = environmentVariable.Value.ToString();
                    if (name.StartsWith(userProfile) && Directory.Exists(name))
                    {
                        string key = environmentVariable.Key.ToString();
                        string placeholder = $"%{key}%";
                        string translatedKey = DataCollection.CurrentInstance.GetTranslation(placeholder);
                        // A translation equal to the token itself counts as missing, so e.g.
                        // %APPDATA% without a translation is shown as APPDATA.
                        if (placeholder == translatedKey)
                        {
                            translatedKey = key;
                        }
                        var placeholderInstance = new DirectoryPathPlaceholder();
                        placeholderInstance.TranslatedName = translatedKey;
                        placeholderInstance.Placeholder = placeholder;
                        placeholderInstance.Value = name;
                        placeholders.Add(placeholderInstance);
                    }
                }
            }

            // Returns an empty list when no variable matches.
            return placeholders;
        }
    }
}
