/*
 * Exposes picking order operations under the versioned picking-order route, and each action passes
 * its request data to the injected IPickingOrderService. Every action hands a lambda to the
 * inherited ExecuteFunction, which calls it with the current user and an application id. When that
 * id is null, the user's own ApplicationId is used instead. Writing actions also pass user.UserId,
 * so the service learns who made the change. Only the confirm action does work of its own: it
 * looks the order up before confirming it.
 */
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.SWarehouse.Business;
using System;
using Microsoft.Extensions.DependencyInjection;
using AutoMapper;

namespace GALREVAN.SWarehouse.Apis
{
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/picking-order")]
    [ApiController]
    public class PickingOrderController : ApiControllerBase
    {
        /// <summary>
        /// Set once by the constructor through dependency injection and used by every action of
        /// this controller instance.
        /// </summary>
        private IPickingOrderService _pickingOrderService;

        public PickingOrderController(IPickingOrderService pickingOrderService, ILogger<ApiControllerBase> logger
            ) : base(logger)
        {
            _pickingOrderService = pickingOrderService;
        }

        [HttpPost]
        public async Task<IActionResult> CreateStock([FromBody] StockPickingModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
             var stock = await _pickingOrderService.CreatePickingOrder(applicationId ?? user.ApplicationId, model, user.UserId);
                return stock;
            });
        }



        [HttpGet]
        [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
        public virtual async Task<IActionResult> GetLastStock([FromQuery]string origin)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var data = await _pickingOrderService.GetLastPickingOrder(applicationId ?? user.ApplicationId, origin);

                return data;
            });
        }

        [HttpGet("export-file")]
        [ProducesResponseType(typeof(ResponsePagination<CreateStockResponseModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> ExportFileGoodDelivery([FromQuery] Guid id)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var data = await _pickingOrderService.ExportFileGoodDelivery(applicationId ?? user.ApplicationId, id);

                return data;
            });
        }

        [HttpGet("{id}")]
        [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
        public virtual async Task<IActionResult> FindAsync(Guid id)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var data = await _pickingOrderService.FindAsync(applicationId ?? user.ApplicationId, id);

                return data;
            });
        }

        [HttpPut("confirm/{id}")]
        [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
        public virtual async Task<IActionResult> ConfirmStockPicking(Guid id,[FromQuery] string state)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var pick = await _pickingOrderService.FindAsync(applicationId ?? user.ApplicationId, id);
                if(pick == null)
                {
                   throw new Exception("PickingNotFound");
                }
                // state comes from the query string and is passed to ConfirmPicking with the
                // caller's UserId, unchanged.
                var result = await _pickingOrderService.ConfirmPicking(applicationId ?? user.ApplicationId, id, state, user.UserId);

                return result;
            });
        }


        [HttpPost("stock-transfer")]
        public virtual async Task<IActionResult> CreateStockTransfer([FromBody] StockPickingModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var rs = await _pickingOrderService.CreateStockTransfer(applicationId ?? user.ApplicationId, model, user.UserId);
                return rs;
            });
        }

    }

}
