/*
 * Paging query for warehouses; it adds no filters of its own.
 */
namespace GALREVAN.SWarehouse.Business
{
    public class StockWarehouseQueryModel : PaginationQueryModel
    {
    }
}
