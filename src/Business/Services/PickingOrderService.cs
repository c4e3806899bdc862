/*
 * Creates pickings with one move and one move line per item, sets a single state across a picking,
 * its moves and their lines, and renders a picking as a CSV delivery note. Each writing method
 * ends with one SaveChangesAsync, so a failure before it leaves the database unchanged. Views come
 * from ToViewAsync after saving, since it reads the moves from the database.
 */
using System.Globalization;
using System.Text;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.SWarehouse.Business.Constants;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.DB;
using GALREVAN.SWarehouse.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SWarehouse.Business.Services
{
    public class PickingOrderService : IPickingOrderService
    {
        private readonly WarehouseDbContext _dbContext;

        public PickingOrderService(WarehouseDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>A draft picking with a move and a move line per item, all between the picking's locations.</summary>
        public async Task<CreateStockResponseModel> CreatePickingOrder(Guid? applicationId, StockPickingModel model, Guid userId)
        {
            // An empty id skips reusing a stored record and gets a fresh id from SaveEntityAsync,
            // so the picking is added as new.
            var mapper = AutoMapperUtils.GetMapper<StockPickingModel, StockPicking>();
            var picking = await _dbContext.SaveEntityAsync<StockPicking>(applicationId, Guid.Empty, userId,
                stored => mapper.Map(model, stored));
            // Set after mapping, so a state in the request never survives.
            picking.State = PickingStates.Draft;
            foreach (var item in model.Moves)
            {
                // Each move takes the picking's mapped locations, not the item's, and gets its own
                // line.
                _dbContext.AddMoveWithLine(applicationId, userId, new StockMove
                {
                    PickingId = picking.Id,
                    ProductId = item.ProductId,
                    ProductName = item.ProductName,
                    Quantity = item.Quantity,
                    LocationId = picking.LocationId,
                    LocationDestId = picking.LocationDestId,
                    State = PickingStates.Draft
                });
            }
            await _dbContext.SaveChangesAsync();
            return new CreateStockResponseModel { Id = picking.Id, Code = picking.Code };
        }

        public Task<CreateStockResponseModel> CreateStockTransfer(Guid? applicationId, StockPickingModel model, Guid userId)
        {
            // This mutates the caller's model, so it stays internal after the call.
            model.PickingType = PickingTypes.Internal;
            return CreatePickingOrder(applicationId, model, userId);
        }

        public async Task<StockPickingViewModel> FindAsync(Guid? applicationId, Guid id)
        {
            var picking = await _dbContext.StockPickings.FindInApplicationAsync(applicationId, id);
            return picking == null ? null : await _dbContext.ToViewAsync(picking);
        }

        public Task<StockPicking> GetLastPickingOrder(Guid? applicationId, string origin)
        {
            // Newest picking created for this origin, or null when there is none.
            return _dbContext.StockPickings.OfApplication(applicationId).Where(x => x.Origin == origin)
                .OrderByDescending(x => x.CreatedDate).FirstOrDefaultAsync();
        }

        /// <summary>The picking, its moves and their move lines take the state.</summary>
        public async Task<StockPickingViewModel> ConfirmPicking(Guid? applicationId, Guid id, string state, Guid userId)
        {
            // Checked before any query; matching is exact, so "Done" fails and "done" passes.
            if (!PickingStates.All.Contains(state))
            {
                throw new ArgumentException("InvalidState");
            }
            var picking = await _dbContext.StockPickings.FindInApplicationAsync(applicationId, id)
                ?? throw new ArgumentException("PickingNotFound");
            var moves = await _dbContext.StockMoves.Where(x => x.PickingId == id).ToListAsync();
            var lines = await _dbContext.LinesOfMovesAsync(moves);
            picking.State = state;
            moves.ForEach(x => x.State = state);
            lines.ForEach(x => x.State = state);
            // The EntityBase cast lets moves, lines and the picking share one stamping loop;
            // nothing is written until the save.
            foreach (var entity in moves.Concat<EntityBase>(lines).Append(picking))
            {
                entity.UpdatedBy = userId;
                entity.UpdatedDate = DateTime.Now;
            }
            await _dbContext.SaveChangesAsync();
            return await _dbContext.ToViewAsync(picking);
        }

        /// <summary>The goods delivery note as CSV: a header, then a line per move.</summary>
        public async Task<byte[]> ExportFileGoodDelivery(Guid? applicationId, Guid id)
        {
            // FindAsync gives the moves in creation order and fails before the location query when
            // the picking is missing.
            var picking = await FindAsync(applicationId, id) ?? throw new ArgumentException("PickingNotFound");
            var codes = await _dbContext.StockLocations.OfApplication(applicationId).ToDictionaryAsync(x => x.Id, x => x.Code);
            var csv = new StringBuilder("Code,Origin,Product,Quantity,Source,Destination\n");
            foreach (var move in picking.Moves)
            {
                // Invariant culture writes 1.5, never 1,5, which would split the column; a
                // location id absent from the code dictionary yields a null field.
                var fields = new[]
                {
                    picking.Code, picking.Origin, move.ProductName, move.Quantity.ToString(CultureInfo.InvariantCulture),
                    codes.GetValueOrDefault(move.LocationId ?? Guid.Empty), codes.GetValueOrDefault(move.LocationDestId ?? Guid.Empty)
                };
                // Fields are quoted with inner quotes doubled, so 5" pipe becomes "5"" pipe", and
                // a null field becomes an empty quoted pair.
                csv.Append(string.Join(",", fields.Select(x => "\"" + x?.Replace("\"", "\"\"") + "\""))).Append('\n');
            }
            // A picking without moves yields just the header line.
            return Encoding.UTF8.GetBytes(csv.ToString());
        }
    }
}
