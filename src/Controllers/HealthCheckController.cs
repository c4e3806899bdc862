/*
 * Serves two versioned HTTP GET health endpoints. One returns the executing assembly's version,
 * and the other compares the migrations compiled into the assembly with those recorded in the
 * database's migration history and reports the counts.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using GALREVAN.SWarehouse.DB;
using System.Linq;
using System.Reflection;

namespace GALREVAN.SWarehouse.Apis.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/health")]
    public class HealthCheckController : ControllerBase
    {
        private readonly WarehouseDbContext _dbContext;
        public HealthCheckController(WarehouseDbContext dbContext)
        {
            _dbContext = dbContext;
        }

        [HttpGet("check")]
        public IActionResult IsAlive()
        {
            // A missing version leaves the text ending in "v".
            var version = Assembly.GetExecutingAssembly().GetName().Version?.ToString();
            return Ok("Hello, I'm Warehouse - v" + version);
        }

        [HttpGet("dbcheck")]
        public IActionResult IsDbAlive()
        {
            var migrationAssembly = _dbContext.GetService<IMigrationsAssembly>();
            var historyRepository = _dbContext.GetService<IHistoryRepository>();

            var migrations = migrationAssembly.Migrations.Keys;
            // This reads the history table, so the endpoint fails if the database can't be
            // reached.
            var completedMigrations = historyRepository.GetAppliedMigrations().Select(r => r.MigrationId);

            // This is a set difference by migration id, for example 5 defined minus 3 applied
            // gives 2 pending.
            var pendingMigrations = migrations.Except(completedMigrations);

            return Ok($"Migration total {migrations.Count()},  applied {completedMigrations.Count()}, pending {pendingMigrations.Count()}.");
        }
    }
}
