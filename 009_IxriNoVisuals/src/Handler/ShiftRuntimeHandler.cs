/*
 * Asks the user for a number of days and exposes the result through the public ShiftDays and Saved
 * properties. Saving copies the spinner value into ShiftDays and sets Saved. Save and Cancel go
 * through routed commands bound both to the buttons and to Ctrl+Enter and Escape. When the window
 * closes without a save, the current user's ShowSaveQuestionOnClosing setting decides whether a
 * Yes/No/Cancel question appears: Yes takes the value as Save would, and Cancel keeps the window
 * open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ShiftRuntimeHandler.xaml
    /// </summary>
    public partial class ShiftRuntimeHandler : Window
    {
        /// <summary>
        /// Stays 0 until a save happens, and is written only inside Save from
        /// NumericUpDownDays.NumValue.
        /// </summary>
        public int ShiftDays { get; set; }
        /// <summary>
        /// Set before Close in the save paths, so that Window_Closing sees it and skips the closing
        /// question.
        /// </summary>
        public bool Saved { get; set; }

        private DataCollection _dataCollection;

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public ShiftRuntimeHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            // Initialize touches named controls, so it must follow InitializeComponent.
            Initialize(dataCollection);
        }


        /// <summary>
        /// Initalisierung des Fensters
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            TranslateControl();
            HandleCommandBindings();

            // Lowering the minimum to int.MinValue allows negative day counts as well as positive
            // ones; no maximum is set here.
            NumericUpDownDays.MinValue = int.MinValue;            
        }


        /// <summary>
        /// Übersetzung der Formularelemente
        /// </summary>
        private void TranslateControl()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "ShiftRuntime");                                    
            controlTranslator.TranslateLabel(LabelShiftDays, "FormDays");
            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }


        /// <summary>
        /// Definiert die Befehle
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cbSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+Enter and Escape invoke the same commands as the buttons, so keyboard and mouse
            // reach the same click handlers.
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }


        #region Methods

        /// <summary>
        /// Übernimmt die eingegebenen Tage
        /// </summary>
        private bool Save()
        {
            // The spinner value is copied unchanged, negative values included, and success is
            // reported.
            ShiftDays = NumericUpDownDays.NumValue;
            return true;
        }

        #endregion

        #region EventHandler

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(Save())
                {
                    // Saved must be set before Close, because Close raises Window_Closing, which
                    // would otherwise ask the save question again.
                    Saved = true;
                    Close();
                }                
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancel only closes the window, and Window_Closing then decides whether to ask,
                // so Cancel or Escape can still end up storing the value.
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();


            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Example: the user types 5 and presses Escape with the setting on. Yes sets
                // ShiftDays to 5 and Saved to true, No closes with Saved false and ShiftDays
                // unchanged, and Cancel sets e.Cancel so the window stays open.
                if (_dataCollection.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult question = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (question == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true; //Closing des aktuellen Forms abbrechen, da beim automatischen Speichern ein Fehler auftritt
                        }
                    }
                    else if (question == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        #endregion EventHandler
    }
}
