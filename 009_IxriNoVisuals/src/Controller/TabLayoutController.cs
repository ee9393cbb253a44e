/*
 * Saves and restores AvalonDock document tab layouts. Saving writes TabLayout records into a
 * Configuration. Loading prefers that configuration's list and otherwise reads an XML file. Errors
 * in either direction are logged to logPath instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Controller;

using AvalonDock;
using AvalonDock.Layout;

namespace IxriNo.Visuals.Controller
{
   public class TabLayoutController
    {
        public static bool LayoutFileExists()
        {
            return File.Exists(AppDataFiles.TABMANAGER_FILE_PATH);
        }

        public static void SerializeTabLayoutToConfiguration(Configuration configuration,DockingManager DockManager, String logPath)
        {
            try
            {
                // Only document panes are read; content outside a LayoutDocumentPane is not saved.
                List<LayoutDocumentPane> paneList = DockManager.Layout.Descendents().OfType<LayoutDocumentPane>().ToList();
                List<TabLayout> tabLayouts = new List<TabLayout>();

                foreach (LayoutDocumentPane pane in paneList)
                {
                    foreach(LayoutContent tab in pane.Children)
                    {
                        TabLayout tabLayout = new TabLayout();
                        tabLayout.Id = tab.ContentId;
                        tabLayout.IsFloating = tab.IsFloating;
                        tabLayout.IsMaximized = tab.IsMaximized;
                        tabLayout.FloatWidth = tab.FloatingWidth;
                        tabLayout.FloatHeight = tab.FloatingHeight;
                        tabLayout.FloatTop = tab.FloatingTop;
                        tabLayout.FloatLeft = tab.FloatingLeft;
                        // Order is the tab's index within its own pane, not across the window.
                        tabLayout.Order = pane.Children.IndexOf(tab);
                        tabLayouts.Add(tabLayout);
                    }
                }
                // OrderBy is stable. Panes A [x, y] and B [z] give orders 0, 1, 0, so the result
                // is x, z, y.
                tabLayouts = tabLayouts.OrderBy(tab => tab.Order).ToList();
                configuration.TabLayoutCollection = tabLayouts;
            }
            catch (Exception e)
            {
                // On failure the configuration's collection is left as it was.
                new ExceptionLog(e.ToString(), logPath, null);
            }
        }

        public static List<TabLayout> DeserializeTabLayoutFromConfiguration(Configuration configuration, String logPath)
        {
            List<TabLayout> tabLayoutCollection = null;
            try
            {
                // A collection already in the configuration takes priority over the file.
                if(configuration.TabLayoutCollection!=null)
                {
                    tabLayoutCollection = configuration.TabLayoutCollection;
                }
                else
                {
                    // The file holds a List<TabLayout> in XmlSerializer format.
                    XmlSerializer deserializer = new XmlSerializer(typeof(List<TabLayout>));
                    TextReader reader = new StreamReader(AppDataFiles.TABMANAGER_FILE_PATH);
                    tabLayoutCollection = (List<TabLayout>)deserializer.Deserialize(reader);
                    reader.Close();
                }
                
            }
            catch (Exception e)
            {
                new ExceptionLog(e.ToString(), logPath, null);
            }
            // Null when the configuration has no collection and the file cannot be read, for
            // example when it is missing.
            return tabLayoutCollection;
        }
    }
}
