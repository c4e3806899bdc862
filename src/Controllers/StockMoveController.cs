/*
 * Exposes versioned HTTP endpoints for stock moves. Each action hands a lambda to the base class's
 * ExecuteFunction and forwards the work to IStockMoveService. Every action scopes its call to the
 * applicationId that ExecuteFunction supplies, or to the calling user's ApplicationId when that is
 * null. Create and Update both end in SaveAsync. Update first confirms that the record exists and
 * then stamps the route id onto the body.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.Business.Services;
using GALREVAN.SWarehouse.Entities;
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace GALREVAN.SWarehouse.Apis.Controllers
{
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/stock-move")]
    [ApiController]
    public class StockMoveController : ApiControllerBase
    {
        /// <summary>
        /// The only dependency used for data work; every action below delegates to it.
        /// </summary>
        private readonly IStockMoveService _stockMoveService;

        public StockMoveController(IStockMoveService stockMoveService,
           ILogger<ApiControllerBase> logger) : base(logger)
        {
            _stockMoveService = stockMoveService;
        }

        [HttpGet]
        [ProducesResponseType(typeof(ResponsePagination<StockMove>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllAsync([FromQuery] int currentPage = 1, [FromQuery] int pageSize = 20, [FromQuery] string queryString = "{ }")
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The queryString is a JSON object mapped onto StockMoveQueryModel. The default "{
                // }" sets no properties from JSON, and malformed JSON makes JsonSerializer throw a
                // JsonException before any service call.
                var stockMoveQueryModel = JsonSerializer.Deserialize<StockMoveQueryModel>(queryString);
                // Paging comes from its own query parameters and overwrites any paging fields in
                // the JSON, e.g. ?currentPage=3&pageSize=50 gives page 3 of 50 rows whatever
                // queryString holds.
                stockMoveQueryModel.PageSize = pageSize;
                stockMoveQueryModel.CurrentPage = currentPage;
                // A non-null applicationId from ExecuteFunction takes precedence over the user's
                // own ApplicationId.
                var orders = await _stockMoveService.GetFilterAsync(applicationId ?? user.ApplicationId, stockMoveQueryModel);
                return orders;
            });
        }

        [HttpGet("{id}")]
        [ProducesResponseType(typeof(ResponseObject<StockMove>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Get(Guid id)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var model = await _stockMoveService.FindAsync(applicationId ?? user.ApplicationId, id);
                return model;
            });
        }

        [HttpPost]
        [ProducesResponseType(typeof(ResponseObject<StockMove>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Create(StockMoveRequestModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The body's Id is passed through as sent, unlike in Update, which overwrites it
                // with the route id.
                var result = await _stockMoveService.SaveAsync(applicationId ?? user.ApplicationId, model, user.UserId);
                return result;
            });
        }

        [HttpPost("inventory-adjustment")]
        [ProducesResponseType(typeof(ResponseObject<StockMove>), StatusCodes.Status200OK)]
        public async Task<IActionResult> CreateAndApproveInventoryAdjustment(CreateInventoryAdjustmentModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Inventory adjustments go to CreateInventoryAdjustment rather than SaveAsync, but
                // pass the acting user's id in the same way.
                var result = await _stockMoveService.CreateInventoryAdjustment(applicationId ?? user.ApplicationId, model, user.UserId);
                return result;
            });
        }

        [HttpPut("{id}")]
        [ProducesResponseType(typeof(ResponseObject<StockMove>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Update(Guid id, StockMoveRequestModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // A null from FindAsync stops the update before SaveAsync is reached; turning the
                // exception into a response is left to ExecuteFunction.
                var existedItem = await _stockMoveService.FindAsync(applicationId ?? user.ApplicationId, id);
                if (existedItem == null)
                {
                    throw new ArgumentException("StockMoveNotFound");
                }

                // The route id overwrites any Id in the body, so a PUT to /stock-move/{id} saves
                // against the record that was just checked.
                model.Id = id;

                var result = await _stockMoveService.SaveAsync(applicationId ?? user.ApplicationId, model, user.UserId);
                return result;
            });
        }

        /// <summary>
        /// Bulk delete is a POST to delete/many, with the selection carried in the body model
        /// rather than in the URL.
        /// </summary>
        [HttpPost("delete/many")]
        [ProducesResponseType(typeof(ResponseObject<bool>), StatusCodes.Status200OK)]
        public async Task<IActionResult> DeleteMany(DeleteStockMoveRequestModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var result = await _stockMoveService.DeleteManyAsync(applicationId ?? user.ApplicationId, model);
                return result;
            });
        }
    }
}
