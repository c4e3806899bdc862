/*
 * Query for move lines touching a location or anything nested beneath it.
 */
using GALREVAN.SWarehouse.Entities;

namespace GALREVAN.SWarehouse.Business.Interfaces
{
    public interface IStockMoveLineRepository
    {
        Task<List<StockMoveLine>> GetListTreeInLocation(Guid? applicationId, StockMoveLineQueryModel query);
    }
}
