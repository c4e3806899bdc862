/*
 * Location operations implemented by StockLocationService, each scoped to an application: paged
 * filtering, single and batch saves that share one path, code availability checks and a child
 * lookup.
 */
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Entities;
using GALREVAN.SWarehouse.Models;

namespace GALREVAN.SWarehouse.Business.Interfaces
{
    public interface IStockLocationService
    {
        Task<ResponsePagination<StockLocation>> GetAllAsync(Guid? applicationId, StockLocationQueryModel query);
        Task<StockLocation> FindAsync(Guid? applicationId, Guid id);
        Task<StockLocation> SaveAsync(Guid? applicationId, StockLocation model, Guid userId);
        Task<List<StockLocation>> SaveAsync(Guid? applicationId, IEnumerable<StockLocation> models, Guid userId);
        Task<StockLocation> PatchUpdateAsync(Guid? applicationId, StockLocationPatchUpdateRequest model, Guid userId);
        Task<List<StockLocation>> PatchUpdateAsync(Guid? applicationId, IEnumerable<StockLocationPatchUpdateRequest> models, Guid userId);
        Task<List<StockLocation>> DeleteManyAsync(Guid? applicationId, Guid[] ids);
        /// <summary>
        /// Checks the code across every type, ignoring the record with excludeId so an update that
        /// keeps its own code still passes.
        /// </summary>
        Task<bool> IsCodeAvailable(Guid? applicationId, string code, Guid excludeId);
        /// <summary>
        /// Checks the code only among locations of the given type.
        /// </summary>
        Task<bool> IsCodeAvailable(Guid? applicationId, string type, string code);
        Task<List<StockLocation>> FindByParentId(Guid? applicationId, Guid parentId, string code);
    }
}
