/*
 * Builds the edit dialog for a Priority on top of the generic handler. It has one generic control
 * with bound name, sort order and description fields, a fixed width and a height that follows the
 * content. The form starts from a new, already loaded Priority. Save runs the generic validation
 * and save, then stores the priority and adds it to the data collection's priorities.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;

namespace IxriNo.Visuals.Handler
{
    public class PriorityHandler : GenericHandler<Priority>
    {
        public PriorityHandler(DataCollection dataCollection) : base(dataCollection)
        {
            List<IStorableHandlerUserControl<Priority>> uc = new List<IStorableHandlerUserControl<Priority>>();

            GenericUserControl<Priority> guc = new GenericUserControl<Priority>();
            List<IGenericUserControlElement> userControlElements = new List<IGenericUserControlElement>();
            // Name is the only required field; the description may stay empty.
            userControlElements.Add(new StringGenericUserControlElement { BindingPath = "Name", LabelText = "FormName", IsRequired = true });
            // The sort number has a lower bound of 0.
            userControlElements.Add(new IntGenericUserControlElement { BindingPath = "SortOrder", LabelText = "FormSortingNumber", MinValue = 0 });
            userControlElements.Add(new StringGenericUserControlElement { BindingPath = "Description", LabelText = "FormDescription", IsRequired = false });
            guc.BuildUI(userControlElements);

            uc.Add(guc);

            // The height follows the content and the width stays fixed at 400, because resizing is
            // turned off.
            this.SizeToContent = System.Windows.SizeToContent.Height;
            this.Width = 400;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;

            this.BuildUI(uc);
            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("Priority");
            // The form is filled with a new Priority marked as loaded, so the dialog opens blank
            // for a new entry.
            this.AugmentForm(new Priority() { IsLoaded = true });
        }

        #region Methods

        public override bool Save()
        {
            bool result = false;
            if (this.Validate())
            {
                result = this.SaveGeneric();
                // When SaveGeneric fails, nothing is stored or added and Save returns false.
                if (result)
                {
                    this.CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(this.CurrentStorable);
                    // The saved priority goes into the data collection's priorities through
                    // AddUnique.
                    this._dataCollection.Priorities.AddUnique(this.CurrentStorable);
                }
            }
            return result;
            }

        public override bool Validate()
                {
            return this.ValidateGeneric();
                }

        #endregion
                }
                }
