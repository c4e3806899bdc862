/*
 * Exposes versioned HTTP endpoints for stock pickings, routing each request through the base
 * class's ExecuteFunction to IStockPickingService. The exception is the move-line listing, which
 * queries IStockMoveLineRepository directly. All actions scope their calls to the applicationId
 * supplied by ExecuteFunction, or to the user's ApplicationId when that is null. Listing accepts
 * JSON filter text plus separate paging parameters. Updates verify that the record exists and
 * force the route id onto the body before saving.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.Entities;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace GALREVAN.SWarehouse.Apis.Controllers
{
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/stock-picking")]
    [ApiController]
    public class StockPickingController : ApiControllerBase
    {
        /// <summary>
        /// Serves every action except ListMoveLine.
        /// </summary>
        private IStockPickingService _stockPickingService;
        /// <summary>
        /// Used only by ListMoveLine, which reads move lines without going through the picking
        /// service.
        /// </summary>
        private IStockMoveLineRepository _stockMoveLineRepository;

        public StockPickingController(IStockPickingService stockPickingService, IStockMoveLineRepository stockMoveLineRepository,
           ILogger<ApiControllerBase> logger) : base(logger)
        {
            _stockPickingService = stockPickingService;
            _stockMoveLineRepository = stockMoveLineRepository;
        }

        /// <summary>
        /// Kept at the filter route and marked obsolete; its body matches GetAllAsync, so both
        /// routes return the same result for the same parameters.
        /// </summary>
        [HttpGet("filter")]
        [Obsolete("Use GET instead.")]
        [ProducesResponseType(typeof(ResponsePagination<StockPicking>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetFilterAsync([FromQuery] int currentPage = 1, [FromQuery] int pageSize = 20, [FromQuery] string queryString = "{ }")
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // A queryString of "{ }" sets no filter from JSON, while invalid JSON throws a
                // JsonException before the service is called.
                var stockPicking = JsonSerializer.Deserialize<StockPickingQueryModel>(queryString);
                // Paging always comes from currentPage and pageSize, which overwrite any paging
                // values inside the JSON, e.g. defaults give page 1 of 20.
                stockPicking.PageSize = pageSize;
                stockPicking.CurrentPage = currentPage;
                var orders = await _stockPickingService.GetFilterAsync(applicationId ?? user.ApplicationId, stockPicking);
                return orders;
            });
        }

        [HttpGet]
        [ProducesResponseType(typeof(ResponsePagination<StockPicking>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllAsync([FromQuery] int currentPage = 1, [FromQuery] int pageSize = 20, [FromQuery] string queryString = "{ }")
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var stockPicking = JsonSerializer.Deserialize<StockPickingQueryModel>(queryString);
                stockPicking.PageSize = pageSize;
                stockPicking.CurrentPage = currentPage;
                // A non-null applicationId from ExecuteFunction wins over the user's
                // ApplicationId, so both are never combined.
                var orders = await _stockPickingService.GetFilterAsync(applicationId ?? user.ApplicationId, stockPicking);
                return orders;
            });
        }

        [HttpGet("{id}")]
        [ProducesResponseType(typeof(ResponseObject<StockPicking>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Get(Guid id)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var model = await _stockPickingService.FindAsync(applicationId ?? user.ApplicationId, id);
                return model;
            });
        }

        [HttpPost]
        [ProducesResponseType(typeof(ResponseObject<StockPickingViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Create(StockPickingRequestModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Create and Update share SaveAsync; here the body's Id is passed exactly as the
                // client sent it.
                var result = await _stockPickingService.SaveAsync(applicationId ?? user.ApplicationId, model, user.UserId);
                return result;
            });
        }

        [HttpPut("{id}")]
        [ProducesResponseType(typeof(ResponseObject<StockPickingViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Update(Guid id, StockPickingRequestModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // A missing picking stops the request with an ArgumentException before anything is
                // saved.
                var existedItem = await _stockPickingService.FindAsync(applicationId ?? user.ApplicationId, id);
                if (existedItem == null)
                {
                    throw new ArgumentException("StockPickingNotFound");
                }

                // Overwriting the body's Id makes the route the single source of the target, e.g.
                // PUT /stock-picking/{A} with Id B in the body still saves against A.
                model.Id = id;

                var result = await _stockPickingService.SaveAsync(applicationId ?? user.ApplicationId, model, user.UserId);
                return result;
            });
        }

        [HttpPost("delete/many")]
        [ProducesResponseType(typeof(ResponseObject<List<StockPickingViewModel>>), StatusCodes.Status200OK)]
        public async Task<IActionResult> DeleteMany(DeleteStockPickingRequestModel deleteIds)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var result = await _stockPickingService.DeleteManyAsync(applicationId ?? user.ApplicationId, deleteIds);
                return result;
            });
        }

        [HttpPatch("lock-picking")]
        [ProducesResponseType(typeof(ResponseObject<StockPickingViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> LockStockPicking([FromQuery] string origin)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var result = await _stockPickingService.LockStockPicking(applicationId ?? user.ApplicationId, origin);
                return result;
            });
        }

        /// <summary>
        /// A POST is used so that the StockMoveLineQueryModel filter arrives in the body; no
        /// ProducesResponseType is declared, and the result is whatever GetListTreeInLocation
        /// returns for the resolved application.
        /// </summary>
        [HttpPost("list-move-line")]
        public async Task<IActionResult> ListMoveLine(StockMoveLineQueryModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var result = await _stockMoveLineRepository.GetListTreeInLocation(applicationId ?? user.ApplicationId, model);
                return result;
            });
        }
    }
}
