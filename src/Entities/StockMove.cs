/*
 * A product quantity to move from LocationId to LocationDestId, optionally inside a picking
 * through PickingId; State is a plain string.
 */
namespace GALREVAN.SWarehouse.Entities
{
    public class StockMove : EntityBase
    {
        public Guid? PickingId { get; set; }
        public Guid ProductId { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? LocationDestId { get; set; }
        public string State { get; set; }
    }
}
