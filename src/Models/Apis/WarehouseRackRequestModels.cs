/*
 * API input for a rack and its attribute rows. WarehouseId, Level and Number are nullable here,
 * unlike in the entities, so an omitted value can be told apart from zero.
 */
namespace GALREVAN.SWarehouse.Apis.Models
{
    public class WarehouseRackRequestModel
    {
        public Guid? WarehouseId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public List<WarehouseRackAttributeRequestModel> WarehouseRackAttributeRequestModels { get; set; }
    }

    public class WarehouseRackAttributeRequestModel
    {
        public int? Level { get; set; }
        public int? Number { get; set; }
        public string Code { get; set; }
    }
}
