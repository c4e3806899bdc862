/*
 * Warehouse operations implemented by StockWarehouseService; CreateAsync ignores the model's id
 * and gets a fresh one, while UpdateAsync writes to the model's id, creating a record there if
 * none exists.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Entities;

namespace GALREVAN.SWarehouse.Business.Interfaces
{
    public interface IStockWarehouseService
    {
        Task<ResponsePagination<StockWarehouse>> GetFilterAsync(Guid? applicationId, StockWarehouseQueryModel query);
        Task<StockWarehouse> FindAsync(Guid? applicationId, Guid id);
        Task<StockWarehouse> CreateAsync(Guid? applicationId, StockWarehouse model, Guid userId);
        Task<StockWarehouse> UpdateAsync(Guid? applicationId, StockWarehouse model, Guid userId);
        Task<bool> DeleteManyAsync(Guid? applicationId, Guid[] ids);
    }
}
