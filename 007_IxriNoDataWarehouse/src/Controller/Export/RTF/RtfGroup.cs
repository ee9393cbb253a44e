/*
 * Plain group node; serializers dispatch on this type and its subclasses.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfGroup : RtfElement
    {
    }
}
