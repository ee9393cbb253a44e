/*
 * Keeps a process-wide registry of optional add-ons held in the configuration's AddOns list, and
 * answers whether a key exists or is enabled. Initialize must run before the query methods,
 * because they read that list without a null check; it creates the list if needed, appends
 * declared add-ons whose keys are absent, and saves. EnableAddOn also saves after changing an
 * entry, while the query methods only read the in-memory list.
 */
using CyraRex.DataWarehouse.Config;
using System;
using System.Collections.Generic;

namespace CyraRex.DataWarehouse.AddOns
{
    public class AddOnController
    {
        public const string ADDON_KEY_TEST = "TEST";
        public const string ADDON_KEY_PERSONALIZATION_NUMBER_RANGE = "ErAPMUE8";

        private Configuration _configuration;
        private static AddOnController _instance;

        private AddOnController(Configuration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// The configuration argument only matters on the first call; later calls return the
        /// existing controller bound to its first configuration.
        /// </summary>
        public static AddOnController Instance(Configuration configuration)
        {
            if (_instance == null)
            {
                _instance = new AddOnController(configuration);
            }

            return _instance;
        }

        public void Initialize()
        {
            List<AddOn> declaredAddons = DeclareAddOns();
            if (_configuration.AddOns == null)
            {
                _configuration.AddOns = new List<AddOn>();
            }

            // Entries already in the configuration keep their saved state, and only absent keys
            // are added, disabled. A configuration holding an enabled TEST entry therefore gains
            // just the second declared add-on.
            for (int i = 0; i < declaredAddons.Count; i++)
            {
                bool keyMissingInConfiguration = true;
                string key = declaredAddons[i].Key;
                for (int j = 0; j < _configuration.AddOns.Count; j++)
                {
                    if (_configuration.AddOns[j].Key == key)
                    {
                        keyMissingInConfiguration = false;
                        break;
                    }
                }

                if (keyMissingInConfiguration)
                {
                    _configuration.AddOns.Add(declaredAddons[i]);
                }
            }

            ConfigurationHandler.Save(_configuration, _configuration.FileName);
        }

        /// <summary>
        /// A new list is built on every call, so the appended entries are fresh objects.
        /// </summary>
        private static List<AddOn> DeclareAddOns()
        {
            return new List<AddOn>()
            {
                new AddOn { Name = "MOCK", Key=ADDON_KEY_TEST, IsEnabled = false},
                new AddOn { Name = "Personalisierung 4 Nummernkreise", Key=ADDON_KEY_PERSONALIZATION_NUMBER_RANGE, IsEnabled = false}
            };
        }

        /// <summary>
        /// An unknown key yields false, as does a known but disabled one. Keys are compared with
        /// ==, so matching is ordinal and case-sensitive.
        /// </summary>
        public bool IsUserGranted(string key)
        {
            bool isGranted = false;

            for (int i = 0; i < _configuration.AddOns.Count; i++)
            {
                if (_configuration.AddOns[i].Key == key && _configuration.AddOns[i].IsEnabled == true)
                {
                    isGranted = true;
                    break;
                }
            }

            return isGranted;
        }

        public bool AddOnExists(string key)
        {
            bool exists = false;

            for (int i = 0; i < _configuration.AddOns.Count; i++)
            {
                if (_configuration.AddOns[i].Key == key)
                {
                    exists = true;
                    break;
                }
            }

            return exists;
        }

        /// <summary>
        /// Only the first entry with the key is changed, and Created is reset to local time on
        /// every enable. An unknown key changes nothing, but the configuration is still saved.
        /// </summary>
        public void EnableAddOn(string key)
        {
            for (int i = 0; i < _configuration.AddOns.Count; i++)
            {
                if (_configuration.AddOns[i].Key == key)
                {
                    _configuration.AddOns[i].IsEnabled = true;
                    _configuration.AddOns[i].Created = DateTime.Now;
                    break;
                }
            }

            ConfigurationHandler.Save(_configuration, _configuration.FileName);
        }

        /// <summary>
        /// The returned list is new, but it holds the same AddOn objects as the configuration, so
        /// changes to them show up there.
        /// </summary>
        public List<AddOn> GetEnabledAddOns()
        {
            List<AddOn> addOns = new List<AddOn>();

            for (int i = 0; i < _configuration.AddOns.Count; i++)
            {
                if (_configuration.AddOns[i].IsEnabled == true)
                {
                    addOns.Add(_configuration.AddOns[i]);
                }
            }

            return addOns;
        }
    }
}
