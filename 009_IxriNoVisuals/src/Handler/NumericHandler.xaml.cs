/*
 * Asks the user for one whole number between 0 and 10000 through the generic handler.
 * BilloIntObject wraps the int so the form element can bind to its NumericValue property, and the
 * form starts at 0. Save only validates and applies the generic save; it stores nothing itself.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public class NumericHandler : GenericHandler<BilloIntObject>
    {
        public NumericHandler(DataCollection dataCollection)
            : base(dataCollection)
        {
            var interfaces = new List<IStorableHandlerUserControl<BilloIntObject>>();

            var genericUsercontrol = new GenericUserControl<BilloIntObject>();

            var userControlElements = new List<IGenericUserControlElement>();

            // The element allows values from 0 to 10000 inclusive.
            userControlElements.Add(new IntGenericUserControlElement() { BindingPath = "NumericValue", LabelText = "FormNumber", MinValue = 0, MaxValue = 10000 });

            genericUsercontrol.BuildUI(userControlElements);

            interfaces.Add(genericUsercontrol);

            SizeToContent = SizeToContent.WidthAndHeight;

            ResizeMode = ResizeMode.NoResize;

            BuildUI(interfaces);

            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridNumber");

            AugmentForm(new BilloIntObject(0));
        }

        /// <summary>
        /// Returns false without calling SaveGeneric when validation fails.
        /// </summary>
        public override bool Save()
        {
            var returnValue = false;

            if (Validate())
            {
                returnValue = SaveGeneric();
            }

            return returnValue;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }
    }

    /// <summary>
    /// Gives the int a property named NumericValue, which the binding path above refers to.
    /// </summary>
    public class BilloIntObject
    {
        public BilloIntObject(int numericValue)
        {
            NumericValue = numericValue;
        }

        public int NumericValue { get; set; }
    }
}
