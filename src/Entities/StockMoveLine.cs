/*
 * A line under a move through MoveId, carrying its own product, quantity, and source and
 * destination locations.
 */
namespace GALREVAN.SWarehouse.Entities
{
    public class StockMoveLine : EntityBase
    {
        public Guid? MoveId { get; set; }
        public Guid ProductId { get; set; }
        public decimal Quantity { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? LocationDestId { get; set; }
        public string State { get; set; }
    }
}
