/*
 * Edits the web service connection part of a Settings object: URL, port, SSL flag and client id.
 * Initialize must run after construction; it stores the owner and data collection, limits the port
 * box to positive numeric input, translates the labels and initializes the nested connections
 * control. AugmentForm copies a Settings object's values into the controls, and Save writes the
 * control values back onto the given object.
 */
#define JT

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.CodeDom.Compiler;
using System.Data.SqlTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using TextBox = System.Windows.Controls.TextBox;


namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für WebServiceSettingsUserControl.xaml
    /// </summary>
    public partial class WebServiceSettingsUserControl
    {
        Window _owner;
        DataCollection _dataCollection;

        public WebServiceSettingsUserControl() {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection) {
            _owner = owner;
            _dataCollection = dataCollection;
            // The numeric restriction on the port box keeps Save's ToInt conversion working on
            // digit-only text.
            DataWarehouse.Controller.ValidationController.EnableTextBoxValidationPositiveNumeric(TextBoxWebservicePort);

            TranslateControls();
            BelvidorConnectionsUserControl.Initialize(_owner, _dataCollection);
        }

        void TranslateControls() {
            var df = ControlTranslator.Instance(_dataCollection);
            df.TranslateTextBlock(TextBlockHeadlineWebservice, "HeadlineWebservice");
            df.TranslateLabel(LabelWebserviceUrl, "FormWebserviceUrl");
            df.TranslateLabel(LabelWebservicePort, "FormWebservicePort");
            df.TranslateLabel(LabelWebserviceUseSsl, "FormWebserviceUseSsl");
            df.TranslateLabel(LabelWebserviceClientId, "FormWebserviceClientId");

        }

        public void AugmentForm(DataWarehouse.Models.Storable.Settings settings) {
            TextBoxWebserviceUrl.Text = settings.WebserviceUrl;
            // The int port is shown as text, for example 8080 becomes "8080".
            TextBoxWebservicePort.Text = settings.WebservicePort.ToString();
            TextBoxWebserviceUseSll.IsChecked = settings.WebserviceUseSsl;
            TextBoxWebserviceClientId.Text = settings.WebserviceClientId;
        }

        public void Save(DataWarehouse.Models.Storable.Settings settings) {
            settings.WebserviceUrl = TextBoxWebserviceUrl.Text;
            settings.WebservicePort = TextBoxWebservicePort.Text.ToInt();
            // IsChecked is a nullable bool, and Value throws if the check box is in the
            // indeterminate state.
            settings.WebserviceUseSsl = TextBoxWebserviceUseSll.IsChecked.Value;
            settings.WebserviceClientId = TextBoxWebserviceClientId.Text;
        }
    }
}
