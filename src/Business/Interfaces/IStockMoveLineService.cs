/*
 * Move line operations implemented by StockMoveLineService, taking a non-nullable application id;
 * DeleteManyAsync reports whether it removed anything rather than returning the records.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Entities;

namespace GALREVAN.SWarehouse.Business.Interfaces
{
    public interface IStockMoveLineService
    {
        Task<ResponsePagination<StockMoveLine>> GetFilterAsync(Guid applicationId, StockMoveLineQueryModel query);
        Task<StockMoveLine> FindAsync(Guid applicationId, Guid id);
        Task<StockMoveLine> SaveAsync(Guid applicationId, StockMoveLineRequestModel model, Guid userId);
        Task<bool> DeleteManyAsync(Guid applicationId, DeleteStockMoveLineRequestModel model);
    }
}
