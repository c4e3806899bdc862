/*
 * Paging query for racks, and a rack row extended with its warehouse's name from GetFilterAsync's
 * join.
 */
using GALREVAN.SWarehouse.Business;
using GALREVAN.SWarehouse.Entities.OldWarehouses;

namespace GALREVAN.SWarehouse.Models.OldWarehouse
{
    public class WarehouseRackQueryModel : PaginationQueryModel
    {
    }

    public class WarehouseRackViewModel : WarehouseRack
    {
        public string WarehouseName { get; set; }
    }
}
