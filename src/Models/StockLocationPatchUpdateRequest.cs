/*
 * A partial update for a location. Usage and IsActive are nullable here, unlike in StockLocation,
 * so an omitted value can be told apart from false or from View.
 */
using GALREVAN.SWarehouse.Entities.Enums;

namespace GALREVAN.SWarehouse.Models
{
    /// <summary>Only the members that are not null change the location.</summary>
    public class StockLocationPatchUpdateRequest
    {
        public Guid Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public Guid? ParentId { get; set; }
        public StockLocationUsage? Usage { get; set; }
        public bool? IsActive { get; set; }
        public List<string> Labels { get; set; }
    }
}
