/*
 * Direct reads and writes of single move lines, apart from the moves that own them: saving or
 * deleting a line leaves its move as it is. The application id arrives as a non-nullable Guid and
 * widens to Guid? for the shared helpers.
 */
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.DB;
using GALREVAN.SWarehouse.Entities;

namespace GALREVAN.SWarehouse.Business.Services
{
    public class StockMoveLineService : IStockMoveLineService
    {
        private readonly WarehouseDbContext _dbContext;

        public StockMoveLineService(WarehouseDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public Task<ResponsePagination<StockMoveLine>> GetFilterAsync(Guid applicationId, StockMoveLineQueryModel query)
        {
            // Newest lines first, one page at a time.
            return _dbContext.StockMoveLines.OfApplication(applicationId).OrderByDescending(x => x.CreatedDate)
                .ToPaginationAsync(query);
        }

        public Task<StockMoveLine> FindAsync(Guid applicationId, Guid id)
        {
            return _dbContext.StockMoveLines.FindInApplicationAsync(applicationId, id);
        }

        public async Task<StockMoveLine> SaveAsync(Guid applicationId, StockMoveLineRequestModel model, Guid userId)
        {
            var mapper = AutoMapperUtils.GetMapper<StockMoveLineRequestModel, StockMoveLine>();
            // An empty model id creates a line with a fresh id; an unknown non-empty id creates
            // one under that id.
            var line = await _dbContext.SaveEntityAsync<StockMoveLine>(applicationId, model.Id, userId,
                stored => mapper.Map(model, stored));
            await _dbContext.SaveChangesAsync();
            return line;
        }

        public async Task<bool> DeleteManyAsync(Guid applicationId, DeleteStockMoveLineRequestModel model)
        {
            var lines = await _dbContext.StockMoveLines.FindManyInApplicationAsync(applicationId, model.Ids);
            _dbContext.RemoveRange(lines);
            await _dbContext.SaveChangesAsync();
            // True when at least one line matched and was removed.
            return lines.Count > 0;
        }
    }
}
