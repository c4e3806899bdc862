/*
 * Runs the real app in memory against a temporary SQLite file for each test class, which Program
 * migrates at startup. Tests send requests carrying their user and application headers and parse
 * the JSON envelope. DataAsync requires code 200 and returns data; ErrorAsync requires code 400
 * and returns message. These checks read the body's camel-cased code, not the HTTP status.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;

namespace GALREVAN.SWarehouse.Apis.Tests
{
    /// <summary>The real app on a temporary SQLite file, one per test class.</summary>
    public class WarehouseApiFactory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// A new file name for each factory instance, so two test classes never share a database.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // Replaces the connection string Program reads, so the app opens this temporary file.
            builder.UseSetting("ConnectionStrings:Warehouse", "Data Source=" + _path);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Pooled SQLite connections keep the file open, so the pools are cleared before the
            // file is deleted.
            SqliteConnection.ClearAllPools();
            File.Delete(_path);
        }
    }

    /// <summary>Each test calls as its own application, so tests see only their own records.</summary>
    public abstract class ApiTestBase : IClassFixture<WarehouseApiFactory>
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets fresh ids and
        /// sees only its own records.
        /// </summary>
        protected readonly Guid AppId = Guid.NewGuid();
        protected readonly Guid UserId = Guid.NewGuid();
        private readonly WarehouseApiFactory _factory;

        protected ApiTestBase(WarehouseApiFactory factory)
        {
            _factory = factory;
        }

        protected async Task<string> SendAsync(HttpMethod method, string url, object body = null, Guid? appId = null)
        {
            var request = new HttpRequestMessage(method, url) { Content = body == null ? null : JsonContent.Create(body) };
            request.Headers.Add("X-User-Id", UserId.ToString());
            // A test can pass appId to call as another application, for example to check that
            // records stay hidden across applications.
            request.Headers.Add("X-Application-Id", (appId ?? AppId).ToString());
            var response = await _factory.CreateClient().SendAsync(request);
            // The body is read whatever the status code. A body that is not JSON makes
            // JsonDocument.Parse in CallAsync throw.
            return await response.Content.ReadAsStringAsync();
        }

        protected async Task<JsonElement> CallAsync(HttpMethod method, string url, object body = null, Guid? appId = null)
        {
            return JsonDocument.Parse(await SendAsync(method, url, body, appId)).RootElement;
        }

        /// <summary>The data of a successful answer.</summary>
        protected async Task<JsonElement> DataAsync(HttpMethod method, string url, object body = null, Guid? appId = null)
        {
            var answer = await CallAsync(method, url, body, appId);
            Assert.Equal(200, answer.GetProperty("code").GetInt32());
            return answer.GetProperty("data");
        }

        /// <summary>The message of a refused call.</summary>
        protected async Task<string> ErrorAsync(HttpMethod method, string url, object body = null)
        {
            var answer = await CallAsync(method, url, body);
            Assert.Equal(400, answer.GetProperty("code").GetInt32());
            return answer.GetProperty("message").GetString();
        }
    }

    public static class JsonElementExtensions
    {
        /// <summary>
        /// ToString gives a string's value or a number's raw text, so Guids and codes compare as
        /// text.
        /// </summary>
        public static string Str(this JsonElement element, string name) => element.GetProperty(name).ToString();

        /// <summary>
        /// Throws when the property is not a JSON number, for example when it holds a quoted
        /// decimal.
        /// </summary>
        public static decimal Dec(this JsonElement element, string name) => element.GetProperty(name).GetDecimal();
    }
}
