/*
 * Picking operations implemented by StockPickingService; LockStockPicking marks every picking with
 * an origin as locked, after which SaveAsync refuses to change them, and deletes return views of
 * what was removed.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Entities;

namespace GALREVAN.SWarehouse.Business.Interfaces
{
    public interface IStockPickingService
    {
        Task<ResponsePagination<StockPicking>> GetFilterAsync(Guid? applicationId, StockPickingQueryModel query);
        Task<StockPicking> FindAsync(Guid? applicationId, Guid id);
        Task<StockPickingViewModel> SaveAsync(Guid? applicationId, StockPickingRequestModel model, Guid userId);
        Task<List<StockPickingViewModel>> DeleteManyAsync(Guid? applicationId, DeleteStockPickingRequestModel model);
        Task<List<StockPicking>> LockStockPicking(Guid? applicationId, string origin);
    }
}
