/*
 * Selects which scroll axes are kept in step: both, only horizontal, only vertical, or none.
 */
namespace IxriNo.Visuals.Controller
{
    public enum ScrollSyncType {  Both, Horizontal, Vertical, None }
}
