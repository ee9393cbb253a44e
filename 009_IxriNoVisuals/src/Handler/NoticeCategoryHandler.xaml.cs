/*
 * Defines the dialog for a NoticeCategory on top of GenericHandler. The constructor builds one
 * generic user control holding a single required Name field, fixes the window width, titles the
 * window and loads a new category into the form. Saving validates through the generic base, stores
 * the category and adds it to the data collection's notice categories.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;

using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public class NoticeCategoryHandler : GenericHandler<NoticeCategory>
    {
        public NoticeCategoryHandler(DataCollection dataCollection)
            : base(dataCollection)
        {
            var storableHandlerUserControlList = new List<IxriNo.Visuals.Models.IStorableHandlerUserControl<NoticeCategory>>();

            var StorableHandlerUserControl = new GenericUserControl<NoticeCategory>();
            var nonGenericGenericTileElements = new List<IGenericUserControlElement>();

            // Text
            nonGenericGenericTileElements.Add(new StringGenericUserControlElement()
            {
                BindingPath = "Name",
                LabelText = "FormName",
                IsRequired = true,
                Width = 350,
                HorizontalAlignment = HorizontalAlignment.Left
            });

            // BuildUI on the user control has to run before the control is passed to the handler's
            // own BuildUI below.
            StorableHandlerUserControl.BuildUI(nonGenericGenericTileElements);

            storableHandlerUserControlList.Add(StorableHandlerUserControl);

            this.SizeToContent = SizeToContent.Height;
            this.Width = 400;
            this.ResizeMode = ResizeMode.NoResize;

            BuildUI(storableHandlerUserControlList);
            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoticeCategory");

            // IsLoaded is set to true on the new category before it is bound to the form.
            AugmentForm(new NoticeCategory() { IsLoaded = true });
        }

        public void AugmentGrid(NoticeCategory noticeCategory) { }

        /// <summary>
        /// After a successful generic save, the category is flagged as changed so that
        /// HandleStorable stores it. AddUnique keeps a repeated save from adding the same category
        /// to the collection twice.
        /// </summary>
        public override bool Save()
        {
            bool saved = false;

            if (Validate())
            {
                saved = SaveGeneric();

                if (saved)
                {
                    this.CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(this.CurrentStorable);

                    this._dataCollection.NoticeCategories.AddUnique(this.CurrentStorable);
                }
            }
            return saved;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }
    }
}
