/*
 * A warehouse; racks refer to it through WarehouseId.
 */
namespace GALREVAN.SWarehouse.Entities
{
    public class StockWarehouse : EntityBase
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
