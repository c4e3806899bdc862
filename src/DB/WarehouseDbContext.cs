/*
 * EF Core context for the warehouse data. Each of its seven DbSet properties maps to the table of
 * the same name created by the initial migration. Program registers it per request on SQLite.
 */
using GALREVAN.SWarehouse.Entities;
using GALREVAN.SWarehouse.Entities.OldWarehouses;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.SWarehouse.DB
{
    public class WarehouseDbContext : DbContext
    {
        public WarehouseDbContext(DbContextOptions<WarehouseDbContext> options) : base(options)
        {
        }

        public DbSet<StockLocation> StockLocations { get; set; }
        public DbSet<StockWarehouse> StockWarehouses { get; set; }
        public DbSet<StockPicking> StockPickings { get; set; }
        public DbSet<StockMove> StockMoves { get; set; }
        public DbSet<StockMoveLine> StockMoveLines { get; set; }
        public DbSet<WarehouseRack> WarehouseRacks { get; set; }
        /// <summary>
        /// Rows here link to WarehouseRacks only through RackId, so deleting a rack does not remove
        /// them.
        /// </summary>
        public DbSet<WarehouseRackAttribute> WarehouseRackAttributes { get; set; }
    }
}
