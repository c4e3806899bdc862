/*
 * Tests stock moves and move lines over HTTP. It covers draft creation and update, inventory
 * adjustments between a stock location and an Inventory location, delete-many removing a move's
 * lines, and move-line CRUD. Helpers create locations by usage number, post adjustments for this
 * instance's product and list lines. An adjustment needs a usage-4 location to exist before it is
 * posted.
 */
using System.Text.Json;

namespace GALREVAN.SWarehouse.Apis.Tests
{
    public class StockMoveTests : ApiTestBase
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test has its own product id.
        /// </summary>
        private readonly Guid _productId = Guid.NewGuid();

        public StockMoveTests(WarehouseApiFactory factory) : base(factory)
        {
        }

        private async Task<string> CreateLocationAsync(string code, int usage)
        {
            return (await DataAsync(HttpMethod.Post, "/v1.0/stock-location", new { code, usage })).Str("id");
        }

        /// <summary>
        /// Posts an adjustment and returns the move id; the sign of quantity picks which way stock
        /// flows.
        /// </summary>
        private async Task<string> AdjustAsync(string locationId, decimal quantity)
        {
            return (await DataAsync(HttpMethod.Post, "/v1.0/stock-move/inventory-adjustment",
                new { locationId, productId = _productId, productName = "Bolt", quantity })).Str("id");
        }

        private async Task<JsonElement> LinesAsync(string url = "/v1.0/stock-move-line")
        {
            return await DataAsync(HttpMethod.Get, url);
        }

        [Fact]
        public async Task MoveIsCreatedAsDraftFoundListedAndUpdatedUnderTheRouteId()
        {
            var id = (await DataAsync(HttpMethod.Post, "/v1.0/stock-move", new { productId = _productId, quantity = 2 })).Str("id");

            // The body's random id is ignored. The move keeps the route id, takes quantity 3 and
            // stays in draft.
            var updated = await DataAsync(HttpMethod.Put, "/v1.0/stock-move/" + id, new { id = Guid.NewGuid(), productId = _productId, quantity = 3 });
            Assert.Equal($"{id}|draft", updated.Str("id") + "|" + updated.Str("state"));
            Assert.Equal(3, (await DataAsync(HttpMethod.Get, "/v1.0/stock-move/" + id)).Dec("quantity"));
            Assert.Equal(id, (await DataAsync(HttpMethod.Get, "/v1.0/stock-move"))[0].Str("id"));
            Assert.Equal("StockMoveNotFound", await ErrorAsync(HttpMethod.Put, "/v1.0/stock-move/" + Guid.NewGuid(), new { }));
        }

        [Fact]
        public async Task InventoryAdjustmentMovesByTheSignOfTheQuantity()
        {
            var stock = await CreateLocationAsync("Stock", 1);
            // With only a usage-1 location present, the adjustment fails with
            // InventoryLocationNotFound.
            Assert.Equal("InventoryLocationNotFound", await ErrorAsync(HttpMethod.Post, "/v1.0/stock-move/inventory-adjustment",
                new { locationId = stock, productId = _productId, quantity = 1 }));
            var inventory = await CreateLocationAsync("Inventory", 4);

            var added = await DataAsync(HttpMethod.Get, "/v1.0/stock-move/" + await AdjustAsync(stock, 5));
            // A quantity of 5 moves from Inventory into Stock and is done at once, not left as a
            // draft.
            Assert.Equal($"{inventory}>{stock}|done", $"{added.Str("locationId")}>{added.Str("locationDestId")}|{added.Str("state")}");
            Assert.Equal(5, added.Dec("quantity"));
            var removedId = await AdjustAsync(stock, -2);
            // The first listed line belongs to the -2 adjustment. It runs from Stock to Inventory
            // and stores quantity 2, the absolute value.
            var line = (await LinesAsync())[0];
            Assert.Equal($"{removedId}|{stock}>{inventory}|done",
                $"{line.Str("moveId")}|{line.Str("locationId")}>{line.Str("locationDestId")}|{line.Str("state")}");
            Assert.Equal(2, line.Dec("quantity"));
        }

        [Fact]
        public async Task DeleteManyTakesTheMoveLinesAlong()
        {
            await CreateLocationAsync("Inventory", 4);
            var moveId = await AdjustAsync(await CreateLocationAsync("Stock", 1), 1);

            // Unlike the warehouse route, this delete/many takes an object with an ids array. It
            // also removes the move's lines, leaving the line list empty.
            Assert.True((await DataAsync(HttpMethod.Post, "/v1.0/stock-move/delete/many", new { ids = new[] { moveId } })).GetBoolean());
            Assert.Equal(JsonValueKind.Null, (await DataAsync(HttpMethod.Get, "/v1.0/stock-move/" + moveId)).ValueKind);
            Assert.Equal(0, (await LinesAsync()).GetArrayLength());
        }

        [Fact]
        public async Task MoveLineIsCreatedFoundListedUpdatedAndDeleted()
        {
            var id = (await DataAsync(HttpMethod.Post, "/v1.0/stock-move-line", new { productId = _productId, quantity = 1 })).Str("id");

            // Unlike the move update, this PUT sends no id in the body; the route id picks the
            // line.
            await DataAsync(HttpMethod.Put, "/v1.0/stock-move-line/" + id, new { productId = _productId, quantity = 4 });
            Assert.Equal(4, (await DataAsync(HttpMethod.Get, "/v1.0/stock-move-line/" + id)).Dec("quantity"));
            Assert.Equal(id, (await LinesAsync("/v1.0/stock-move-line/filter"))[0].Str("id"));
            // An unknown line id reports StockMoveNotFound, the same error code as for moves.
            Assert.Equal("StockMoveNotFound", await ErrorAsync(HttpMethod.Put, "/v1.0/stock-move-line/" + Guid.NewGuid(), new { }));

            Assert.True((await DataAsync(HttpMethod.Post, "/v1.0/stock-move-line/delete/many", new { ids = new[] { id } })).GetBoolean());
            Assert.Equal(0, (await LinesAsync()).GetArrayLength());
        }
    }
}
