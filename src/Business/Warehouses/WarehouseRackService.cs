/*
 * Stores racks and their attributes through EF Core, scoped by applicationId. Create and update
 * both end in SaveAttributesAsync, which adds fresh attribute rows and calls SaveChangesAsync
 * once. The rack change and its attributes are therefore written together. Update replaces the
 * attributes outright: the old rows are marked deleted and the new rows are added in the same
 * save. The tables have no foreign keys, so delete removes a rack's attributes itself.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business.Services;
using GALREVAN.SWarehouse.DB;
using GALREVAN.SWarehouse.Entities.OldWarehouses;
using GALREVAN.SWarehouse.Models.OldWarehouse;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SWarehouse.Business.Warehouses
{
    public class WarehouseRackService : IWarehouseRackService
    {
        private readonly WarehouseDbContext _dbContext;

        public WarehouseRackService(WarehouseDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        public Task<List<WarehouseRackAttribute>> GetListAttributesByRackIdAsync(Guid? applicationId, Guid rackId)
        {
            // Sorts by Level, then Number. For example, (1,2), (2,1), (1,1) come back as (1,1),
            // (1,2), (2,1).
            return Attributes(applicationId, rackId).OrderBy(x => x.Level).ThenBy(x => x.Number).ToListAsync();
        }

        public Task<WarehouseRackAttribute> GetAttributeByRackIdAsync(Guid? applicationId, Guid rackId, int level, int number)
        {
            // Gives null when no attribute of that rack has both this level and this number.
            return Attributes(applicationId, rackId).FirstOrDefaultAsync(x => x.Level == level && x.Number == number);
        }

        public Task<ResponsePagination<WarehouseRackViewModel>> GetFilterAsync(Guid? applicationId, WarehouseRackQueryModel query)
        {
            // Left join: a rack whose WarehouseId matches no warehouse still appears in the page,
            // with WarehouseName null.
            return (from rack in _dbContext.WarehouseRacks.OfApplication(applicationId)
                    join warehouse in _dbContext.StockWarehouses on rack.WarehouseId equals warehouse.Id into warehouses
                    from warehouse in warehouses.DefaultIfEmpty()
                    orderby rack.Code
                    select new WarehouseRackViewModel
                    {
                        Id = rack.Id,
                        ApplicationId = rack.ApplicationId,
                        WarehouseId = rack.WarehouseId,
                        Code = rack.Code,
                        Name = rack.Name,
                        CreatedBy = rack.CreatedBy,
                        CreatedDate = rack.CreatedDate,
                        UpdatedBy = rack.UpdatedBy,
                        UpdatedDate = rack.UpdatedDate,
                        WarehouseName = warehouse.Name
                    }).ToPaginationAsync(query);
        }

        public Task<WarehouseRack> GetAsync(Guid? applicationId, Guid id)
        {
            return _dbContext.WarehouseRacks.FindInApplicationAsync(applicationId, id);
        }

        public async Task<WarehouseRack> CreateAsync(Guid userId, Guid? applicationId, WarehouseRack warehouseRack,
            List<WarehouseRackAttribute> attributes)
        {
            // A caller-supplied Id is kept; a new one is generated only when the Id is Guid.Empty.
            warehouseRack.Id = warehouseRack.Id == Guid.Empty ? Guid.NewGuid() : warehouseRack.Id;
            // The applicationId argument overwrites any ApplicationId already in the body.
            warehouseRack.ApplicationId = applicationId;
            warehouseRack.CreatedBy = userId;
            warehouseRack.CreatedDate = DateTime.Now;
            // Add only starts tracking the rack; nothing is written until SaveAttributesAsync
            // saves.
            _dbContext.WarehouseRacks.Add(warehouseRack);
            return await SaveAttributesAsync(applicationId, warehouseRack, attributes);
        }

        public async Task<WarehouseRack> UpdateAsync(Guid userId, Guid? applicationId, Guid id, Guid warehouseId,
            WarehouseRack warehouseRack, List<WarehouseRackAttribute> attributes)
        {
            // The id and warehouseId arguments override whatever the body holds.
            warehouseRack.Id = id;
            warehouseRack.WarehouseId = warehouseId;
            warehouseRack.UpdatedBy = userId;
            warehouseRack.UpdatedDate = DateTime.Now;
            // The removal and the later inserts commit in one SaveChangesAsync. If the save fails,
            // the old attributes stay.
            _dbContext.WarehouseRackAttributes.RemoveRange(await Attributes(applicationId, id).ToListAsync());
            return await SaveAttributesAsync(applicationId, warehouseRack, attributes);
        }

        public async Task<bool> DeleteManyAsync(Guid? applicationId, Guid[] ids)
        {
            // Only racks of this application are loaded. Their ids then select the attribute rows
            // to remove in the same save.
            var racks = await _dbContext.WarehouseRacks.FindManyInApplicationAsync(applicationId, ids);
            var rackIds = racks.Select(x => x.Id).ToList();
            _dbContext.WarehouseRackAttributes.RemoveRange(
                await _dbContext.WarehouseRackAttributes.Where(x => rackIds.Contains(x.RackId)).ToListAsync());
            _dbContext.WarehouseRacks.RemoveRange(racks);
            await _dbContext.SaveChangesAsync();
            return racks.Count > 0;
        }

        private IQueryable<WarehouseRackAttribute> Attributes(Guid? applicationId, Guid rackId)
        {
            // With a null applicationId, EF Core matches only rows whose ApplicationId is null.
            return _dbContext.WarehouseRackAttributes.Where(x => x.ApplicationId == applicationId && x.RackId == rackId);
        }

        private async Task<WarehouseRack> SaveAttributesAsync(Guid? applicationId, WarehouseRack warehouseRack,
            List<WarehouseRackAttribute> attributes)
        {
            // attributes must not be null, or this loop throws before anything is saved. Each row
            // gets a new Id, and any Id, ApplicationId or RackId the caller sent is overwritten.
            foreach (var attribute in attributes)
            {
                attribute.Id = Guid.NewGuid();
                attribute.ApplicationId = applicationId;
                attribute.RackId = warehouseRack.Id;
            }
            // An empty list adds nothing, but the save below still writes the rack itself.
            _dbContext.WarehouseRackAttributes.AddRange(attributes);
            await _dbContext.SaveChangesAsync();
            // Returns the same instance that was passed in, now carrying its Id.
            return warehouseRack;
        }
    }
}
