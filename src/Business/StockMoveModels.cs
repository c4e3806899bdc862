/*
 * Paging, request and delete shapes for stock moves. CreateInventoryAdjustmentModel is the only
 * shape here whose LocationId is non-nullable. It names one product and a quantity for that
 * location, with no destination.
 */
namespace GALREVAN.SWarehouse.Business
{
    public class StockMoveQueryModel : PaginationQueryModel
    {
    }

    public class StockMoveRequestModel
    {
        public Guid Id { get; set; }
        public Guid? PickingId { get; set; }
        public Guid ProductId { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? LocationDestId { get; set; }
    }

    public class DeleteStockMoveRequestModel
    {
        public List<Guid> Ids { get; set; }
    }

    public class CreateInventoryAdjustmentModel
    {
        public Guid LocationId { get; set; }
        public Guid ProductId { get; set; }
        public string ProductName { get; set; }
        public decimal Quantity { get; set; }
    }
}
