/*
 * A dialog that creates or edits a ProcessProjectType through the GenericHandler base. Both
 * constructors hand an entity to Initialize, which builds a single user control with a required
 * Name field, sizes the window to 400 wide and to its content height, sets the translated title
 * and fills the form. Save validates, lets SaveGeneric copy the form values, marks the entity
 * changed, passes it to StoringProcessor, adds it to the collection's ProcessProjectTypes and
 * refreshes the "Ressources" grid.
 */
using System.Collections.Generic;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    public class ProcessProjectTypeHandler : GenericHandler<ProcessProjectType>
    {
        public ProcessProjectTypeHandler(DataCollection dataCollection) : base(dataCollection)
        {
            ProcessProjectType processProjectType = new ProcessProjectType
            {
                IsLoaded = true,
            };
            this.Initialize(processProjectType);
        }

        public ProcessProjectTypeHandler(DataCollection dataCollection, ProcessProjectType processProjectType) : base(dataCollection)
        {
            this.Initialize(processProjectType);
        }

        private void Initialize(ProcessProjectType processProjectType)
        {
            List<IStorableHandlerUserControl<ProcessProjectType>> storableHandlerUserControls = new List<IStorableHandlerUserControl<ProcessProjectType>>();

            GenericUserControl<ProcessProjectType> userControlGeneral = new GenericUserControl<ProcessProjectType>();
            List<IGenericUserControlElement> userControlGeneralElements = new List<IGenericUserControlElement>
            {
                new StringGenericUserControlElement
                {
                    BindingPath = "Name",
                    LabelText = "FormName",
                    IsRequired = true
                },
            };
            userControlGeneral.BuildUI(userControlGeneralElements);
            storableHandlerUserControls.Add(userControlGeneral);

            this.SizeToContent = SizeToContent.Height;
            this.Width = 400;
            this.ResizeMode = ResizeMode.NoResize;

            // BuildUI comes before AugmentForm, which fills the controls it creates.
            BuildUI(storableHandlerUserControls);

            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessProjectType");

            this.AugmentForm(processProjectType);
        }

        public override bool Save()
        {
            bool saveSuccessful = false;

            if (this.Validate())
            {
                saveSuccessful = this.SaveGeneric();

                if (saveSuccessful)
                {
                    // Every successful save flags the entity as changed, whether it is new or
                    // edited, before it goes to the storing processor.
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);

                    // AddUnique keeps an edited entity from appearing twice in the collection.
                    _dataCollection.ProcessProjectTypes.AddUnique(this.CurrentStorable);

                    Di.Get<ITabManager>().RefreshDataGrid("Ressources");
                }
            }

            return saveSuccessful;
        }

        public override bool Validate()
        {
            return base.ValidateGeneric();
        }
    }
}
