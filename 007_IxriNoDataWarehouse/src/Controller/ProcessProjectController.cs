/*
 * Declares an empty controller class with no members.
 */
namespace IxriNo.DataWarehouse.Controller
{
	public class ProcessProjectController
	{
	}
}
