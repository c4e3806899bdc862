/*
 * Configures the web app with controllers, API versioning, a SQLite WarehouseDbContext from the
 * Warehouse connection string, and one scoped instance of each service per request. Before serving
 * any request, it applies pending migrations so the schema exists.
 */
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.Business.Services;
using GALREVAN.SWarehouse.Business.Warehouses;
using GALREVAN.SWarehouse.DB;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers();
builder.Services.AddApiVersioning();
builder.Services.AddDbContext<WarehouseDbContext>(options =>
    options.UseSqlite(builder.Configuration.GetConnectionString("Warehouse")));
builder.Services.AddScoped<IStockWarehouseService, StockWarehouseService>();
builder.Services.AddScoped<IStockLocationService, StockLocationService>();
builder.Services.AddScoped<IWarehouseRackService, WarehouseRackService>();
builder.Services.AddScoped<IStockMoveService, StockMoveService>();
builder.Services.AddScoped<IStockMoveLineService, StockMoveLineService>();
builder.Services.AddScoped<IStockMoveLineRepository, StockMoveLineRepository>();
builder.Services.AddScoped<IStockPickingService, StockPickingService>();
builder.Services.AddScoped<IPickingOrderService, PickingOrderService>();

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    // The context is scoped, so it is resolved from a scope created for this purpose. That scope
    // disposes it before the app starts serving.
    scope.ServiceProvider.GetRequiredService<WarehouseDbContext>().Database.Migrate();
}

app.MapControllers();
app.Run();
