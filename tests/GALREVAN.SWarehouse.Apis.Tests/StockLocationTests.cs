/*
 * Tests the stock-location endpoints over HTTP: single and bulk put and patch, filtered, sorted
 * and paged listing, two delete-many routes, code availability and child lookup. CreateAsync
 * returns the new id, and CodesAsync turns a list call into a comma-joined string of codes.
 * Assertions compare that whole string, so they check both which rows come back and their order.
 * Expected strings such as A,B,C hold only if the test's own locations are the only ones visible.
 */
namespace GALREVAN.SWarehouse.Apis.Tests
{
    public class StockLocationTests : ApiTestBase
    {
        private const string Url = "/v1.0/stock-location";

        public StockLocationTests(WarehouseApiFactory factory) : base(factory)
        {
        }

        private async Task<string> CreateAsync(object location)
        {
            return (await DataAsync(HttpMethod.Post, Url, location)).Str("id");
        }

        /// <summary>
        /// Codes are joined in the order the API sends them, and an empty list gives an empty
        /// string. A non-null appId queries as that other app.
        /// </summary>
        private async Task<string> CodesAsync(string query, Guid? appId = null)
        {
            var data = await DataAsync(HttpMethod.Get, Url + query, appId: appId);
            return string.Join(",", data.EnumerateArray().Select(x => x.Str("code")));
        }

        [Fact]
        public async Task LocationIsCreatedFoundAndUpdatedUnderTheRouteId()
        {
            var id = await CreateAsync(new { code = "WH", name = "Main", type = "view" });
            Assert.Equal("Main", (await DataAsync(HttpMethod.Get, $"{Url}/{id}")).Str("name"));

            // The random id in the body is ignored: the update lands on the route id, and the list
            // still holds a single WH.
            var updated = await DataAsync(HttpMethod.Put, $"{Url}/{id}", new { id = Guid.NewGuid(), code = "WH", name = "Renamed" });
            Assert.Equal(id, updated.Str("id"));
            Assert.Equal(UserId.ToString(), updated.Str("updatedBy"));
            Assert.Equal("WH", await CodesAsync(""));
        }

        [Fact]
        public async Task ListNarrowsByEachFilterSortsAndPages()
        {
            var parent = await CreateAsync(new { code = "B", type = "view", usage = 0, isActive = true, labels = new[] { "x" } });
            await CreateAsync(new { code = "A", type = "internal", usage = 1, parentId = parent, isActive = true, labels = new[] { "y", "z" } });
            await CreateAsync(new { code = "C", type = "internal", usage = 4, parentId = parent, isActive = false });

            // Created as B, A, C but listed as A,B,C, so the default listing sorts by code,
            // ascending.
            Assert.Equal("A,B,C", await CodesAsync(""));
            Assert.Equal("A,C", await CodesAsync("?type=internal"));
            Assert.Equal("A,C", await CodesAsync($"?parentId={parent}"));
            // usageObj takes names and repeats as an OR. B (usage 0) and C (usage 4) match, and A
            // (usage 1) does not. The move tests likewise create their Inventory location with
            // usage 4.
            Assert.Equal("B,C", await CodesAsync("?usageObj=View&usageObj=Inventory"));
            Assert.Equal("C", await CodesAsync("?isActive=false"));
            // Repeated labels match any one of them: B carries x and A carries z, while C has no
            // labels.
            Assert.Equal("A,B", await CodesAsync("?labels=x&labels=z"));
            // A leading minus on the sort field reverses the order, giving C,B,A.
            Assert.Equal("C,B,A", await CodesAsync("?sort=-code"));
            // Paging is 1-based: with A,B,C and size 1, page 2 holds B.
            Assert.Equal("B", await CodesAsync("?page=2&size=1"));
            // The /filter route takes the same query string; only B has type view.
            Assert.Equal("B", await CodesAsync("/filter?type=view"));
            Assert.Equal("", await CodesAsync("", Guid.NewGuid()));
            // totalCount is 3 even though size 1 returns a single row in data.
            var page = await CallAsync(HttpMethod.Get, Url + "?size=1");
            Assert.Equal(3, page.GetProperty("totalCount").GetInt32());
        }

        [Fact]
        public async Task BulkSaveCreatesNewAndUpdatesExisting()
        {
            var id = await CreateAsync(new { code = "A", name = "Old" });
            // The row whose id exists is updated and the row with Guid.Empty is created, so both
            // come back as 2 rows.
            var saved = await DataAsync(HttpMethod.Put, Url + "/many",
                new object[] { new { id, code = "A", name = "New" }, new { id = Guid.Empty, code = "B" } });

            Assert.Equal(2, saved.GetArrayLength());
            Assert.Equal("New", (await DataAsync(HttpMethod.Get, $"{Url}/{id}")).Str("name"));
            Assert.Equal("A,B", await CodesAsync(""));
        }

        [Fact]
        public async Task PatchChangesOnlyTheSentFields()
        {
            var id = await CreateAsync(new { code = "A", name = "Old", type = "internal", isActive = true, labels = new[] { "x" } });
            var patched = await DataAsync(HttpMethod.Patch, $"{Url}/{id}", new { name = "New" });
            // Only name was sent. Joining code, name, type, isActive and the first label shows
            // every other field kept its stored value.
            Assert.Equal("A|New|internal|True|x", string.Join("|", patched.Str("code"), patched.Str("name"),
                patched.Str("type"), patched.Str("isActive"), patched.GetProperty("labels")[0]));

            // The entry with an id makes A inactive, and the entry without one creates B. B then
            // shows under isActive=false, so a location made this way is inactive. A keeps the
            // name it was patched to.
            await DataAsync(HttpMethod.Patch, Url + "/many", new object[] { new { id, isActive = false }, new { code = "B" } });
            Assert.Equal("A,B", await CodesAsync("?isActive=false"));
            Assert.Equal("New", (await DataAsync(HttpMethod.Get, $"{Url}/{id}")).Str("name"));
        }

        [Fact]
        public async Task DeleteManyRemovesAndAnswersTheDeleted()
        {
            var a = await CreateAsync(new { code = "A" });
            var b = await CreateAsync(new { code = "B" });
            await CreateAsync(new { code = "C" });

            // delete-many answers the deleted rows, not a boolean. delete/many is a second route
            // that also answers the deleted rows, one here.
            var deleted = await DataAsync(HttpMethod.Post, Url + "/delete-many", new[] { a });
            Assert.Equal("A", deleted[0].Str("code"));
            Assert.Equal(1, (await DataAsync(HttpMethod.Post, Url + "/delete/many", new[] { b })).GetArrayLength());
            Assert.Equal("C", await CodesAsync(""));
        }

        [Fact]
        public async Task CodeIsAvailableOnlyWhenNotTakenWithinItsType()
        {
            await CreateAsync(new { code = "A1", type = "internal" });

            // A bare code counts as taken if any location in the app has it. With a type segment,
            // only that type is checked, so A1 is free for view. Under another appId, A1 is free.
            Assert.False((await DataAsync(HttpMethod.Get, Url + "/A1/is-available")).GetBoolean());
            Assert.True((await DataAsync(HttpMethod.Get, Url + "/A2/is-available")).GetBoolean());
            Assert.False((await DataAsync(HttpMethod.Get, Url + "/internal/A1/is-available")).GetBoolean());
            Assert.True((await DataAsync(HttpMethod.Get, Url + "/view/A1/is-available")).GetBoolean());
            Assert.True((await DataAsync(HttpMethod.Get, Url + "/A1/is-available", appId: Guid.NewGuid())).GetBoolean());
        }

        [Fact]
        public async Task ChildrenOfAParentAreNarrowedByCode()
        {
            var parent = await CreateAsync(new { code = "WH" });
            await CreateAsync(new { code = "WH/A1", parentId = parent });
            await CreateAsync(new { code = "WH/B1", parentId = parent });
            await CreateAsync(new { code = "A1" });

            // Only children of the parent are searched, narrowed by A. WH/A1 matches, WH/B1 does
            // not, and the top-level A1 is not a child.
            Assert.Equal("WH/A1", await CodesAsync($"/get-child/{parent}/A"));
        }
    }
}
