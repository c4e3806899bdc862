/*
 * Contract for racks and their level and number attributes. WarehouseRackService implements it.
 * Every method takes applicationId, so reads and writes stay within one application. On create and
 * update, the attributes list becomes the rack's full set.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Entities.OldWarehouses;
using GALREVAN.SWarehouse.Models.OldWarehouse;

namespace GALREVAN.SWarehouse.Business.Warehouses
{
    public interface IWarehouseRackService
    {
        Task<List<WarehouseRackAttribute>> GetListAttributesByRackIdAsync(Guid? applicationId, Guid rackId);
        Task<WarehouseRackAttribute> GetAttributeByRackIdAsync(Guid? applicationId, Guid rackId, int level, int number);
        Task<ResponsePagination<WarehouseRackViewModel>> GetFilterAsync(Guid? applicationId, WarehouseRackQueryModel query);
        Task<WarehouseRack> GetAsync(Guid? applicationId, Guid id);
        Task<WarehouseRack> CreateAsync(Guid userId, Guid? applicationId, WarehouseRack warehouseRack,
            List<WarehouseRackAttribute> attributes);
        Task<WarehouseRack> UpdateAsync(Guid userId, Guid? applicationId, Guid id, Guid warehouseId,
            WarehouseRack warehouseRack, List<WarehouseRackAttribute> attributes);
        /// <summary>
        /// Ids that match no rack are passed over. The result is true when at least one rack was
        /// found and deleted.
        /// </summary>
        Task<bool> DeleteManyAsync(Guid? applicationId, Guid[] ids);
    }
}
