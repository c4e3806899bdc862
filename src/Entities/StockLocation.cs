/*
 * A stock location that can sit under another location through ParentId. Its Labels list is stored
 * in one TEXT column and Usage as an integer.
 */
using GALREVAN.SWarehouse.Entities.Enums;

namespace GALREVAN.SWarehouse.Entities
{
    public class StockLocation : EntityBase
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public Guid? ParentId { get; set; }
        public StockLocationUsage Usage { get; set; }
        public bool IsActive { get; set; }
        public List<string> Labels { get; set; }
    }
}
