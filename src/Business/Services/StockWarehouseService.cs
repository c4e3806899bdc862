/*
 * Manages warehouses for one application. CreateAsync and UpdateAsync differ only in the id handed
 * to the private SaveAsync, which copies the whole model onto the stored or new record through
 * SaveEntityAsync and saves at once.
 */
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.DB;
using GALREVAN.SWarehouse.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SWarehouse.Business.Services
{
    public class StockWarehouseService : IStockWarehouseService
    {
        private readonly WarehouseDbContext _dbContext;

        public StockWarehouseService(WarehouseDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public Task<ResponsePagination<StockWarehouse>> GetFilterAsync(Guid? applicationId, StockWarehouseQueryModel query)
        {
            return _dbContext.StockWarehouses.OfApplication(applicationId).OrderBy(x => x.Code).ToPaginationAsync(query);
        }

        public Task<StockWarehouse> FindAsync(Guid? applicationId, Guid id)
        {
            return _dbContext.StockWarehouses.FindInApplicationAsync(applicationId, id);
        }

        public Task<StockWarehouse> CreateAsync(Guid? applicationId, StockWarehouse model, Guid userId)
        {
            // Passing the empty id ignores model.Id, so a fresh id is assigned.
            return SaveAsync(applicationId, Guid.Empty, model, userId);
        }

        public Task<StockWarehouse> UpdateAsync(Guid? applicationId, StockWarehouse model, Guid userId)
        {
            // Uses model.Id; an id not stored in this application creates a record under it.
            return SaveAsync(applicationId, model.Id, model, userId);
        }

        public async Task<bool> DeleteManyAsync(Guid? applicationId, Guid[] ids)
        {
            var warehouses = await _dbContext.StockWarehouses.FindManyInApplicationAsync(applicationId, ids);
            _dbContext.RemoveRange(warehouses);
            await _dbContext.SaveChangesAsync();
            // True when at least one warehouse matched and was removed.
            return warehouses.Count > 0;
        }

        private async Task<StockWarehouse> SaveAsync(Guid? applicationId, Guid id, StockWarehouse model, Guid userId)
        {
            var mapper = AutoMapperUtils.GetMapper<StockWarehouse, StockWarehouse>();
            // Id, application and audit fields copied from the model are then replaced by
            // SaveEntityAsync, so the caller cannot set them.
            var warehouse = await _dbContext.SaveEntityAsync<StockWarehouse>(applicationId, id, userId,
                stored => mapper.Map(model, stored));
            await _dbContext.SaveChangesAsync();
            return warehouse;
        }
    }
}
