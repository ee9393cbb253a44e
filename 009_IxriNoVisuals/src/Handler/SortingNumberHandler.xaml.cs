/*
 * Builds a small fixed-width dialog for an ArticleSummary whose only input is an integer field
 * bound to the SortingNumber property. Saving and validation are left to the generic base handler.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;



using System.Linq.Expressions;


using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Models;

using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using System.Windows.Threading;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Handler
{
    public class SortingNumberHandler : GenericHandler<ArticleSummary>
    {
        public SortingNumberHandler(DataCollection dataCollection)
            : base(dataCollection)
        {

            var stHandlerUserControls = new List<IStorableHandlerUserControl<ArticleSummary>>();

            // The element list is first turned into this control's UI. The finished control is
            // then handed to the window's own BuildUI below.
            var sortingNumberControl = new GenericUserControl<ArticleSummary>();
            var genericElements = new List<IGenericUserControlElement>()
            {
                new IntGenericUserControlElement()                
                    {                       
                        BindingPath = "SortingNumber",
                        LabelText= "FormSortingNumber" 
                    },
                    
            };

            sortingNumberControl.BuildUI(genericElements);
            stHandlerUserControls.Add(sortingNumberControl);
            

            // The height follows the content, while the width is fixed at 300 and resizing is
            // turned off.
            this.SizeToContent = SizeToContent.Height;
            this.Width = 300;
            this.ResizeMode = ResizeMode.NoResize;
          

            this.BuildUI(stHandlerUserControls);
            // The title is looked up by key directly in the translation collection rather than
            // through ControlTranslator.
            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridSortingNumber");

        }



        public override bool Save()
        {
            // Save and Validate add no rules of their own and return the results of the base
            // generic methods.
            return this.SaveGeneric();

        }

        public override bool Validate()
        {
            return this.ValidateGeneric();
        }
    }
}
