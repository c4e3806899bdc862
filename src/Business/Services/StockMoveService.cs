/*
 * Manages stock moves for one application. SaveAsync writes a move alone, while
 * CreateInventoryAdjustment adds a finished move together with its move line through
 * AddMoveWithLine, and DeleteManyAsync takes the moves' lines with them. Each write ends in one
 * SaveChangesAsync.
 */
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business.Constants;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.DB;
using GALREVAN.SWarehouse.Entities;
using GALREVAN.SWarehouse.Entities.Enums;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SWarehouse.Business.Services
{
    public class StockMoveService : IStockMoveService
    {
        private readonly WarehouseDbContext _dbContext;

        public StockMoveService(WarehouseDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public Task<ResponsePagination<StockMove>> GetFilterAsync(Guid? applicationId, StockMoveQueryModel query)
        {
            // Newest moves first, paged.
            return _dbContext.StockMoves.OfApplication(applicationId).OrderByDescending(x => x.CreatedDate)
                .ToPaginationAsync(query);
        }

        public Task<StockMove> FindAsync(Guid? applicationId, Guid id)
        {
            return _dbContext.StockMoves.FindInApplicationAsync(applicationId, id);
        }

        public async Task<StockMove> SaveAsync(Guid? applicationId, StockMoveRequestModel model, Guid userId)
        {
            var mapper = AutoMapperUtils.GetMapper<StockMoveRequestModel, StockMove>();
            // An empty model id creates a move with a fresh id; no move line is created on this
            // path.
            var move = await _dbContext.SaveEntityAsync<StockMove>(applicationId, model.Id, userId,
                stored => mapper.Map(model, stored));
            // Only a move left without a state after mapping becomes draft.
            move.State ??= PickingStates.Draft;
            await _dbContext.SaveChangesAsync();
            return move;
        }

        /// <summary>
        /// The quantity is the counted change: a positive one moves stock from the application's
        /// inventory location into the given location, a negative one the other way.
        /// </summary>
        public async Task<StockMove> CreateInventoryAdjustment(Guid? applicationId, CreateInventoryAdjustmentModel model,
            Guid userId)
        {
            // Takes the first location the query returns with inventory usage; without one,
            // nothing is added and the call fails.
            var inventory = await _dbContext.StockLocations.OfApplication(applicationId)
                .FirstOrDefaultAsync(x => x.Usage == StockLocationUsage.Inventory)
                ?? throw new ArgumentException("InventoryLocationNotFound");
            // The sign picks the direction and the stored quantity is its size: +5 at L moves 5
            // from inventory into L, -3 moves 3 from L into inventory, and 0 gives an
            // inventory-to-L move of 0.
            var move = _dbContext.AddMoveWithLine(applicationId, userId, new StockMove
            {
                ProductId = model.ProductId,
                ProductName = model.ProductName,
                Quantity = Math.Abs(model.Quantity),
                LocationId = model.Quantity >= 0 ? inventory.Id : model.LocationId,
                LocationDestId = model.Quantity >= 0 ? model.LocationId : inventory.Id,
                State = PickingStates.Done
            });
            // The move and its line are written already done.
            await _dbContext.SaveChangesAsync();
            return move;
        }

        public async Task<bool> DeleteManyAsync(Guid? applicationId, DeleteStockMoveRequestModel model)
        {
            var moves = await _dbContext.StockMoves.FindManyInApplicationAsync(applicationId, model.Ids);
            await _dbContext.RemoveMovesWithLinesAsync(moves);
            await _dbContext.SaveChangesAsync();
            // True when at least one move, with its lines, was removed.
            return moves.Count > 0;
        }
    }
}
