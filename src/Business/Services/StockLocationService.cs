/*
 * Reads and writes storage locations within one application. GetAllAsync stacks optional filters
 * and a caller-named sort before paging. Single saves and patches wrap the batch forms, and both
 * batches run through SaveAllAsync, which maps each model with SaveEntityAsync and saves once.
 * Code checks and the child lookup are plain queries.
 */
using System.Reflection;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.DB;
using GALREVAN.SWarehouse.Entities;
using GALREVAN.SWarehouse.Models;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SWarehouse.Business.Services
{
    public class StockLocationService : IStockLocationService
    {
        private readonly WarehouseDbContext _dbContext;

        public StockLocationService(WarehouseDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public Task<ResponsePagination<StockLocation>> GetAllAsync(Guid? applicationId, StockLocationQueryModel query)
        {
            var locations = _dbContext.StockLocations.OfApplication(applicationId);
            // A null or empty list skips its filter; the filters that apply narrow the result
            // together.
            if (query.Types?.Count > 0)
            {
                locations = locations.Where(x => query.Types.Contains(x.Type));
            }
            if (query.ParentId.HasValue)
            {
                locations = locations.Where(x => x.ParentId == query.ParentId);
            }
            if (query.UsageObjs?.Count > 0)
            {
                locations = locations.Where(x => query.UsageObjs.Contains(x.Usage));
            }
            if (query.IsActive.HasValue)
            {
                locations = locations.Where(x => x.IsActive == query.IsActive);
            }
            if (query.Labels?.Count > 0)
            {
                // A location matches when it carries at least one of the requested labels.
                locations = locations.Where(x => x.Labels.Any(label => query.Labels.Contains(label)));
            }

            // A leading minus means descending; no sort means code ascending, and a null Sort also
            // sorts ascending.
            var sort = string.IsNullOrEmpty(query.Sort) ? nameof(StockLocation.Code) : query.Sort.TrimStart('-');
            // Matching the name case-insensitively to a property gives EF.Property its exact
            // spelling: "-code" sorts by Code descending; an unknown name passes unchanged.
            var property = typeof(StockLocation).GetProperty(sort,
                BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance)?.Name ?? sort;
            locations = query.Sort?.StartsWith('-') == true
                ? locations.OrderByDescending(x => EF.Property<object>(x, property))
                : locations.OrderBy(x => EF.Property<object>(x, property));
            return locations.ToPaginationAsync(query);
        }

        public Task<StockLocation> FindAsync(Guid? applicationId, Guid id)
        {
            return _dbContext.StockLocations.FindInApplicationAsync(applicationId, id);
        }

        public async Task<StockLocation> SaveAsync(Guid? applicationId, StockLocation model, Guid userId)
        {
            // A one-element batch; the result is its only entry.
            return (await SaveAsync(applicationId, new[] { model }, userId))[0];
        }

        public Task<List<StockLocation>> SaveAsync(Guid? applicationId, IEnumerable<StockLocation> models, Guid userId)
        {
            var mapper = AutoMapperUtils.GetMapper<StockLocation, StockLocation>();
            // The mapper copies a whole location onto the stored one; SaveEntityAsync then resets
            // id, application and audit fields.
            return SaveAllAsync(applicationId, models, x => x.Id, userId, (model, stored) => mapper.Map(model, stored));
        }

        public async Task<StockLocation> PatchUpdateAsync(Guid? applicationId, StockLocationPatchUpdateRequest model, Guid userId)
        {
            return (await PatchUpdateAsync(applicationId, new[] { model }, userId))[0];
        }

        public Task<List<StockLocation>> PatchUpdateAsync(Guid? applicationId,
            IEnumerable<StockLocationPatchUpdateRequest> models, Guid userId)
        {
            var mapper = AutoMapperUtils.GetIgnoreNullMapper<StockLocationPatchUpdateRequest, StockLocation>();
            // Patches use a mapper from the request type; an id with no stored location creates
            // one under that id.
            return SaveAllAsync(applicationId, models, x => x.Id, userId, (model, stored) => mapper.Map(model, stored));
        }

        public async Task<List<StockLocation>> DeleteManyAsync(Guid? applicationId, Guid[] ids)
        {
            // Unknown ids are skipped; the removed locations are returned.
            var locations = await _dbContext.StockLocations.FindManyInApplicationAsync(applicationId, ids);
            _dbContext.RemoveRange(locations);
            await _dbContext.SaveChangesAsync();
            return locations;
        }

        public async Task<bool> IsCodeAvailable(Guid? applicationId, string code, Guid excludeId)
        {
            // Unique across every type: with code A1 held by location X, passing X's id returns
            // true and any other id returns false.
            return !await _dbContext.StockLocations.OfApplication(applicationId)
                .AnyAsync(x => x.Code == code && x.Id != excludeId);
        }

        public async Task<bool> IsCodeAvailable(Guid? applicationId, string type, string code)
        {
            // Only locations of the same type conflict, and no record is excluded.
            return !await _dbContext.StockLocations.OfApplication(applicationId)
                .AnyAsync(x => x.Type == type && x.Code == code);
        }

        public Task<List<StockLocation>> FindByParentId(Guid? applicationId, Guid parentId, string code)
        {
            // Direct children only, whose code contains the text anywhere, sorted by code.
            return _dbContext.StockLocations.OfApplication(applicationId)
                .Where(x => x.ParentId == parentId && x.Code.Contains(code)).OrderBy(x => x.Code).ToListAsync();
        }

        private async Task<List<StockLocation>> SaveAllAsync<TModel>(Guid? applicationId, IEnumerable<TModel> models,
            Func<TModel, Guid> getId, Guid userId, Func<TModel, StockLocation, StockLocation> map)
        {
            var locations = new List<StockLocation>();
            // Saved one after another, since a DbContext allows no concurrent operations; output
            // order follows input order.
            foreach (var model in models)
            {
                locations.Add(await _dbContext.SaveEntityAsync<StockLocation>(applicationId, getId(model), userId,
                    stored => map(model, stored)));
            }
            await _dbContext.SaveChangesAsync();
            return locations;
        }
    }
}
