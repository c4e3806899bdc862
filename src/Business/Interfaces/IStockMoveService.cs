/*
 * Move operations implemented by StockMoveService; plain saves write only the move, while
 * inventory adjustments add a done move with its move line, and deletes take the moves' lines with
 * them.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Entities;

namespace GALREVAN.SWarehouse.Business.Interfaces
{
    public interface IStockMoveService
    {
        Task<ResponsePagination<StockMove>> GetFilterAsync(Guid? applicationId, StockMoveQueryModel query);
        Task<StockMove> FindAsync(Guid? applicationId, Guid id);
        Task<StockMove> SaveAsync(Guid? applicationId, StockMoveRequestModel model, Guid userId);
        Task<StockMove> CreateInventoryAdjustment(Guid? applicationId, CreateInventoryAdjustmentModel model, Guid userId);
        Task<bool> DeleteManyAsync(Guid? applicationId, DeleteStockMoveRequestModel model);
    }
}
