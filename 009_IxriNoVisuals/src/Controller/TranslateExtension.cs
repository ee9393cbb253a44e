/*
 * A XAML markup extension that turns a key into translated text when the XAML is loaded. Without a
 * Configuration instance the key itself is shown.
 */
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Windows.Markup;

namespace IxriNo.Visuals.Controller
{
    [MarkupExtensionReturnType(typeof(string))]
    public class TranslateExtension : MarkupExtension
    {
        private string _key;
        /// <summary>
        /// Ties Key to the constructor's key parameter, so XAML writers can emit the positional
        /// form.
        /// </summary>
        [ConstructorArgument("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        public TranslateExtension(string key)
        {
            _key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Configuration.Instance == null) return _key;
            // The result is a plain string, not a binding, so it does not change after the XAML is
            // loaded.
            return Configuration.Instance.TranslationCollection.GetTranslation(_key);
        }
    }
}
