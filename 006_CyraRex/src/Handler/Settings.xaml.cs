/*
 * Wires the settings window's navigation buttons and template-grid actions to routed commands, and
 * switches which content grid is shown. HandleCommandBindings creates one CommandBinding per
 * command, adds it to the window's CommandBindings, and assigns the command to its button, so a
 * click raises the command and the window's binding sends it to an Executed or CanExecute handler.
 * Each navigation handler checks _disableChangeContent and then calls SetContent with a
 * button-name constant. SetContent resets every button highlight, highlights the chosen button,
 * swaps the visible grid through _currentShownGrid, and updates the Prev, Next and ButtonSave2
 * state. _currentShownGrid must hold a grid before the first SetContent call, because its
 * Visibility is set without a null check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using AvalonDock;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using nGantt;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class SettingsHandler : System.Windows.Window
    {
        #region helper procedures

        /// <summary>
        /// Registers every binding on the window itself; commands raised by buttons or key gestures
        /// inside the window route up to these bindings. Each navigation block has three steps:
        /// pair a command with its Executed handler, add the pair to this.CommandBindings, then set
        /// the button's Command. If a block's Add step is dropped, clicking that button reaches no
        /// handler in this window.
        /// </summary>
        private void HandleCommandBindings()
        {
            // These navigation bindings have no CanExecute handler, so WPF treats the command as
            // executable whenever it reaches this window with an Executed handler attached.
            CommandBinding binding_ChangeContentWelcome = new CommandBinding(CommandChangeContentWelcome, CommandChangeContentWelcomeExecuted);
            this.CommandBindings.Add(binding_ChangeContentWelcome);

            // Setting Command, rather than hooking Click, makes the button raise the routed
            // command. The button's enabled state then follows the command's CanExecute result.
            ButtonWelcome.Command = CommandChangeContentWelcome;

            CommandBinding binding_ChangeContentLocalization = new CommandBinding(CommandChangeContentLocalization, CommandChangeContentLocalizationExecuted);
            this.CommandBindings.Add(binding_ChangeContentLocalization);

            // ButtonGeneralSettings is bound to the Localization command, and its handler passes
            // BUTTON_GENERAL_SETTINGS. SetContent maps that constant to GridLocalization, so the
            // button name, command name and grid name differ here.
            ButtonGeneralSettings.Command = CommandChangeContentLocalization;


            CommandBinding binding_ChangeContentClients = new CommandBinding(CommandChangeContentClients, CommandChangeContentClientsExecuted);
            this.CommandBindings.Add(binding_ChangeContentClients);

            ButtonClients.Command = CommandChangeContentClients;


            CommandBinding binding_ChangeContentBankAccounts = new CommandBinding(CommandChangeContentBankAccounts, CommandChangeContentBankAccountsExecuted);
            this.CommandBindings.Add(binding_ChangeContentBankAccounts);

            ButtonBankAccounts.Command = CommandChangeContentBankAccounts;


            CommandBinding binding_ChangeContentGenericNumbers = new CommandBinding(CommandChangeContentGenericNumbers, CommandChangeContentGenericNumbersExecuted);
            this.CommandBindings.Add(binding_ChangeContentGenericNumbers);

            ButtonGenericNumbers.Command = CommandChangeContentGenericNumbers;


            CommandBinding binding_ChangeContentExportValidation = new CommandBinding(CommandChangeContentExportValidation, CommandChangeContentExportValidationExecuted);
            this.CommandBindings.Add(binding_ChangeContentExportValidation);

            // ButtonWorkflow is bound to the ExportValidation command, and that handler passes
            // BUTTON_WORKFLOW, which SetContent maps to GridWorkflow.
            ButtonWorkflow.Command = CommandChangeContentExportValidation;


            CommandBinding binding_ChangeContentRequiredFields = new CommandBinding(CommandChangeContentRequiredFields, CommandChangeContentRequiredFieldsExecuted);
            this.CommandBindings.Add(binding_ChangeContentRequiredFields);

            ButtonRequiredFields.Command = CommandChangeContentRequiredFields;


            CommandBinding binding_ChangeContentReminders = new CommandBinding(CommandChangeContentReminders, CommandChangeContentRemindersExecuted);
            this.CommandBindings.Add(binding_ChangeContentReminders);

            ButtonReminders.Command = CommandChangeContentReminders;


            CommandBinding binding_ChangeContentExportSettings = new CommandBinding(CommandChangeContentExportSettings, CommandChangeContentExportSettingsExecuted);
            this.CommandBindings.Add(binding_ChangeContentExportSettings);

            ButtonExportSettings.Command = CommandChangeContentExportSettings;

            CommandBinding binding_ChangeContentNetworkPathSettings = new CommandBinding(CommandChangeContentNetworkPathSettings, CommandChangeContentNetworkPathSettingsExecuted);
            this.CommandBindings.Add(binding_ChangeContentNetworkPathSettings);

            // Each remaining navigation block below repeats the same pattern, one command per
            // button. Adding a new page needs a binding here, an Executed handler, a constant and
            // a branch in SetContent.
            ButtonNetworkPathSettings.Command = CommandChangeContentNetworkPathSettings;

            CommandBinding binding_ChangeContentTimeRequests = new CommandBinding(CommandChangeContentTimeRequests, CommandChangeContentTimeRequestsExecuted);
            this.CommandBindings.Add(binding_ChangeContentTimeRequests);

            ButtonTimeRequests.Command = CommandChangeContentTimeRequests;

            CommandBinding binding_ChangeContentSharepoint = new CommandBinding(CommandChangeContentSharepoint, CommandChangeContentSharepointExecuted);
            this.CommandBindings.Add(binding_ChangeContentSharepoint);

            ButtonSharepoint.Command = CommandChangeContentSharepoint;

            CommandBinding binding_ChangeContentTemplate = new CommandBinding(CommandChangeContentTemplate, CommandChangeContentTemplateExecuted);
            this.CommandBindings.Add(binding_ChangeContentTemplate);

            ButtonTemplates.Command = CommandChangeContentTemplate;


            CommandBinding binding_ChangeContentTelephony = new CommandBinding(CommandChangeContentTelephony, CommandChangeContentTelephonyExecuted);
            this.CommandBindings.Add(binding_ChangeContentTelephony);

            ButtonTelephony.Command = CommandChangeContentTelephony;

            CommandBinding binding_ChangeContentSTM = new CommandBinding(CommandChangeContentSTM, CommandChangeContentSTMExecuted);
            this.CommandBindings.Add(binding_ChangeContentSTM);

            ButtonSTM.Command = CommandChangeContentSTM;

            CommandBinding binding_ChangeContentCashRegister = new CommandBinding(CommandChangeContentCashRegister, CommandChangeContentCashRegisterExecuted);
            this.CommandBindings.Add(binding_ChangeContentCashRegister);

            ButtonCashRegister.Command = CommandChangeContentCashRegister;

            CommandBinding binding_ChangeContentProcessScreens = new CommandBinding(CommandChangeContentProcessScreens, CommandChangeContentProcessScreensExecuted);
            this.CommandBindings.Add(binding_ChangeContentProcessScreens);

            ButtonProcessScreens.Command = CommandChangeContentProcessScreens;

            CommandBinding binding_ChangeContentOfficeScreens = new CommandBinding(CommandChangeContentOfficeScreens, CommandChangeContentOfficeScreensExecuted);
            this.CommandBindings.Add(binding_ChangeContentOfficeScreens);

            ButtonOfficeScreens.Command = CommandChangeContentOfficeScreens;

            CommandBinding binding_ChangeContentScreenAutomation = new CommandBinding(CommandChangeContentScreenAutomation, CommandChangeContentScreenAutomationExecuted);
            this.CommandBindings.Add(binding_ChangeContentScreenAutomation);

            ButtonScreenAutomation.Command = CommandChangeContentScreenAutomation;

            CommandBinding binding_ChangeContentInterfaces = new CommandBinding(CommandChangeContentInterfaces, CommandChangeContentInterfacesExecuted);
            this.CommandBindings.Add(binding_ChangeContentInterfaces);

            ButtonInterfaces.Command = CommandChangeContentInterfaces;

            // Template actions use the three-argument constructor, so each command also gets a
            // CanExecute handler. WPF re-queries these handlers, and the bound buttons enable or
            // disable themselves as the DataGridTemplates selection changes.
            CommandBinding binding_TemplateNew = new CommandBinding(CommandTemplateNew, ButtonTemplateNew_Click, CanCreateTemplate);
            CommandBinding binding_TemplateEdit = new CommandBinding(CommandTemplateEdit, ButtonTemplateEdit_Click, CanEditTemplate);
            CommandBinding binding_TemplateDelete = new CommandBinding(CommandTemplateDelete, ButtonTemplateDelete_Click, CanDeleteTemplate);
            CommandBinding binding_TemplateCopy = new CommandBinding(CommandTemplateCopy, ButtonTemplateCopy_Click, CanCopyTemplate);
            CommandBinding binding_TemplateArchive = new CommandBinding(CommandTemplateArchive, ButtonTemplateArchive_Click, CanArchiveTemplate);
            // The variable is named binding_UnTemplateArchive but binds CommandTemplateUnArchive
            // to ButtonTemplateUnArchive_Click.
            CommandBinding binding_UnTemplateArchive = new CommandBinding(CommandTemplateUnArchive, ButtonTemplateUnArchive_Click, CanUnArchiveTemplate);
            this.CommandBindings.Add(binding_TemplateNew);
            this.CommandBindings.Add(binding_TemplateEdit);
            this.CommandBindings.Add(binding_TemplateDelete);
            this.CommandBindings.Add(binding_TemplateCopy);
            this.CommandBindings.Add(binding_TemplateArchive);
            this.CommandBindings.Add(binding_UnTemplateArchive);

            // Assigning the commands after the bindings are added means the first CanExecute query
            // already finds its handlers.
            ButtonTemplateNew.Command = CommandTemplateNew;
            ButtonTemplateEdit.Command = CommandTemplateEdit;
            ButtonTemplateDelete.Command = CommandTemplateDelete;
            ButtonTemplateCopy.Command = CommandTemplateCopy;
            ButtonTemplateArchive.Command = CommandTemplateArchive;
            ButtonTemplateUnArchive.Command = CommandTemplateUnArchive;

            // The Delete key on the templates grid raises the same command as
            // ButtonTemplateDelete. CanDeleteTemplate therefore also blocks the keyboard path when
            // nothing is selected.
            Auxiliaries.AddKeyGesture(DataGridTemplates, Key.Delete, ModifierKeys.None, CommandTemplateDelete);


            // Save and Cancel get no CanExecute handler, so they are executable whenever the
            // command reaches this window.
            CommandBinding binding_Save = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBinding binding_Cancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(binding_Save);
            this.CommandBindings.Add(binding_Cancel);

            // Ctrl+S and Ctrl+Return both raise CommandSave, and Escape raises CommandCancel.
            // Because the gestures are attached to the window, they work from any of the content
            // grids.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

        }

        /// <summary>
        /// Creating a template does not depend on the grid selection, so the New button and command
        /// stay enabled at all times.
        /// </summary>
        void CanCreateTemplate(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        void CanEditTemplate(Object sender, CanExecuteRoutedEventArgs e)
        {
            // True for one or more selected rows, including several at once. How many items the
            // edit handler then works on is decided by ButtonTemplateEdit_Click.
            e.CanExecute = DataGridTemplates.SelectedItems.Count > 0;
        }

        void CanArchiveTemplate(Object sender, CanExecuteRoutedEventArgs e)
        {
            // Archive, unarchive, delete and copy use the same selection test as edit. A row
            // counts here whether or not it is already archived.
            e.CanExecute = DataGridTemplates.SelectedItems.Count > 0;
        }
        void CanUnArchiveTemplate(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTemplates.SelectedItems.Count > 0;
        }
        void CanDeleteTemplate(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTemplates.SelectedItems.Count > 0;
        }
        void CanCopyTemplate(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridTemplates.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Welcome page handler. As in every navigation handler below, the _disableChangeContent
        /// guard turns the command into a no-op while set. Any exception from SetContent is logged,
        /// not rethrown, so a failed switch leaves the window open.
        /// </summary>
        private void CommandChangeContentWelcomeExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_WELCOME);
                }
            }
            catch (Exception exc)
            {
                // The second argument passed to Log is null in every handler here.
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridLocalization via the BUTTON_GENERAL_SETTINGS constant. The guard and catch
        /// behave as in the Welcome handler.
        /// </summary>
        private void CommandChangeContentLocalizationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_GENERAL_SETTINGS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridClients. This page is not in the list that shows ButtonSave2, so that button
        /// ends up hidden.
        /// </summary>
        private void CommandChangeContentClientsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_CLIENTS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridBankAccounts, one of the pages where SetContent makes ButtonSave2 visible.
        /// </summary>
        private void CommandChangeContentBankAccountsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_BANK_ACCOUNTS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridGenericNumbers, which also makes ButtonSave2 visible.
        /// </summary>
        private void CommandChangeContentGenericNumbersExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_GENERIC_NUMBERS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Passes BUTTON_WORKFLOW, so SetContent shows GridWorkflow and highlights ButtonWorkflow.
        /// </summary>
        private void CommandChangeContentExportValidationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_WORKFLOW);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridRequiredFields, and ButtonSave2 is hidden for this page.
        /// </summary>
        private void CommandChangeContentRequiredFieldsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_REQUIRED_FIELDS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one also records that the reminders page was opened.
        /// </summary>
        private void CommandChangeContentRemindersExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_REMINDERS);

                    // Set only when switching is allowed and SetContent returned without throwing.
                    // Nothing in this file sets it back to false.
                    _userWasInRemindersSettings = true;
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridExportSettings with ButtonSave2 visible.
        /// </summary>
        private void CommandChangeContentExportSettingsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_EXPORT_SETTINGS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridNetworkPathSettings with ButtonSave2 visible.
        /// </summary>
        private void CommandChangeContentNetworkPathSettingsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_NETWORK_PATH_SETTINGS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridTimeRequests, and ButtonSave2 is hidden here.
        /// </summary>
        private void CommandChangeContentTimeRequestsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_TIME_REQUESTS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridSharepoint, and ButtonSave2 is hidden here.
        /// </summary>
        private void CommandChangeContentSharepointExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_SHAREPOINT);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridTemplates, the page whose grid feeds the CanExecute handlers above.
        /// ButtonSave2 is visible here.
        /// </summary>
        private void CommandChangeContentTemplateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_TEMPLATES);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridTelephony with ButtonSave2 visible.
        /// </summary>
        private void CommandChangeContentTelephonyExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_TELEPHONY);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridSTM with ButtonSave2 visible.
        /// </summary>
        private void CommandChangeContentSTMExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_STM);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }
        /// <summary>
        /// Shows GridCashRegister, and ButtonSave2 is hidden here.
        /// </summary>
        private void CommandChangeContentCashRegisterExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_CASHREGISTER);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridProcessScreens with ButtonSave2 visible.
        /// </summary>
        private void CommandChangeContentProcessScreensExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_PROCESS_SCREENS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }


        /// <summary>
        /// Shows GridOfficeScreens with ButtonSave2 visible.
        /// </summary>
        private void CommandChangeContentOfficeScreensExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_OFFICE_SCREENS);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }


        /// <summary>
        /// Shows GridScreenAutomation, the page for which SetContent disables ButtonNext.
        /// </summary>
        private void CommandChangeContentScreenAutomationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_SCREEN_AUTOMATION);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Shows GridInterfaces. ButtonSave2 is hidden here, and ButtonNext stays enabled.
        /// </summary>
        private void CommandChangeContentInterfacesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!_disableChangeContent)
                {
                    SetContent(BUTTON_INTERFACES);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogExtensions.Log(exc, null);
            }
        }

        /// <summary>
        /// Make the correct grid visible for the given button
        /// The other contents are made invisible
        /// </summary>
        /// <param name="name">name of the corresponding button</param>
        private void SetContent(string name)
        {
            // Stays null if name matches no constant. In that case every highlight has already
            // been cleared and the current grid hidden before newGrid.Visibility throws.
            // _currentShownGrid then keeps its old value, and the calling handler logs the
            // exception.
            Grid newGrid = null;

            // All twenty navigation buttons are cleared first, so after the chain below exactly
            // one button carries the highlight brush. A new button left out of this list would
            // keep its highlight after another page is chosen.
            ButtonWelcome.Background = null;
            ButtonGeneralSettings.Background = null;
            ButtonClients.Background = null;
            ButtonBankAccounts.Background = null;
            ButtonGenericNumbers.Background = null;
            ButtonWorkflow.Background = null;
            ButtonRequiredFields.Background = null;
            ButtonReminders.Background = null;
            ButtonExportSettings.Background = null;
            ButtonNetworkPathSettings.Background = null;
            ButtonTimeRequests.Background = null;
            ButtonSharepoint.Background = null;
            ButtonTemplates.Background = null;
            ButtonTelephony.Background = null;
            ButtonSTM.Background = null;
            ButtonCashRegister.Background = null;
            ButtonProcessScreens.Background = null;
            ButtonOfficeScreens.Background = null;
            ButtonScreenAutomation.Background = null;
            ButtonInterfaces.Background = null;

            // Comparison is by string equality against the constants, and only the first matching
            // branch runs. Each branch sets both the target grid and the highlight of its own
            // button.
            if (name == BUTTON_WELCOME)
            {
                newGrid = GridWelcome;
                // A new SolidColorBrush is converted from the same hex string in every branch,
                // each time SetContent runs.
                ButtonWelcome.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_GENERAL_SETTINGS)
            {
                // The general-settings constant maps to GridLocalization, matching the
                // Localization command bound to ButtonGeneralSettings.
                newGrid = GridLocalization;
                ButtonGeneralSettings.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_CLIENTS)
            {
                newGrid = GridClients;
                ButtonClients.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_BANK_ACCOUNTS)
            {
                newGrid = GridBankAccounts;
                ButtonBankAccounts.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_GENERIC_NUMBERS)
            {
                newGrid = GridGenericNumbers;
                ButtonGenericNumbers.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_WORKFLOW)
            {
                // The workflow constant, which the ExportValidation command passes, maps to
                // GridWorkflow.
                newGrid = GridWorkflow;
                ButtonWorkflow.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_REQUIRED_FIELDS)
            {
                newGrid = GridRequiredFields;
                ButtonRequiredFields.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_REMINDERS)
            {
                newGrid = GridReminders;
                ButtonReminders.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_EXPORT_SETTINGS)
            {
                newGrid = GridExportSettings;
                ButtonExportSettings.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_NETWORK_PATH_SETTINGS)
            {
                newGrid = GridNetworkPathSettings;
                ButtonNetworkPathSettings.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_TIME_REQUESTS)
            {
                newGrid = GridTimeRequests;
                ButtonTimeRequests.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_SHAREPOINT)
            {
                newGrid = GridSharepoint;
                ButtonSharepoint.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_TEMPLATES)
            {
                newGrid = GridTemplates;
                ButtonTemplates.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_TELEPHONY)
            {
                newGrid = GridTelephony;
                ButtonTelephony.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_STM)
            {
                newGrid = GridSTM;
                ButtonSTM.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_CASHREGISTER)
            {
                newGrid = GridCashRegister;
                ButtonCashRegister.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_PROCESS_SCREENS)
            {
                newGrid = GridProcessScreens;
                ButtonProcessScreens.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_OFFICE_SCREENS)
            {
                newGrid = GridOfficeScreens;
                ButtonOfficeScreens.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_SCREEN_AUTOMATION)
            {
                newGrid = GridScreenAutomation;
                ButtonScreenAutomation.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }
            else if (name == BUTTON_INTERFACES)
            {
                // Interfaces is the last branch. A name not handled by any branch leaves newGrid
                // null.
                newGrid = GridInterfaces;
                ButtonInterfaces.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#83D0E4");
            }


            //Hide the currently shown content
            _currentShownGrid.Visibility = Visibility.Hidden;

            //Make the correct content visible
            newGrid.Visibility = Visibility.Visible;
            // Remembered so the next call knows which grid to hide. If the same page is chosen
            // twice, that grid is hidden and then made visible again, so it stays shown.
            _currentShownGrid = newGrid;

            //Disable buttons
            if (name == BUTTON_WELCOME)
            {
                // The Welcome page is treated as the first page, so Prev is disabled only there.
                ButtonPrev.IsEnabled = false;
            }
            else
            {
                ButtonPrev.IsEnabled = true;
            }
            if (name == BUTTON_SCREEN_AUTOMATION)
            {
                // Next is disabled only on the screen automation page. Every other name, including
                // BUTTON_INTERFACES, leaves Next enabled.
                ButtonNext.IsEnabled = false;
            }
            else
            {
                ButtonNext.IsEnabled = true;
            }


            //Show the second save button only for these contents
            if (name == BUTTON_BANK_ACCOUNTS || name == BUTTON_GENERIC_NUMBERS || name == BUTTON_WORKFLOW
                || name == BUTTON_EXPORT_SETTINGS || name == BUTTON_NETWORK_PATH_SETTINGS || name == BUTTON_TEMPLATES
                || name == BUTTON_TELEPHONY || name == BUTTON_STM || name == BUTTON_PROCESS_SCREENS
                || name == BUTTON_OFFICE_SCREENS  || name == BUTTON_SCREEN_AUTOMATION)
            {
                // Eleven of the twenty pages show ButtonSave2. Welcome, general settings, clients,
                // required fields, reminders, time requests, SharePoint, cash register and
                // interfaces do not.
                ButtonSave2.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed, so the button keeps its layout space and the
                // surrounding layout does not shift between pages.
                ButtonSave2.Visibility = Visibility.Hidden;
            }


        }

        #endregion helper procedures
    }
}
