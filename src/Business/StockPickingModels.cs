/*
 * Shapes for pickings. The request carries no State or IsLocked, so those two fields cannot be
 * sent through it. StockPickingViewModel is the entity plus its moves. StockPickingModel carries a
 * new picking together with its moves as StockMoveRequestModel rows, and CreateStockResponseModel
 * gives back the new Id and Code.
 */
using GALREVAN.SWarehouse.Entities;

namespace GALREVAN.SWarehouse.Business
{
    public class StockPickingQueryModel : PaginationQueryModel
    {
    }

    public class StockPickingRequestModel
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Origin { get; set; }
        public string PickingType { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? LocationDestId { get; set; }
    }

    /// <summary>
    /// Inherits every StockPicking column and adds Moves, so one object holds a picking and the
    /// moves that point to it.
    /// </summary>
    public class StockPickingViewModel : StockPicking
    {
        public List<StockMove> Moves { get; set; }
    }

    public class DeleteStockPickingRequestModel
    {
        public List<Guid> Ids { get; set; }
    }

    public class StockPickingModel
    {
        public string Code { get; set; }
        public string Origin { get; set; }
        public string PickingType { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? LocationDestId { get; set; }
        public List<StockMoveRequestModel> Moves { get; set; }
    }

    public class CreateStockResponseModel
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
    }
}
