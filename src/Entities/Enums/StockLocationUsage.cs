/*
 * Saved as its integer position, View being 0, so reordering members changes what stored rows
 * mean.
 */
namespace GALREVAN.SWarehouse.Entities.Enums
{
    public enum StockLocationUsage
    {
        View,
        Internal,
        Supplier,
        Customer,
        Inventory,
        Transit
    }
}
