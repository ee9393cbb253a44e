namespace IxriNo.DataWarehouse.Models.Storable
{
	/// <summary>
	/// A crew member's working time model; it carries the same weekly hours, wage and vacation
	/// values as the template it is made from, and travels as WorkingTimeModelDto.
	/// </summary>
	public class WorkingTimeModel : WorkingTimeModelTemplate
	{
	}
}
