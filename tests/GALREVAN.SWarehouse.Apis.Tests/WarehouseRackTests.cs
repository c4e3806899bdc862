/*
 * Tests warehouse racks over HTTP: creation with attributes, lookup, listing with the warehouse
 * name, appId scoping, update and delete-many. CreateRackAsync makes warehouse W1 and rack R1 and
 * returns both ids. R1 gets two attributes, C21 at level 2 number 1 and C12 at level 1 number 2.
 * AttributeCodesAsync joins the rack's attribute codes in response order, giving an empty string
 * when none are left.
 */
using System.Text.Json;

namespace GALREVAN.SWarehouse.Apis.Tests
{
    public class WarehouseRackTests : ApiTestBase
    {
        private const string Url = "/v1.0/warehouseRack";

        public WarehouseRackTests(WarehouseApiFactory factory) : base(factory)
        {
        }

        private async Task<(string WarehouseId, string RackId)> CreateRackAsync()
        {
            var warehouseId = (await DataAsync(HttpMethod.Post, "/v1.0/stock-warehouse", new { code = "W1", name = "Main" })).Str("id");
            var rack = await DataAsync(HttpMethod.Post, Url, new
            {
                warehouseId, code = "R1", name = "Rack",
                warehouseRackAttributeRequestModels = new[] { new { level = 2, number = 1, code = "C21" }, new { level = 1, number = 2, code = "C12" } }
            });
            return (warehouseId, rack.Str("id"));
        }

        private async Task<string> AttributeCodesAsync(string rackId)
        {
            var data = await DataAsync(HttpMethod.Get, $"{Url}/{rackId}/rackAttributes");
            return string.Join(",", data.EnumerateArray().Select(x => x.Str("code")));
        }

        [Fact]
        public async Task RackIsCreatedWithAttributesAndListedWithItsWarehouse()
        {
            var (warehouseId, rackId) = await CreateRackAsync();

            Assert.Equal(warehouseId, (await DataAsync(HttpMethod.Get, $"{Url}/{rackId}")).Str("warehouseId"));
            // The listing returns C12 before C21, though C21 was sent first.
            Assert.Equal("C12,C21", await AttributeCodesAsync(rackId));
            // The same route also answers under an /api prefix. Level and number pick one
            // attribute, and a pair with no match gives null data.
            Assert.Equal("C21", (await DataAsync(HttpMethod.Get, $"/api{Url}/{rackId}/rackAttribute?level=2&number=1")).Str("code"));
            Assert.Equal(JsonValueKind.Null, (await DataAsync(HttpMethod.Get, $"{Url}/{rackId}/rackAttribute?level=9&number=9")).ValueKind);
            foreach (var list in new[] { Url, Url + "/filter" })
            {
                var row = (await DataAsync(HttpMethod.Get, list))[0];
                // Both list routes carry the warehouse's name, Main, beside the rack code.
                Assert.Equal("R1|Main", row.Str("code") + "|" + row.Str("warehouseName"));
            }
            // Under another appId, the rack list is empty.
            Assert.Equal(0, (await DataAsync(HttpMethod.Get, Url, appId: Guid.NewGuid())).GetArrayLength());
        }

        [Fact]
        public async Task UpdateKeepsTheStoredWarehouseAndReplacesTheAttributes()
        {
            var (warehouseId, rackId) = await CreateRackAsync();

            var updated = await DataAsync(HttpMethod.Put, $"{Url}/{rackId}", new
            {
                warehouseId = Guid.NewGuid(), code = "R2", name = "Renamed",
                warehouseRackAttributeRequestModels = new[] { new { level = 3, number = 3, code = "C33" } }
            });
            // The body's warehouseId is ignored: the rack keeps its stored warehouse, while the
            // code changes. The attribute set is replaced by C33 alone, not merged.
            Assert.Equal("R2|" + warehouseId, updated.Str("code") + "|" + updated.Str("warehouseId"));
            Assert.Equal("C33", await AttributeCodesAsync(rackId));
            // An unknown rack id gives WarehouseRackNotFound.
            Assert.Equal("WarehouseRackNotFound", await ErrorAsync(HttpMethod.Put, $"{Url}/{Guid.NewGuid()}",
                new { warehouseRackAttributeRequestModels = Array.Empty<object>() }));
        }

        [Fact]
        public async Task DeleteManyTakesTheAttributesAlong()
        {
            var (_, rackId) = await CreateRackAsync();

            // Like the warehouse route, this takes a bare id array and answers true. The rack's
            // attribute list is then empty.
            Assert.True((await DataAsync(HttpMethod.Post, Url + "/delete/many", new[] { rackId })).GetBoolean());
            Assert.Equal(JsonValueKind.Null, (await DataAsync(HttpMethod.Get, $"{Url}/{rackId}")).ValueKind);
            Assert.Equal("", await AttributeCodesAsync(rackId));
        }
    }
}
