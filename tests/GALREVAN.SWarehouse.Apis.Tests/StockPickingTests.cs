/*
 * Tests pickings and picking orders over HTTP. It covers draft creation, update, locking by
 * origin, delete-many removing moves and lines, move lines under a location tree, confirmation,
 * the stock-transfer route and CSV export. CreateOrderAsync posts an outgoing order with two
 * moves, Bolt 3 and Nut 2, and each move yields one line. So one order counts as 2 moves and 2
 * lines. StatesAsync joins the state of every listed row, giving an empty string when nothing is
 * left.
 */
using System.Text;

namespace GALREVAN.SWarehouse.Apis.Tests
{
    public class StockPickingTests : ApiTestBase
    {
        public StockPickingTests(WarehouseApiFactory factory) : base(factory)
        {
        }

        private async Task<string> CreateLocationAsync(string code, string parentId = null)
        {
            return (await DataAsync(HttpMethod.Post, "/v1.0/stock-location", new { code, parentId })).Str("id");
        }

        private async Task<string> CreateOrderAsync(string url, string code, string origin, string locationId = null, string locationDestId = null)
        {
            // The Bolt name holds a comma and double quotes, and the export test expects both
            // escaped.
            var moves = new[] { new { productId = Guid.NewGuid(), productName = "Bolt, \"M6\"", quantity = 3 }, new { productId = Guid.NewGuid(), productName = "Nut", quantity = 2 } };
            return (await DataAsync(HttpMethod.Post, url, new { code, origin, pickingType = "outgoing", locationId, locationDestId, moves })).Str("id");
        }

        private async Task<string> StatesAsync(string url)
        {
            var data = await DataAsync(HttpMethod.Get, url);
            return string.Join(",", data.EnumerateArray().Select(x => x.Str("state")));
        }

        [Fact]
        public async Task PickingIsCreatedListedUpdatedAndRefusedOnceLocked()
        {
            var id = (await DataAsync(HttpMethod.Post, "/v1.0/stock-picking", new { code = "IN/1", origin = "PO1", pickingType = "incoming" })).Str("id");
            Assert.Equal("draft", (await DataAsync(HttpMethod.Get, "/v1.0/stock-picking/" + id)).Str("state"));

            // As with the other resources, the route id wins over the random id in the body.
            var updated = await DataAsync(HttpMethod.Put, "/v1.0/stock-picking/" + id, new { id = Guid.NewGuid(), code = "IN/2", origin = "PO1" });
            Assert.Equal($"{id}|IN/2", updated.Str("id") + "|" + updated.Str("code"));
            Assert.Equal("IN/2", (await DataAsync(HttpMethod.Get, "/v1.0/stock-picking/filter"))[0].Str("code"));
            Assert.Equal("StockPickingNotFound", await ErrorAsync(HttpMethod.Put, "/v1.0/stock-picking/" + Guid.NewGuid(), new { }));

            await DataAsync(HttpMethod.Post, "/v1.0/stock-picking", new { code = "IN/3", origin = "PO2" });
            // lock-picking locks each picking with the given origin and returns them. Only IN/2
            // has PO1, so 1 row. The list then shows True for it and False for IN/3.
            Assert.Equal(1, (await DataAsync(HttpMethod.Patch, "/v1.0/stock-picking/lock-picking?origin=PO1")).GetArrayLength());
            var pickings = await DataAsync(HttpMethod.Get, "/v1.0/stock-picking");
            Assert.Equal("True,False", string.Join(",", pickings.EnumerateArray().Select(x => x.Str("isLocked"))));
            // Once locked, a picking refuses updates with StockPickingLocked.
            Assert.Equal("StockPickingLocked", await ErrorAsync(HttpMethod.Put, "/v1.0/stock-picking/" + id, new { code = "X" }));
        }

        [Fact]
        public async Task DeleteManyTakesMovesAndLinesAlongAndAnswersTheDeleted()
        {
            var id = await CreateOrderAsync("/v1.0/picking-order", "OUT/1", "SO1");

            var deleted = await DataAsync(HttpMethod.Post, "/v1.0/stock-picking/delete/many", new { ids = new[] { id } });
            // The answer lists each deleted picking with its 2 moves. Afterwards pickings, moves
            // and lines all list empty, so the three joined state strings are empty together.
            Assert.Equal(2, deleted[0].GetProperty("moves").GetArrayLength());
            Assert.Equal("", await StatesAsync("/v1.0/stock-picking") + await StatesAsync("/v1.0/stock-move") + await StatesAsync("/v1.0/stock-move-line"));
        }

        [Fact]
        public async Task MoveLinesInALocationTreeReachGrandchildren()
        {
            var warehouse = await CreateLocationAsync("WH");
            // Builds WH, then WH/Stock, then WH/Stock/A, making the shelf a grandchild of the
            // warehouse.
            var shelf = await CreateLocationAsync("WH/Stock/A", await CreateLocationAsync("WH/Stock", warehouse));
            var customers = await CreateLocationAsync("Customers");
            await CreateOrderAsync("/v1.0/picking-order", "OUT/1", "SO1", shelf, customers);
            await CreateOrderAsync("/v1.0/picking-order", "OUT/2", "SO2", customers, null);

            // OUT/1 ships 2 lines out of the shelf, and querying the warehouse finds them two
            // levels down. Customers is the destination of OUT/1 and the source of OUT/2, so it
            // gets 4 lines.
            Assert.Equal(2, (await DataAsync(HttpMethod.Post, "/v1.0/stock-picking/list-move-line", new { locationId = warehouse })).GetArrayLength());
            Assert.Equal(4, (await DataAsync(HttpMethod.Post, "/v1.0/stock-picking/list-move-line", new { locationId = customers })).GetArrayLength());
        }

        [Fact]
        public async Task PickingOrderIsCreatedWithMovesAndFoundAsTheLastOfItsOrigin()
        {
            await CreateOrderAsync("/v1.0/picking-order", "OUT/1", "SO1");
            var id = await CreateOrderAsync("/v1.0/picking-order", "OUT/2", "SO1");

            var order = await DataAsync(HttpMethod.Get, "/v1.0/picking-order/" + id);
            Assert.Equal("OUT/2|draft|2", $"{order.Str("code")}|{order.Str("state")}|{order.GetProperty("moves").GetArrayLength()}");
            // Both orders share origin SO1. Lookup by origin returns a single object, the later
            // OUT/2.
            Assert.Equal(id, (await DataAsync(HttpMethod.Get, "/v1.0/picking-order?origin=SO1")).Str("id"));
            // Two orders of 2 moves give 4 lines, all still draft.
            Assert.Equal("draft,draft,draft,draft", await StatesAsync("/v1.0/stock-move-line"));
        }

        [Fact]
        public async Task ConfirmReachesMovesAndLinesAndRefusesAnInvalidState()
        {
            var id = await CreateOrderAsync("/v1.0/picking-order", "OUT/1", "SO1");

            // A state outside the accepted set gives InvalidState. An unknown id gives
            // PickingNotFound even with a valid state. Confirming with done sets the picking, its
            // 2 moves and its 2 lines to done.
            Assert.Equal("InvalidState", await ErrorAsync(HttpMethod.Put, $"/v1.0/picking-order/confirm/{id}?state=shipped"));
            Assert.Equal("PickingNotFound", await ErrorAsync(HttpMethod.Put, $"/v1.0/picking-order/confirm/{Guid.NewGuid()}?state=done"));
            Assert.Equal("done", (await DataAsync(HttpMethod.Put, $"/v1.0/picking-order/confirm/{id}?state=done")).Str("state"));
            Assert.Equal("done,done", await StatesAsync("/v1.0/stock-move"));
            Assert.Equal("done,done", await StatesAsync("/v1.0/stock-move-line"));
        }

        [Fact]
        public async Task StockTransferIsAnInternalPicking()
        {
            var id = await CreateOrderAsync("/v1.0/picking-order/stock-transfer", "INT/1", "T1");

            // The transfer route stores pickingType internal, although the helper sends outgoing.
            Assert.Equal("internal", (await DataAsync(HttpMethod.Get, "/v1.0/stock-picking/" + id)).Str("pickingType"));
        }

        [Fact]
        public async Task ExportIsTheDeliveryNoteWithALinePerMove()
        {
            var id = await CreateOrderAsync("/v1.0/picking-order", "OUT/1", "SO1",
                await CreateLocationAsync("Stock"), await CreateLocationAsync("Customers"));

            // The data value is the CSV file as base64, decoded here to UTF-8 text.
            var csv = Encoding.UTF8.GetString((await DataAsync(HttpMethod.Get, "/v1.0/picking-order/export-file?id=" + id)).GetBytesFromBase64());
            // A header, then one line per move. Each field is quoted, with inner quotes doubled,
            // and Source and Destination are location codes. The Replace drops a trailing .0
            // inside quotes, so a quantity written as 3 or as 3.0 both match.
            Assert.Equal("Code,Origin,Product,Quantity,Source,Destination\n" +
                "\"OUT/1\",\"SO1\",\"Bolt, \"\"M6\"\"\",\"3\",\"Stock\",\"Customers\"\n" +
                "\"OUT/1\",\"SO1\",\"Nut\",\"2\",\"Stock\",\"Customers\"\n", csv.Replace(".0\"", "\""));
            Assert.Equal("PickingNotFound", await ErrorAsync(HttpMethod.Get, "/v1.0/picking-order/export-file?id=" + Guid.NewGuid()));
        }
    }
}
