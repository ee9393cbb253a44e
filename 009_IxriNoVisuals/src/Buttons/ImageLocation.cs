/*
 * Two-value choice, Left or Right, for where a button image sits.
 */
namespace IxriNo.Visuals.Buttons
{
    public enum ImageLocation { Left, Right }
}
