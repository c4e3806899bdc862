/*
 * Key, owning application and audit fields shared by the entities. The audit fields are nullable
 * and are filled by the services, not here.
 */
namespace GALREVAN.SWarehouse.Entities
{
    public abstract class EntityBase
    {
        public Guid Id { get; set; }
        public Guid? ApplicationId { get; set; }
        public Guid? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public Guid? UpdatedBy { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
