/*
 * Builds a fixed-width edit window for a FilterTemplate with one text field bound to its Name, and
 * hands saving and validation to the generic base handler.
 */
using System.Collections.Generic;
using System.Windows;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;

using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler;

public class FilterTemplateHandler : GenericHandler<FilterTemplate>
{
    public FilterTemplateHandler(DataCollection dataCollection) : base(dataCollection)
    {
        List<IStorableHandlerUserControl<FilterTemplate>> userControls = new List<IStorableHandlerUserControl<FilterTemplate>>();
        GenericUserControl<FilterTemplate> uc = new GenericUserControl<FilterTemplate>();
        List<IGenericUserControlElement> elements = new List<IGenericUserControlElement>
        {
            new StringGenericUserControlElement{BindingPath = "Name", LabelText = "FormName"}
        };
        // The elements must be built into the control before the control list is passed to the
        // window's BuildUI.
        uc.BuildUI(elements);
        userControls.Add(uc);
        // Height follows the content, while the width stays fixed at 400 and resizing is turned
        // off.
        this.SizeToContent = SizeToContent.Height;
        this.Width = 400d;
        this.ResizeMode = ResizeMode.NoResize;
        this.BuildUI(userControls);
        this.Title = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FilterTemplateHandler");
    }

    /// <summary>
    /// Returns the base generic result unchanged, and Validate below does the same.
    /// </summary>
    public override bool Save()
    {
        return this.SaveGeneric();
    }

    public override bool Validate()
    {
        return this.ValidateGeneric();
    }
}
