/*
 * Builds a context menu whose entries depend on which commands the caller has registered: each of
 * five known command keys produces an item only when the dictionary contains it. GetContextMenu is
 * static and keeps no state. It checks the keys in a fixed order and hands each present one to
 * CreateMenuItem, which fills in the translated header, the command, the target and the shortcut
 * text.
 */
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace IxriNo.Visuals.ContextMenu
{
    public class ModularContextMenu
    {
        public static System.Windows.Controls.ContextMenu GetContextMenu(IInputElement target, DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection)
        {
            System.Windows.Controls.ContextMenu cm = new System.Windows.Controls.ContextMenu();

            // Menu order comes from these checks, not from dictionary order. For example, a
            // dictionary holding only CommandDelete and CommandNew yields New then Delete, with
            // New labelled Ctrl+N if Shortcut_Ctrl translates to Ctrl. An empty dictionary yields
            // an empty menu.
            if (commandCollection.ContainsKey("CommandNew"))
            {
                cm.Items.Add(CreateMenuItem(target, dataCollection, commandCollection, "CommandNew", "ContextMenuNew", dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+N"));
            }

            if (commandCollection.ContainsKey("CommandEdit"))
            {
                cm.Items.Add(CreateMenuItem(target, dataCollection, commandCollection, "CommandEdit", "ContextMenuEdit", dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+E"));
            }

            if (commandCollection.ContainsKey("CommandTransfer"))
            {
                // Transfer passes no gesture text, so the default null leaves its item without a
                // shortcut label.
                cm.Items.Add(CreateMenuItem(target, dataCollection, commandCollection, "CommandTransfer", "ContextMenuTransfer"));
            }

            if (commandCollection.ContainsKey("CommandCopy"))
            {
                cm.Items.Add(CreateMenuItem(target, dataCollection, commandCollection, "CommandCopy", "ContextMenuCopy", dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+D"));
            }

            if (commandCollection.ContainsKey("CommandDelete"))
            {
                cm.Items.Add(CreateMenuItem(target, dataCollection, commandCollection, "CommandDelete", "ContextMenuDelete", dataCollection.Configuration.TranslationCollection.GetTranslation("Shortcut_Ctrl") + "+" + dataCollection.Configuration.TranslationCollection.GetTranslation("Del")));
            }

            return cm;
        }

        /// <summary>
        /// InputGestureText is display text only and binds no key, so the shortcut must be
        /// registered elsewhere to work. Every item built here gets a black foreground.
        /// </summary>
        private static System.Windows.Controls.MenuItem CreateMenuItem(IInputElement target, DataCollection dataCollection, Dictionary<string, RoutedCommand> commandCollection, string commandKey, string translationCode, string inputGestureText = null)
        {
            return new System.Windows.Controls.MenuItem
            {
                Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Header = dataCollection.Configuration.TranslationCollection.GetTranslation(translationCode),
                Command = commandCollection[commandKey],
                CommandTarget = target,
                InputGestureText = inputGestureText
            };
        }
    }
}
