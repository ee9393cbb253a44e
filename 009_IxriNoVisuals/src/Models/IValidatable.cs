/*
 * Validate returns a bool and passes an error message back by ref.
 */
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.Visuals.Models
{
    public interface IValidatable
    {
        bool Validate(ref string errorMessage);

    }
}
