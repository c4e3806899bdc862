/*
 * Checks the API over HTTP: the two health endpoints, and warehouses being created, fetched,
 * paged, updated and deleted. It also checks that a warehouse cannot be seen under another appId.
 * The expected totals assume that the store holds only the warehouses each test creates.
 */
using System.Text.Json;

namespace GALREVAN.SWarehouse.Apis.Tests
{
    public class HealthAndWarehouseTests : ApiTestBase
    {
        public HealthAndWarehouseTests(WarehouseApiFactory factory) : base(factory)
        {
        }

        [Fact]
        public async Task HealthChecksAnswerVersionAndMigrations()
        {
            Assert.Equal("Hello, I'm Warehouse - v1.0.0.0", await SendAsync(HttpMethod.Get, "/v1.0/health/check"));
            // The expected dbcheck text of one applied migration and none pending ties this test
            // to a database with exactly one migration.
            Assert.Equal("Migration total 1,  applied 1, pending 0.", await SendAsync(HttpMethod.Get, "/v1.0/health/dbcheck"));
        }

        [Fact]
        public async Task WarehouseIsCreatedFoundAndListedInItsApplicationOnly()
        {
            var created = await DataAsync(HttpMethod.Post, "/v1.0/stock-warehouse", new { code = "W2", name = "Second" });
            await DataAsync(HttpMethod.Post, "/v1.0/stock-warehouse", new { code = "W1", name = "First" });
            Assert.Equal(UserId.ToString(), created.Str("createdBy"));

            var found = await DataAsync(HttpMethod.Get, "/v1.0/stock-warehouse/" + created.Str("id"));
            Assert.Equal("Second", found.Str("name"));
            // CallAsync keeps the whole response, with totalCount beside data. The listing puts W1
            // before W2, so page 2 of size 1 holds W2, while totalCount still counts both rows.
            var page = await CallAsync(HttpMethod.Get, "/v1.0/stock-warehouse?currentPage=2&pageSize=1");
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            Assert.Equal("W2", page.GetProperty("data")[0].Str("code"));

            // A fresh appId sees no row for an existing id; data comes back as JSON null rather
            // than as an error.
            var other = await DataAsync(HttpMethod.Get, "/v1.0/stock-warehouse/" + created.Str("id"), appId: Guid.NewGuid());
            Assert.Equal(JsonValueKind.Null, other.ValueKind);
        }

        [Fact]
        public async Task WarehouseIsUpdatedAndDeleted()
        {
            var id = (await DataAsync(HttpMethod.Post, "/v1.0/stock-warehouse", new { code = "W1", name = "Main" })).Str("id");

            var otherId = (await DataAsync(HttpMethod.Post, "/v1.0/stock-warehouse", new { code = "W2", name = "Other" })).Str("id");

            // The body names otherId, but the response keeps the route id and the other warehouse
            // keeps its name. So the route id alone decides which row changes.
            var updated = await DataAsync(HttpMethod.Put, "/v1.0/stock-warehouse/" + id, new { id = otherId, code = "W1", name = "Renamed" });
            Assert.Equal(id, updated.Str("id"));
            Assert.Equal("Renamed", updated.Str("name"));
            Assert.Equal("Other", (await DataAsync(HttpMethod.Get, "/v1.0/stock-warehouse/" + otherId)).Str("name"));
            Assert.Equal(UserId.ToString(), updated.Str("updatedBy"));
            // An unknown route id gives the WarehouseNotFound error code; the update does not
            // create a row.
            Assert.Equal("WarehouseNotFound",
                await ErrorAsync(HttpMethod.Put, "/v1.0/stock-warehouse/" + Guid.NewGuid(), new { id, name = "X" }));

            // This delete/many takes a bare JSON array of ids and answers true. A later get for
            // that id answers a null data value.
            Assert.True((await DataAsync(HttpMethod.Post, "/v1.0/stock-warehouse/delete/many", new[] { id })).GetBoolean());
            Assert.Equal(JsonValueKind.Null, (await DataAsync(HttpMethod.Get, "/v1.0/stock-warehouse/" + id)).ValueKind);
        }
    }
}
