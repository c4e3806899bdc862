/*
 * Serves stock move line records over versioned HTTP routes for listing, single lookup, creation,
 * update and bulk deletion. Every action passes its work as a lambda to ExecuteFunction from the
 * base class, and the lambda's return value becomes the response. Each lambda receives the caller
 * and an optional application id. It uses the application id as the tenant key when present,
 * otherwise the caller's own ApplicationId, and passes that key first to every service call. The
 * list actions parse a JSON query string into a query model, and Update confirms the record exists
 * before saving.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.SWarehouse.Business;
using GALREVAN.SWarehouse.Business.Interfaces;
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace GALREVAN.SWarehouse.Apis.Controllers
{
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/stock-move-line")]
    [ApiController]
    public class StockMoveLineController : ApiControllerBase
    {
        /// <summary>
        /// The service does all reads and writes; the controller holds no other state.
        /// </summary>
        private readonly IStockMoveLineService _stockMoveLineService;

        /// <summary>
        /// The logger is typed to the base class and is only forwarded to it.
        /// </summary>
        public StockMoveLineController(IStockMoveLineService stockMoveLineService,
            ILogger<ApiControllerBase> logger)
            : base(logger)
        {
            _stockMoveLineService = stockMoveLineService;
        }

        /// <summary>
        /// GetFilterAsync
        /// </summary>
        /// <param name="currentPage">currentPage</param>
        /// <param name="pageSize">pageSize</param> 
        /// <param name="queryString">queryString</param> 
        /// <returns>
        /// status code 200: success
        /// </returns>
        [ProducesResponseType(typeof(Framework.Common.Responses.ResponsePagination<Entities.StockMoveLine>), StatusCodes.Status200OK)]
        [HttpGet("filter")]
        [Obsolete("Use GET instead.")]
        public async Task<IActionResult> GetFilterAsync
        (
        [FromQuery] int currentPage = 1,
        [FromQuery] int pageSize = 20,
        [FromQuery] string queryString = "{ }")
        {
            // Marked obsolete but still routed; it does exactly what GetAllAsync does, under the
            // filter path.
            var result = await ExecuteFunction(async (user, applicationId) =>
            {
                // Default serializer options match JSON keys to property names case-sensitively,
                // so keys must use the model's exact casing; the default "{ }" yields a model with
                // only its own initial values.
                var query = JsonSerializer.Deserialize<StockMoveLineQueryModel>(queryString);
                // Paging always comes from the separate query parameters and overwrites any paging
                // values in the JSON. A request with neither parameter gets page 1 with 20 items.
                query.PageSize = pageSize;
                query.CurrentPage = currentPage;
                // The tenant key is applicationId when it is non-null, otherwise the caller's own;
                // the cast hands the service a plain Guid.
                return await _stockMoveLineService.GetFilterAsync((Guid)(applicationId ?? user.ApplicationId), query);
            });

            return result;
        }

        /// <summary>
        /// GetAllAsync
        /// </summary>
        /// <param name="currentPage">currentPage</param>
        /// <param name="pageSize">pageSize</param> 
        /// <param name="queryString">queryString</param> 
        /// <returns>
        /// status code 200: success
        /// </returns>
        [ProducesResponseType(typeof(Framework.Common.Responses.ResponsePagination<Entities.StockMoveLine>), StatusCodes.Status200OK)]
        [HttpGet]
        public async Task<IActionResult> GetAllAsync
        (
        [FromQuery] int currentPage = 1,
        [FromQuery] int pageSize = 20,
        [FromQuery] string queryString = "{ }")
        {
            var result = await ExecuteFunction(async (user, applicationId) =>
            {
                // Invalid JSON makes Deserialize throw JsonException before the service is
                // reached.
                var query = JsonSerializer.Deserialize<StockMoveLineQueryModel>(queryString);
                query.PageSize = pageSize;
                query.CurrentPage = currentPage;
                return await _stockMoveLineService.GetFilterAsync((Guid)(applicationId ?? user.ApplicationId), query);
            });

            return result;
        }

        /// <summary>
        /// Get
        /// </summary>
        /// <param name="id">id</param> 
        /// <returns>
        /// status code 200: success
        /// </returns>
        [ProducesResponseType(typeof(Framework.Common.Responses.ResponseObject<Entities.StockMoveLine>), StatusCodes.Status200OK)]
        [HttpGet("{id}")]
        public async Task<IActionResult> Get(Guid id)
        {
            var result = await ExecuteFunction(async (user, applicationId) =>
            {
                // The result can be null when nothing matches, and it is returned as is;
                // ExecuteFunction decides how that is reported.
                var query = await _stockMoveLineService.FindAsync((Guid)(applicationId ?? user.ApplicationId), id);

                return query;
            });

            return result;
        }

        /// <summary>
        /// Create
        /// </summary> 
        /// <param name="model">model</param> 
        /// <returns>
        /// status code 200: success
        /// </returns>
        [ProducesResponseType(typeof(Framework.Common.Responses.ResponseObject<Entities.StockMoveLine>), StatusCodes.Status200OK)]
        [HttpPost]
        public async Task<IActionResult> Create([FromBody] StockMoveLineRequestModel model)
        {
            var result = await ExecuteFunction(async (user, applicationId) =>
            {
                // No Id is set here, unlike in Update; the caller's UserId goes to the service
                // with the model.
                var record = await _stockMoveLineService.SaveAsync((Guid)(applicationId ?? user.ApplicationId), model, user.UserId);
                return record;
            });

            return result;
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="id">id</param> 
        /// <param name="model">model</param> 
        /// <returns>
        /// status code 200: success
        /// </returns>
        [ProducesResponseType(typeof(Framework.Common.Responses.ResponseObject<Entities.StockMoveLine>), StatusCodes.Status200OK)]
        [HttpPut("{id}")]
        public async Task<IActionResult> Update(Guid id, [FromBody] StockMoveLineRequestModel model)
        {
            var result = await ExecuteFunction(async (user, applicationId) =>
            {
                // This lookup uses the same tenant key as the save below; a null result stops the
                // request before anything is written.
                var record = await _stockMoveLineService.FindAsync((Guid)(applicationId ?? user.ApplicationId), id);
                if (record == null)
                {
                    throw new ArgumentException("StockMoveNotFound");
                }

                // The route id overwrites any Id in the body, so the save uses the id checked
                // above rather than one named in the payload.
                model.Id = id;
                return await _stockMoveLineService.SaveAsync((Guid)(applicationId ?? user.ApplicationId), model, user.UserId);
            });

            return result;
        }

        /// <summary>
        /// DeleteMany
        /// </summary> 
        /// <param name="model">model</param> 
        /// <returns>
        /// status code 200: success
        /// </returns>
        [ProducesResponseType(typeof(Framework.Common.Responses.ResponseObject<bool>), StatusCodes.Status200OK)]
        [HttpPost("delete/many")]
        public async Task<IActionResult> DeleteMany([FromBody] DeleteStockMoveLineRequestModel model)
        {
            var result = await ExecuteFunction(async (user, applicationId) =>
            {
                // The records to remove are described in the request body, and the service's
                // result goes back unchanged.
                return await _stockMoveLineService.DeleteManyAsync((Guid)(applicationId ?? user.ApplicationId), model);
            });

            return result;
        }
    }
}
