/*
 * Extension methods the services share: application filtering and lookups built on OfApplication,
 * paging with a total count, and writes that stamp ids, application and audit fields. The write
 * helpers only change tracked state, so each caller ends with SaveChangesAsync. ToViewAsync and
 * LinesOfMovesAsync look up by picking or move id alone.
 */
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.DB;
using GALREVAN.SWarehouse.Entities;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SWarehouse.Business.Services
{
    /// <summary>Scoping, paging and saving shared by the services.</summary>
    public static class ServiceExtensions
    {
        public static IQueryable<T> OfApplication<T>(this IQueryable<T> query, Guid? applicationId) where T : EntityBase
        {
            return query.Where(x => x.ApplicationId == applicationId);
        }

        public static Task<T> FindInApplicationAsync<T>(this IQueryable<T> query, Guid? applicationId, Guid id)
            where T : EntityBase
        {
            // Null both when the id does not exist and when it belongs to another application.
            return query.OfApplication(applicationId).FirstOrDefaultAsync(x => x.Id == id);
        }

        public static Task<List<T>> FindManyInApplicationAsync<T>(this IQueryable<T> query, Guid? applicationId,
            IEnumerable<Guid> ids) where T : EntityBase
        {
            // Missing ids and ids of other applications are dropped silently, so fewer records can
            // come back than ids were given.
            return query.OfApplication(applicationId).Where(x => ids.Contains(x.Id)).ToListAsync();
        }

        public static async Task<ResponsePagination<T>> ToPaginationAsync<T>(this IQueryable<T> query, PaginationQueryModel page)
        {
            // CurrentPage counts from 1: page 3 with size 20 skips 40 rows and takes the next 20,
            // while TotalCount counts every matching row across pages.
            return new ResponsePagination<T>
            {
                TotalCount = await query.CountAsync(),
                CurrentPage = page.CurrentPage,
                PageSize = page.PageSize,
                Data = await query.Skip((page.CurrentPage - 1) * page.PageSize).Take(page.PageSize).ToListAsync()
            };
        }

        /// <summary>
        /// Maps onto the application's record with this id, or onto a new record created under that
        /// id (a new one when empty), and stamps the user. The caller saves the changes.
        /// </summary>
        public static async Task<T> SaveEntityAsync<T>(this WarehouseDbContext dbContext, Guid? applicationId, Guid id,
            Guid userId, Func<T, T> map) where T : EntityBase, new()
        {
            var stored = await dbContext.Set<T>().FindInApplicationAsync(applicationId, id);
            // Read before map runs, because the map writes into the stored entity and could
            // overwrite these.
            var createdBy = stored?.CreatedBy ?? userId;
            var createdDate = stored?.CreatedDate ?? DateTime.Now;
            var entity = map(stored ?? new T());
            // Any id, application or audit value the map set is replaced here; a non-empty id with
            // no stored record creates a new record under that id.
            entity.Id = id == Guid.Empty ? Guid.NewGuid() : id;
            entity.ApplicationId = applicationId;
            entity.CreatedBy = createdBy;
            entity.CreatedDate = createdDate;
            entity.UpdatedBy = stored == null ? null : userId;
            entity.UpdatedDate = stored == null ? null : DateTime.Now;
            // A stored entity is already tracked, so only new ones need adding.
            if (stored == null)
            {
                dbContext.Add(entity);
            }
            return entity;
        }

        /// <summary>Adds a new move and its one move line, with the move's product, quantity, locations and state.</summary>
        public static StockMove AddMoveWithLine(this WarehouseDbContext dbContext, Guid? applicationId, Guid userId,
            StockMove move)
        {
            move.Id = Guid.NewGuid();
            move.ApplicationId = applicationId;
            move.CreatedBy = userId;
            move.CreatedDate = DateTime.Now;
            dbContext.Add(move);
            // The line copies the move's current values and creation time; later edits to the move
            // do not reach it.
            dbContext.Add(new StockMoveLine
            {
                Id = Guid.NewGuid(),
                ApplicationId = applicationId,
                MoveId = move.Id,
                ProductId = move.ProductId,
                Quantity = move.Quantity,
                LocationId = move.LocationId,
                LocationDestId = move.LocationDestId,
                State = move.State,
                CreatedBy = userId,
                CreatedDate = move.CreatedDate
            });
            return move;
        }

        public static Task<List<StockMoveLine>> LinesOfMovesAsync(this WarehouseDbContext dbContext, List<StockMove> moves)
        {
            // An empty move list yields no lines.
            var moveIds = moves.Select(x => (Guid?)x.Id).ToList();
            return dbContext.StockMoveLines.Where(x => moveIds.Contains(x.MoveId)).ToListAsync();
        }

        /// <summary>Removes the moves with their move lines. The caller saves the changes.</summary>
        public static async Task RemoveMovesWithLinesAsync(this WarehouseDbContext dbContext, List<StockMove> moves)
        {
            // Lines are read before anything is marked, so moves and lines leave in the caller's
            // one save.
            dbContext.RemoveRange(await dbContext.LinesOfMovesAsync(moves));
            dbContext.RemoveRange(moves);
        }

        /// <summary>The picking with its moves.</summary>
        public static async Task<StockPickingViewModel> ToViewAsync(this WarehouseDbContext dbContext, StockPicking picking)
        {
            // Moves are queried separately, oldest first, replacing whatever the mapper set; since
            // they come from the database, callers save first.
            var view = AutoMapperUtils.GetMapper<StockPicking, StockPickingViewModel>().Map<StockPickingViewModel>(picking);
            view.Moves = await dbContext.StockMoves.Where(x => x.PickingId == picking.Id).OrderBy(x => x.CreatedDate)
                .ToListAsync();
            return view;
        }
    }
}
