/*
 * Holds an array of export mappings for one dynamic configuration parameter and lets the user edit
 * it in a separate ExportMappingEditor window. AugmentForm keeps the context, reads the target
 * type from the ExportMappingArrayAttribute marshaller and decodes the saved array. If that array
 * is missing or empty, it builds default mappings from a new instance of the target type. The
 * editor writes back into _model through a callback, and Validate and Save marshal whatever _model
 * holds at that moment.
 */
using IxriNo.DataWarehouse.Controller.STM.Tasks;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
    public partial class ExportMappingArrayPropertyUserControl : UserControl, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context>
    {
        /// <summary>
        /// Target type read from the marshaller attribute; an instance is created only when no
        /// mappings are stored.
        /// </summary>
        private Type _targetType;
        /// <summary>
        /// Current mappings; set by loading, by the defaults or by the editor's callback.
        /// </summary>
        private ExportMapping[] _model;
        private IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context _storable;

        public ExportMappingArrayPropertyUserControl()
        {
            InitializeComponent();
        }


        #region IStorableHandlerUserControl implementation

        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }
        public IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context CurrentStorable { get { return _storable; } }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Only the flag is recorded; no control is disabled here.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            IsReadOnly = readOnly;
        }

        public bool Validate()
        {
            return _storable.Marshaller.Validate(GetParameterValue());
        }

        public bool Save()
        {
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();
            Saved = true;
            return Saved;
        }

        /// <summary>
        /// Marshals _model as it stands, which is null if nothing was decoded and no defaults were
        /// built.
        /// </summary>
        private string GetParameterValue()
        {
            return _storable.Marshaller.ToString(_model);
        }

        public void AugmentForm(IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context storable)
        {
            _storable = storable;

            ControlTranslator controlTranslator = ControlTranslator.Instance(DataWarehouse.DataCollection.CurrentInstance);

            controlTranslator.TranslateTextBlock(TextBlock, "FormProperties");

            // Direct cast: the marshaller must be an ExportMappingArrayAttribute, otherwise this
            // throws InvalidCastException.
            _targetType = ((ExportMappingArrayAttribute)_storable.Marshaller).TargetType;

            if (_storable.Parameter.Value!=null)
            {
            _model = (ExportMapping[])_storable.Marshaller.FromString(_storable.Parameter.Value);
            }

            // Defaults are built only when the target instance is a
            // SalesReportExportTask.PositionModel. They consist of one mapping per exportable
            // property that carries just its name, so three exportable properties give three
            // mappings. For any other target type _model is left as it was.
            if (_model == null || _model.Length <1)
            {
                var instance = Activator.CreateInstance(_targetType) as IExportable;
                if (instance is SalesReportExportTask.PositionModel model)
                {
                    _model = model.ExportableProperties.Select(p => new ExportMapping()
                    {
                        PropertyName = p.PropertyName
                    }).ToArray();
                }
            }



        }

        private void ButtonEditProperties_Click(object sender, RoutedEventArgs e)
        {
            // Disabled while an editor is open, so only one editor window can exist for this
            // control at a time.
            ButtonEditProperties.IsEnabled = false;

            // The editor receives the current array and a callback that replaces _model with the
            // edited mappings. Owner ties the editor to the window that contains this control.
            var exportMappingEditor = new ExportMappingEditor(_model,
                (ExportMapping[] m) =>
                {
                    _model = m;
                })
            { Owner = Window.GetWindow(this) };

            // Re-enabled when the editor closes, whether or not the callback ran.
            exportMappingEditor.Closed += (object sdr, EventArgs args) =>
            {
                ButtonEditProperties.IsEnabled = true;
            };

            // Show is not modal, so this returns at once and _model changes later through the
            // callback.
            exportMappingEditor.Show();
        }
        #endregion
    }
}
