/*
 * One level and number slot of a rack. It has no audit fields, unlike the entities that derive
 * from EntityBase.
 */
namespace GALREVAN.SWarehouse.Entities.OldWarehouses
{
    public class WarehouseRackAttribute
    {
        public Guid Id { get; set; }
        public Guid? ApplicationId { get; set; }
        public Guid RackId { get; set; }
        public int Level { get; set; }
        public int Number { get; set; }
        public string Code { get; set; }
    }
}
