/*
 * A help panel whose button opens DocumentationUrl with the system shell. The constructor
 * translates the text, binds the navigate command to the button and collapses the control, so it
 * stays hidden until other code makes it visible.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public partial class HelpLinkUserControl : UserControl
    {
        #region Properties

        public String DocumentationUrl { get; set; }

        #endregion

        #region Commands

        public RoutedCommand CommandNavigateToDocumentation = new RoutedCommand();

        #endregion

        public HelpLinkUserControl()
        {
            InitializeComponent();
            TranslateControls();
            this.HandleCommandBindings();

            // Starts collapsed, so the help link shows only where a caller explicitly sets the
            // control visible.
            this.Visibility = System.Windows.Visibility.Collapsed;
        }

        public void Initialize()
        {
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBinding;

            commandBinding = new CommandBinding(this.CommandNavigateToDocumentation, CommandNavigateToDocumentation_Executed);
            this.CommandBindings.Add(commandBinding);
            this.ButtonOnlineDocumentation.Command = this.CommandNavigateToDocumentation;
        }

        /// <summary>
        /// Navigates to a specific url (that should be the documentation).
        /// </summary>
        private void CommandNavigateToDocumentation_Executed(Object sender, RoutedEventArgs e)
        {
            try
            {
                // A null or empty URL makes the button do nothing.
                if (!String.IsNullOrEmpty(this.DocumentationUrl))
                {
                    // UseShellExecute lets the operating system open the URL with its default
                    // handler instead of treating it as an executable path.
                    ProcessStartInfo processStartInfo = new ProcessStartInfo(DocumentationUrl) { UseShellExecute = true };

                    Process.Start(processStartInfo);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TranslateControls()
        {
            // The culture is initialized from the current DataCollection before the translator is
            // fetched and used.
            CultureControls.InitializeCulture(DataCollection.CurrentInstance);

            ControlTranslator cT = Visuals.Controller.ControlTranslator.Instance(DataCollection.CurrentInstance);
            cT.TranslateTextBlock(this.TextBlockInformation, "Hilfestellungen sind online zu finden. Einfach auf den Button klicken, um zur Onlinedokumentation zu gelangen.");
        }
    }
}
