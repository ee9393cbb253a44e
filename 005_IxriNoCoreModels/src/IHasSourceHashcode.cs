namespace IxriNo.Core.Models
{
    /// <summary>
    /// Marks a storable that takes part in source tracking (Position.SetTax links the tax copy back to it).
    /// </summary>
    public interface IHasSourceHashcode
    {
    }
}
