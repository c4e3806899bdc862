using GALREVAN.SWarehouse.Business;
using GALREVAN.SWarehouse.Entities.Enums;

namespace GALREVAN.SWarehouse.Models
{
    public class StockLocationQueryModel : PaginationQueryModel
    {
        public List<string> Types { get; set; }
        public Guid? ParentId { get; set; }
        public List<StockLocationUsage> UsageObjs { get; set; }
        public bool? IsActive { get; set; }
        public List<string> Labels { get; set; }
        /// <summary>A property name, with '-' before it for descending; empty sorts by Code.</summary>
        public string Sort { get; set; }
    }
}
