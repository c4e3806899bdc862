namespace GALREVAN.SWarehouse.Business.Interfaces
{
    /// <summary>StockOnHandController has no actions, so nothing is called on this yet.</summary>
    public interface IStockOnHandService
    {
    }
}
