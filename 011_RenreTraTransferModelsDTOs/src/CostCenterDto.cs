/*
 * Named, numbered entry that links a WarehouseDto and can nest under another entry of the same
 * type through Parent.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class CostCenterDto : EntityDto
{
	public string Name { get; set; }
	public string Number { get; set; }
	public CostCenterDto Parent { get; set; }
	public WarehouseDto Warehouse { get; set; }
}
