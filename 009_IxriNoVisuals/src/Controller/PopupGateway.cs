/*
 * Saves a configuration through ConfigurationHandler.Save and shows any exception's message in an
 * error dialog instead of letting it propagate.
 */
using System.Windows;
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Controller
{
    public static class PopupGateway
    {
        public static void SaveConfiguration(Window owner, Configuration config, string filePath, Database client = null, PersonUser user = null)
        {
            try
            {
                // The optional database client and user are passed on as given, including null.
                ConfigurationHandler.Save(config, filePath, client, user);
            }
            catch (System.Exception ex)
            {
                PopupControls.ErrorDialogue(owner, config, ex.Message, "", true);
            }
        }
    }
}
