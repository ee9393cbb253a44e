/*
 * Fills the unit collection at startup. Setup first registers a lookup with the generic storable
 * controller that turns a stored numeric value into a Unit through GetObject, then registers each
 * predefined Unit static one after another. DataCollection.CurrentInstance must be available when
 * Setup runs.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class DefaultUnitCollection : StaticTranslatableEnumCollection<Unit>
    {
        public static void Setup()
        {
            // The lambda unboxes its argument with (int), so the controller must hand over a boxed
            // int; a boxed long, short or decimal throws InvalidCastException when the lookup
            // runs.
            DataCollection.CurrentInstance.GenericStorableController.RegisterGetMethod(typeof(Unit), (object numericValue) => GetObject((int)numericValue));
            
            // Fifty-two units are registered, one call each, in the order below; a newly added
            // Unit static is left out of this collection unless a RegisterObject call for it is
            // added here.
            RegisterObject(Unit.Piece);
            RegisterObject(Unit.Set);
            RegisterObject(Unit.Pair);
            RegisterObject(Unit.PackagingUnit);
            RegisterObject(Unit.Person);
            RegisterObject(Unit.Flatrate);
            RegisterObject(Unit.Millimeter);
            RegisterObject(Unit.Centimeter);
            RegisterObject(Unit.Meter);
            RegisterObject(Unit.Kilometer);
            RegisterObject(Unit.SquareMillimeter);
            RegisterObject(Unit.SquareCentimeter);
            RegisterObject(Unit.SquareMeter);
            RegisterObject(Unit.SquareKilometer);
            RegisterObject(Unit.CubicMillimeter);
            RegisterObject(Unit.CubicCentimeter);
            RegisterObject(Unit.CubicMeter);
            RegisterObject(Unit.CubicKilometer);
            RegisterObject(Unit.Milliliter);
            RegisterObject(Unit.Deciliter);
            RegisterObject(Unit.Liter);
            RegisterObject(Unit.Inch);
            RegisterObject(Unit.Foot);
            RegisterObject(Unit.Yard);
            RegisterObject(Unit.Mile);
            RegisterObject(Unit.Banana);
            RegisterObject(Unit.SquareInch);
            RegisterObject(Unit.SquareFoot);
            RegisterObject(Unit.SquareYard);
            RegisterObject(Unit.SquareMile);
            RegisterObject(Unit.CubicInch);
            RegisterObject(Unit.CubicFoot);
            RegisterObject(Unit.CubicYard);
            RegisterObject(Unit.CubicMile);
            RegisterObject(Unit.Ounce);
            RegisterObject(Unit.Pint);
            RegisterObject(Unit.Quart);
            RegisterObject(Unit.Gallon);
            RegisterObject(Unit.Barrel);
            RegisterObject(Unit.Second);
            RegisterObject(Unit.Minute);
            RegisterObject(Unit.Hour);
            RegisterObject(Unit.Day);
            RegisterObject(Unit.Week);
            RegisterObject(Unit.Month);
            RegisterObject(Unit.Year);
            RegisterObject(Unit.Interval);
            RegisterObject(Unit.WorkUnit);
            RegisterObject(Unit.Gram);
            RegisterObject(Unit.Kilogram);
            RegisterObject(Unit.Ton);
            RegisterObject(Unit.Pound);
        }
    }
}
