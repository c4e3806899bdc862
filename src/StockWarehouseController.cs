/*
 * Exposes create, read, update and delete operations for StockWarehouse entities under the
 * versioned stock-warehouse route, and delegates each one to IStockWarehouseService within an
 * application. Every action runs inside the inherited ExecuteFunction, which supplies the user and
 * an application id; when that id is null, user.ApplicationId is used. Listing turns a JSON filter
 * string plus paging values into a StockWarehouseQueryModel. Update checks that the record exists,
 * then copies the route id onto the body before saving. Deletion takes a batch of ids in a POST
 * body.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.Business;
using GALREVAN.SWarehouse.Entities;
using Microsoft.AspNetCore.Routing;

namespace GALREVAN.SWarehouse.Apis
{
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/stock-warehouse")]
    [ApiController]
    public class StockWarehouseController : ApiControllerBase
    {
        private readonly IStockWarehouseService _stockWarehouseService;

        public StockWarehouseController(IStockWarehouseService stockWarehouseService,
            ILogger<ApiControllerBase> logger) : base(logger)
        {
            _stockWarehouseService = stockWarehouseService;
        }

        [HttpGet]
        [ProducesResponseType(typeof(ResponsePagination<GALREVAN.SWarehouse.Entities.StockWarehouse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllAsync([FromQuery] int currentPage = 1,
            [FromQuery] int pageSize = 20, [FromQuery] string queryString = "{ }")
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // queryString must hold JSON that maps onto StockWarehouseQueryModel, such as {}
                // or an object of filter fields. JsonSerializer throws on malformed JSON.
                var queryModel = JsonSerializer.Deserialize<StockWarehouseQueryModel>(queryString);
                // Paging is assigned after deserializing, so currentPage and pageSize override any
                // paging fields inside the JSON. For example, currentPage=3 and pageSize=50 ask
                // the service for the third page of 50.
                queryModel.PageSize = pageSize;
                queryModel.CurrentPage = currentPage;

                var result = await _stockWarehouseService.GetFilterAsync(applicationId ?? user.ApplicationId, queryModel);

                return result;
            });
        }

        [HttpGet("{id}")]
        [ProducesResponseType(typeof(ResponseObject<GALREVAN.SWarehouse.Entities.StockWarehouse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Get(Guid id)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var result = await _stockWarehouseService.FindAsync(applicationId ?? user.ApplicationId, id);

                return result;
            });
        }

        [HttpPost]
        [ProducesResponseType(typeof(ResponseObject<GALREVAN.SWarehouse.Entities.StockWarehouse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Create([FromBody] GALREVAN.SWarehouse.Entities.StockWarehouse model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var result = await _stockWarehouseService.CreateAsync(applicationId ?? user.ApplicationId, model, user.UserId);

                return result;
            });
        }

        [HttpPut("{id}")]
        [ProducesResponseType(typeof(ResponseObject<GALREVAN.SWarehouse.Entities.StockWarehouse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Update(Guid id, [FromBody] GALREVAN.SWarehouse.Entities.StockWarehouse model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The route id confirms that the warehouse exists in this application and names
                // the record that the update writes.
                var item = await _stockWarehouseService.FindAsync(applicationId ?? user.ApplicationId, id);
                if (item == null)
                {
                    // A missing warehouse stops the update here, so UpdateAsync is never reached
                    // for an id that FindAsync did not return in this application.
                    throw new ArgumentException("WarehouseNotFound");
                }

                // UpdateAsync identifies the record by the model, so the model takes the route id.
                model.Id = id;
                var result = await _stockWarehouseService.UpdateAsync(applicationId ?? user.ApplicationId, model, user.UserId);

                return result;
            });
        }

        [HttpPost("delete/many")]
        [ProducesResponseType(typeof(ResponseObject<bool>), StatusCodes.Status200OK)]
        public async Task<IActionResult> DeleteMany([FromBody] Guid[] deleteIds)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var result = await _stockWarehouseService.DeleteManyAsync(applicationId ?? user.ApplicationId, deleteIds);

                return result;
            });
        }

    }
}
