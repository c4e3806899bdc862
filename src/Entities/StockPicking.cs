/*
 * A picking document with code, origin, type, state and lock flag. Its moves refer to it through
 * their PickingId.
 */
namespace GALREVAN.SWarehouse.Entities
{
    public class StockPicking : EntityBase
    {
        public string Code { get; set; }
        public string Origin { get; set; }
        public string PickingType { get; set; }
        public string State { get; set; }
        public bool IsLocked { get; set; }
        public Guid? LocationId { get; set; }
        public Guid? LocationDestId { get; set; }
    }
}
