/*
 * Paging, request and delete shapes for stock move lines. The query adds an optional LocationId
 * filter, and the request carries a line's fields except State and the audit fields.
 */
namespace GALREVAN.SWarehouse.Business
{
    public class StockMoveLineQueryModel : PaginationQueryModel
    {
        public Guid? LocationId { get; set; }
    }

    public class StockMoveLineRequestModel
    {
        public Guid Id { get; set; }
        public Guid? MoveId { get; set; }
        public Guid ProductId { get; set; }
        public decimal Quantity { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? LocationDestId { get; set; }
    }

    public class DeleteStockMoveLineRequestModel
    {
        public List<Guid> Ids { get; set; }
    }
}
