/*
 * Shows a message, optionally followed by the translated question whether the article should be
 * added, and reports the user's answer through Saved. Only OK sets the flag before closing; Cancel
 * and any other way of closing leave it false, so a caller reads Saved after the window has
 * closed.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Handler
{
    /// <summary>
    /// A window to show a message and optionally ask whether an article should be added.
    /// </summary>
    public partial class PopupAddArticle : Window
    {
        private DataCollection _dataCollection;

        /// <summary>
        /// Starts false and is set only in ButtonOK_Click.
        /// </summary>
        private bool _saved;

        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Initializes a popup add article.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        public PopupAddArticle(DataCollection dataCollection, string errorMessage, bool addQuestionToAdd = true)
        {
            InitializeComponent();
            // TranslateControls also stores the data collection, so the assignment below repeats
            // it.
            TranslateControls(dataCollection);
            _dataCollection = dataCollection;

            // AppendLine puts each part on its own line: a message "Not found" with the question
            // gives "Not found", a line break, the translated question, then a trailing line
            // break.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(errorMessage);
            if (addQuestionToAdd)
            {
                sb.AppendLine(dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionAddArticle"));
            }
            TextBlockErrorMessage.Text = sb.ToString();
        }

        private void TranslateControls(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            // Culture setup runs before the button captions are translated.
            CultureControls.InitializeCulture(dataCollection);

            var translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateButton(ButtonOK, "ButtonOK");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so the value is already in place when the caller checks Saved after
            // the window closes.
            _saved = true;
            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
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
                // Brings the owning window back to the front; a popup shown without an owner skips
                // this.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
