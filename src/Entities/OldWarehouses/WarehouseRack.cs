/*
 * A rack in a warehouse; its attributes point back to it through RackId.
 */
namespace GALREVAN.SWarehouse.Entities.OldWarehouses
{
    public class WarehouseRack : EntityBase
    {
        public Guid WarehouseId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
