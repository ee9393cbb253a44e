/*
 * Shows one mail: the header fields in labels and the body in a WebView2 browser with scripts
 * turned off. Initialize translates the labels and starts InitializeAsync without awaiting it.
 * Augment and Clear each await EnsureCoreWebView2Async themselves, so they can be called before
 * that setup has finished. All instances share one CoreWebView2Environment in a static field,
 * which is created on first use with the application folder as the user data folder.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using Microsoft.Web.WebView2.Core;
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;


namespace IxriNo.Visuals.Resources
{
    public partial class MailDetailUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;
        private Mail _mail;
        /// <summary>
        /// Static, so every instance uses the environment that the first InitializeAsync call
        /// created.
        /// </summary>
        public static CoreWebView2Environment WVEnvironment;


        public MailDetailUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            this._dataCollection = dataCollection;
            this._owner = owner;
            HandleTranslation();
            // Not awaited. Failures are logged inside InitializeAsync, and Initialize returns at
            // once.
            InitializeAsync().ConfigureAwait(true);
        }







        public async Task InitializeAsync()
        {
            try
            {
                if (WVEnvironment == null)
                    WVEnvironment = await CoreWebView2Environment.CreateAsync(null, AppDataFiles.APPLICATION_FOLDER);

                await WebBrowser.EnsureCoreWebView2Async(WVEnvironment).ConfigureAwait(true);
                // Scripts are turned off, so an HTML body is shown without running any script it
                // contains.
                WebBrowser.CoreWebView2.Settings.IsScriptEnabled = false;
            }
            catch (Exception e)
            {
                e.Log();
            }
        }


        public async void Augment(Mail mail)
        {

            _mail = mail;

            string html;

            string body = "";

            // An HTML body goes into the page unchanged. Only plain text is encoded below.
            if (mail.IsHtml)
            {
                body = mail.Body;
            }
            else
            {
                if (!string.IsNullOrEmpty(mail.Body))
                {
                    // Plain text is HTML-encoded first and then newlines become <br>. For example,
                    // "a<b\nc" becomes "a&lt;b<br>c". Reversing the order would encode the <br>
                    // tags too.
                    body = WebUtility.HtmlEncode(mail.Body);
                    body = body.Replace("\n", "<br>");
                }
            }



            // The body is wrapped in a full document with a UTF-8 charset and a white background.
            html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body style= 'background-color: white;'>" + body + "</body></html>";

            // Augment can run before the unawaited InitializeAsync has finished, so the core is
            // ensured here and scripts are turned off again before navigating.
            await WebBrowser.EnsureCoreWebView2Async();
            WebBrowser.CoreWebView2.Settings.IsScriptEnabled = false;
            WebBrowser.NavigateToString(html);


            LabelCcValue.Content = _mail.Cc;
            LabelDateValue.Content = _mail.DateReceived;
            LabelFromValue.Content = _mail.From;
            LabelSubjectValue.Content = _mail.Subject;
            LabelToValue.Content = _mail.To;

            // The size warning panel is shown or hidden on every call, so it never carries over
            // from the previous mail.
            if(mail.IsOverSize)
            {
                WrapPanelEmailSizeWarning.Visibility = Visibility.Visible;
            }
            else
            {
                WrapPanelEmailSizeWarning.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Because the method is async void, callers cannot await it. The page is cleared only once
        /// the core exists.
        /// </summary>
        public async void Clear()
        {
            await WebBrowser.EnsureCoreWebView2Async();
            WebBrowser.NavigateToString("<html><body></body></html>");
        }

        
        private void HandleTranslation()
        {
            _dataCollection.InitializeCulture();
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateLabel(LabelCc, "FormCc");
            translator.TranslateLabel(LabelDate, "FormDate");
            translator.TranslateLabel(LabelFrom, "FormFrom");
            translator.TranslateLabel(LabelSubject, "FormSubject");
            translator.TranslateLabel(LabelTo, "FormTo");
            translator.TranslateLabel(LabelEmailSizeWarning, "EmailSizeFlagInfoText");
        }

    }
}
