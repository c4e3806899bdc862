/*
 * Picking-order operations, implemented by PickingOrderService: creating pickings with their moves
 * and move lines, finding and viewing them, setting one state across a picking's records, and
 * exporting a delivery note as CSV bytes.
 */
using GALREVAN.SWarehouse.Entities;

namespace GALREVAN.SWarehouse.Business.Interfaces
{
    public interface IPickingOrderService
    {
        Task<CreateStockResponseModel> CreatePickingOrder(Guid? applicationId, StockPickingModel model, Guid userId);
        Task<CreateStockResponseModel> CreateStockTransfer(Guid? applicationId, StockPickingModel model, Guid userId);
        Task<StockPickingViewModel> FindAsync(Guid? applicationId, Guid id);
        Task<StockPicking> GetLastPickingOrder(Guid? applicationId, string origin);
        Task<StockPickingViewModel> ConfirmPicking(Guid? applicationId, Guid id, string state, Guid userId);
        Task<byte[]> ExportFileGoodDelivery(Guid? applicationId, Guid id);
    }
}
