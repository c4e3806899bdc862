/*
 * Exposes HTTP endpoints for reading, filtering, creating, updating and bulk-deleting warehouse
 * racks and their attributes, handing each request to IWarehouseRackService. Every action runs its
 * work as a delegate inside the base class's ExecuteFunction, which supplies the user and an
 * optional application id. The application id falls back to the user's own when none is given.
 * Create and Update turn the request model into a rack entity plus a separate attribute list
 * before calling the service. Update first loads the existing rack and keeps its original
 * WarehouseId.
 */
using System.Text.Json;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.Common.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Common;
using GALREVAN.SWarehouse.Apis.Models;
using GALREVAN.SWarehouse.Business.Constants;
using GALREVAN.SWarehouse.Business.Warehouses;
using GALREVAN.SWarehouse.Entities.OldWarehouses;
using GALREVAN.SWarehouse.Models.OldWarehouse;

namespace GALREVAN.SWarehouse.Apis.Controllers
{
    /// <summary>
    /// Both route templates bind to the same actions, so each endpoint answers with or without the
    /// api/ prefix.
    /// </summary>
    [ApiVersion("1.0")] // version routing
    [Route("v{api-version:apiVersion}/warehouseRack")] // version routing
    [Route("api/v{api-version:apiVersion}/warehouseRack")]
    [ApiController]
    public class WarehouseRackController : ApiControllerBase
    {
        /// <summary>
        /// All reads and writes go through this service; the controller only binds input and maps
        /// models.
        /// </summary>
        private readonly IWarehouseRackService _warehouseRackService;

        public WarehouseRackController(IWarehouseRackService warehouseRackService,
            ILogger<WarehouseRackController> logger) : base(logger)
        {
            _warehouseRackService = warehouseRackService;
        }

        /// <summary>
        /// Get list attributes by rack.
        /// </summary>
        [HttpGet("{rackId}/rackAttributes")]
        [ProducesResponseType(typeof(ResponseObject<WarehouseRackAttribute>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetListAttributesByRackId(Guid rackId)
        {
            // An explicit application id wins over the user's; the service always receives a
            // non-null-coalesced value from one of the two.
            return await ExecuteFunction(async (user, applicationId) =>
                await _warehouseRackService.GetListAttributesByRackIdAsync(applicationId ?? user.ApplicationId, rackId));
        }

        /// <summary>
        /// Get attribute by rack.
        /// </summary>
        [HttpGet("{rackId}/rackAttribute")]
        [ProducesResponseType(typeof(ResponseObject<WarehouseRackAttribute>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAttributeByRackIdAsync(Guid rackId, int level, int number)
        {
            // level and number are not in the route template, so they bind from the query string,
            // for example ?level=2&number=5.
            return await ExecuteFunction(async (user, applicationId) =>
                await _warehouseRackService.GetAttributeByRackIdAsync(applicationId ?? user.ApplicationId, rackId, level, number));
        }

        /// <summary>
        /// Get filter.
        /// Note that param queryString is JSON data.
        /// </summary>
        [HttpGet("filter")]
        [Obsolete("Use GET instead.")]
        [ProducesResponseType(typeof(ResponsePagination<WarehouseRackViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetFilterAsync([FromQuery] int currentPage = 1, [FromQuery] int pageSize = 20,
            [FromQuery] string queryString = "{ }")
        {
            // Same body as GetAllAsync, so both routes return identical results for the same
            // parameters.
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The JSON is read with default System.Text.Json options, so keys must match the
                // property names' casing; the default "{ }" yields a model with every property at
                // its default.
                var warehouseRackQueryModel = JsonSerializer.Deserialize<WarehouseRackQueryModel>(queryString);
                // The paging query parameters overwrite any paging values in the JSON, so
                // queryString {"PageSize":50} with pageSize=20 still pages by 20.
                warehouseRackQueryModel.PageSize = pageSize;
                warehouseRackQueryModel.CurrentPage = currentPage;
                return await _warehouseRackService.GetFilterAsync(applicationId ?? user.ApplicationId,
                    warehouseRackQueryModel);
            });
        }
        
        /// <summary>
        /// Get all warehouse rack.
        /// Note that param queryString is JSON data.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(typeof(ResponsePagination<WarehouseRackViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllAsync([FromQuery] int currentPage = 1, [FromQuery] int pageSize = 20,
            [FromQuery] string queryString = "{ }")
        {
            // The JSON filter arrives as one query parameter, while paging comes from the separate
            // currentPage and pageSize values below.
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var warehouseRackQueryModel = JsonSerializer.Deserialize<WarehouseRackQueryModel>(queryString);
                warehouseRackQueryModel.PageSize = pageSize;
                warehouseRackQueryModel.CurrentPage = currentPage;
                return await _warehouseRackService.GetFilterAsync(applicationId ?? user.ApplicationId,
                    warehouseRackQueryModel);
            });
        }

        /// <summary>
        /// Get warehouse rack by id.
        /// </summary>
        [HttpGet("{id}")]
        [ProducesResponseType(typeof(ResponseObject<WarehouseRack>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Get(Guid id)
        {
            // Returns whatever the service yields for this id within the resolved application.
            return await ExecuteFunction(async (user, applicationId) =>
                await _warehouseRackService.GetAsync(applicationId ?? user.ApplicationId, id));
        }

        /// <summary>
        /// Create warehouse rack.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(typeof(ResponseObject<WarehouseRack>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Create([FromBody] WarehouseRackRequestModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The request is mapped onto a fresh entity with the mapper from
                // GetIgnoreNullMapper, whereas Update uses GetMapper.
                var warehouseRack = new WarehouseRack();
                warehouseRack = AutoMapperUtils.GetIgnoreNullMapper<WarehouseRackRequestModel, WarehouseRack>()
                    .Map(model, warehouseRack);

                var warehouseRackAttributes = new List<WarehouseRackAttribute>();
                // Each attribute request becomes its own new entity, in request order; an empty
                // list produces an empty attribute list.
                foreach (var warehouseRackAttributeRequestModel in model.WarehouseRackAttributeRequestModels)
                {
                    var warehouseRackAttribute = new WarehouseRackAttribute();
                    warehouseRackAttribute = AutoMapperUtils
                        .GetIgnoreNullMapper<WarehouseRackAttributeRequestModel, WarehouseRackAttribute>()
                        .Map(warehouseRackAttributeRequestModel, warehouseRackAttribute);
                    warehouseRackAttributes.Add(warehouseRackAttribute);
                }

                // user.UserId is passed as the acting user, separate from the resolved application
                // id.
                return await _warehouseRackService.CreateAsync(user.UserId, applicationId ?? user.ApplicationId,
                    warehouseRack, warehouseRackAttributes);
            });
        }

        /// <summary>
        /// Update warehouse rack.
        /// </summary>
        [HttpPut("{id}")]
        [ProducesResponseType(typeof(ResponseObject<WarehouseRack>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Update(Guid id, [FromBody] WarehouseRackRequestModel model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The stored rack is loaded first so the request is mapped onto the existing
                // entity rather than a new one.
                var warehouseRack
                    = await _warehouseRackService.GetAsync(applicationId ?? user.ApplicationId, id);

                // An unknown id stops the update before any mapping, with the message key
                // WarehouseRackNotFound.
                if (warehouseRack is null)
                {
                    throw new ArgumentException("WarehouseRackNotFound");
                }

                // Captured before mapping, so the service still gets the rack's stored warehouse
                // even if mapping changes WarehouseId on the entity.
                var warehouseId = warehouseRack.WarehouseId;

                // Unlike Create, this uses GetMapper rather than the ignore-null variant, applied
                // to the loaded rack.
                var mapper = AutoMapperUtils.GetMapper<WarehouseRackRequestModel, WarehouseRack>();
                warehouseRack = mapper.Map(model, warehouseRack);
               
                // Attributes are rebuilt from the request as new entities, not merged with the
                // stored ones.
                var warehouseRackAttributes = new List<WarehouseRackAttribute>();
                foreach (var warehouseRackAttributeRequestModel in model.WarehouseRackAttributeRequestModels)
                {
                    var warehouseRackAttribute = new WarehouseRackAttribute();
                    warehouseRackAttribute = AutoMapperUtils
                        .GetIgnoreNullMapper<WarehouseRackAttributeRequestModel, WarehouseRackAttribute>()
                        .Map(warehouseRackAttributeRequestModel, warehouseRackAttribute);
                    warehouseRackAttributes.Add(warehouseRackAttribute);
                }

                // Both the route id and the pre-mapping warehouseId go to the service alongside
                // the mapped rack and attributes.
                return await _warehouseRackService.UpdateAsync(user.UserId, applicationId ?? user.ApplicationId, id,
                    warehouseId, warehouseRack, warehouseRackAttributes);
            });
        }

        /// <summary>
        /// Delete many warehouse rack.
        /// </summary>
        [HttpPost("delete/many")]
        [ProducesResponseType(typeof(ResponseObject<bool>), StatusCodes.Status200OK)]
        public async Task<IActionResult> DeleteMany([FromBody] Guid[] deleteIds)
        {
            // The ids come as a JSON array in the body of a POST, and all are passed to the
            // service in one call.
            return await ExecuteFunction(async (user, applicationId)
                => await _warehouseRackService.DeleteManyAsync(applicationId ?? user.ApplicationId, deleteIds));
        }
    }
}
