/*
 * Manages pickings and their locking. SaveAsync refuses to change a locked picking,
 * LockStockPicking sets that lock on every picking sharing an origin, and DeleteManyAsync removes
 * pickings along with their moves and move lines. Saved and deleted pickings come back as views
 * holding their moves.
 */
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business.Constants;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.DB;
using GALREVAN.SWarehouse.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SWarehouse.Business.Services
{
    public class StockPickingService : IStockPickingService
    {
        private readonly WarehouseDbContext _dbContext;

        public StockPickingService(WarehouseDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public Task<ResponsePagination<StockPicking>> GetFilterAsync(Guid? applicationId, StockPickingQueryModel query)
        {
            // Paged, ordered by code.
            return _dbContext.StockPickings.OfApplication(applicationId).OrderBy(x => x.Code).ToPaginationAsync(query);
        }

        public Task<StockPicking> FindAsync(Guid? applicationId, Guid id)
        {
            return _dbContext.StockPickings.FindInApplicationAsync(applicationId, id);
        }

        public async Task<StockPickingViewModel> SaveAsync(Guid? applicationId, StockPickingRequestModel model, Guid userId)
        {
            var mapper = AutoMapperUtils.GetMapper<StockPickingRequestModel, StockPicking>();
            // The map sees the stored picking, or a blank one when none is stored, and throws on a
            // locked picking before anything is stamped, added or saved.
            var picking = await _dbContext.SaveEntityAsync<StockPicking>(applicationId, model.Id, userId,
                stored => stored.IsLocked ? throw new ArgumentException("StockPickingLocked") : mapper.Map(model, stored));
            // A picking left without a state after mapping becomes draft.
            picking.State ??= PickingStates.Draft;
            await _dbContext.SaveChangesAsync();
            return await _dbContext.ToViewAsync(picking);
        }

        public async Task<List<StockPickingViewModel>> DeleteManyAsync(Guid? applicationId, DeleteStockPickingRequestModel model)
        {
            var pickings = await _dbContext.StockPickings.FindManyInApplicationAsync(applicationId, model.Ids);
            var views = new List<StockPickingViewModel>();
            foreach (var picking in pickings)
            {
                // Views are built before removal, so each still lists its moves; those moves then
                // decide which moves and lines are removed.
                views.Add(await _dbContext.ToViewAsync(picking));
            }
            await _dbContext.RemoveMovesWithLinesAsync(views.SelectMany(x => x.Moves).ToList());
            _dbContext.RemoveRange(pickings);
            // One save removes pickings, moves and lines together.
            await _dbContext.SaveChangesAsync();
            return views;
        }

        public async Task<List<StockPicking>> LockStockPicking(Guid? applicationId, string origin)
        {
            var pickings = await _dbContext.StockPickings.OfApplication(applicationId).Where(x => x.Origin == origin)
                .ToListAsync();
            // Every picking with this origin is locked; when none match, nothing changes.
            pickings.ForEach(x => x.IsLocked = true);
            await _dbContext.SaveChangesAsync();
            return pickings;
        }
    }
}
