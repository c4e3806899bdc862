/*
 * Finds move lines leaving or entering a location or any descendant, walking parent links in
 * memory, then filtering lines in one query.
 */
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.DB;
using GALREVAN.SWarehouse.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SWarehouse.Business.Services
{
    public class StockMoveLineRepository : IStockMoveLineRepository
    {
        private readonly WarehouseDbContext _dbContext;

        public StockMoveLineRepository(WarehouseDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        /// <summary>The lines from or to the query's location or any location below it.</summary>
        public async Task<List<StockMoveLine>> GetListTreeInLocation(Guid? applicationId, StockMoveLineQueryModel query)
        {
            // All the application's locations load once, grouped by parent id.
            var children = (await _dbContext.StockLocations.OfApplication(applicationId).ToListAsync())
                .ToLookup(x => x.ParentId, x => (Guid?)x.Id);
            var tree = new List<Guid?> { query.LocationId };
            // The list grows while looped over, a breadth-first walk: A with children B and C, and
            // B with D, gives A, B, C, D; listed ids are skipped, so a parent cycle cannot loop
            // forever.
            for (var i = 0; i < tree.Count; i++)
            {
                tree.AddRange(children[tree[i]].Where(id => !tree.Contains(id)));
            }
            return await _dbContext.StockMoveLines.OfApplication(applicationId)
                .Where(x => tree.Contains(x.LocationId) || tree.Contains(x.LocationDestId))
                .OrderByDescending(x => x.CreatedDate).ToListAsync();
        }
    }
}
