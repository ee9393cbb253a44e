/*
 * Defines a storable print-server record in the "printserver" table. It holds an owner type, a
 * template referenced by hashcode, a visibility flag and a printer name. Persisted setters go
 * through SetPropertyField, while the Template property resolves its hashcode against the current
 * DataCollection on each read.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "printserver")]
    public class PrintServer : StorableBaseNamed, ICloneable<PrintServer>
    {
        private OwnerType _ownerType;
        private string _templateHashcode;
        private bool _visibleForAll;
        private string _printerName;

        /// <summary>
        /// The column name is set explicitly to "OwnerType".
        /// </summary>
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public OwnerType OwnerType
        {
            get
            {
                return _ownerType;
            }
            set
            {
                SetPropertyField(ref _ownerType, value);
            }
        }

        [StorableProperty()]
        public string TemplateHashcode
        {
            get
            {
                return _templateHashcode;
            }
            set
            {
                SetPropertyField(ref _templateHashcode, value);
            }
        }

        /// <summary>
        /// This property is not persisted: only TemplateHashcode is stored. The getter looks the
        /// template up on every access, and assigning null clears the hashcode.
        /// </summary>
        public Template Template
        {
            get
            {
                return DataCollection.CurrentInstance.GetTemplate(TemplateHashcode);
            }
            set
            {
                if (value == null)
                {
                    TemplateHashcode = null;
                }
                else
                {
                    TemplateHashcode = value.Hashcode;
                }
            }
        }

        [StorableProperty()]
        public bool VisibleForAll
        {
            get
            {
                return _visibleForAll;
            }
            set
            {
                SetPropertyField(ref _visibleForAll, value);
            }
        }

        [StorableProperty()]
        public string PrinterName
        {
            get
            {
                return _printerName;
            }
            set
            {
                SetPropertyField(ref _printerName, value);
            }
        }


        /// <summary>
        /// Builds the label from the translated remote-printing task name, followed by Name.
        /// </summary>
        public override string ToString()
        {
            return DataCollection.CurrentInstance.GetTranslation("IxriNo.DataWarehouse.Controller.STM.Tasks.RemotePrintingTask") + ": " + Name;
        }

        public PrintServer() : base()
        {
        }

        /// <summary>
        /// GenericCloneController fills the instance passed in rather than creating a new one, so
        /// clonedObject must already exist.
        /// </summary>
        public void Clone(ref PrintServer clonedObject)
        {
            Controller.Generic.GenericCloneController.Clone(this, clonedObject);
        }
    }
}
