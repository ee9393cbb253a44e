/*
 * Loads each .jtconfig file in the application folder at construction and deserializes it into a
 * Configuration in the Configurations list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace CyraRex.DataWarehouse.Config
{
    public class ConfigurationCollection
    {
        #region Constructors

        public ConfigurationCollection()
        {
            Configurations = new List<Configuration>();

            List<string> filesPath = new List<string>();
            foreach (string path in Directory.GetFiles(AppDataFiles.APPLICATION_FOLDER))
            {
                // The comparison is case-sensitive, so a file ending in ".JTCONFIG" is skipped;
                // Path.GetExtension includes the leading dot.
                if (String.Compare(Path.GetExtension(path), ".jtconfig") == 0)
                {
                    filesPath.Add(path);
                }
            }

            for (int i = 0; i < filesPath.Count; i++)
            {
                // A file that fails to open or deserialize throws out of the constructor, so no
                // collection is returned.
                Configurations.Add(Deserialize(filesPath[i]));
            }
        }

        #endregion // ConfigurationCollection()

        #region Members

        Configuration Deserialize(string filePath)
        {
            Configuration config = null;
            // The binder, given Configuration, limits which types the formatter resolves.
            IFormatter binaryFormatter = new BinaryFormatter { Binder = new KnownTypesBinder(typeof(Configuration)) };

            using (Stream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                config = (Configuration)binaryFormatter.Deserialize(fileStream);
                fileStream.Close();
            }

            return config;
        }

        #endregion

        #region Members

        public List<Configuration> Configurations { get; set; }

        #endregion
    }
}
