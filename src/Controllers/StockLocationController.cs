/*
 * Serves HTTP endpoints for stock locations: listing, lookup, create, update, patch, delete and
 * code-availability checks. Each action passes a lambda to the base class's ExecuteFunction, which
 * supplies the calling user and an optional applicationId, and returns the lambda's result. Every
 * call resolves the tenant as applicationId when it is present and otherwise as the user's own
 * ApplicationId, then delegates to IStockLocationService. The two list actions build a
 * StockLocationQueryModel from a JSON string and then overwrite selected fields with query-string
 * values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using GALREVAN.SWarehouse.Entities;
using GALREVAN.SWarehouse.Business.Interfaces;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils;
using AutoMapper;
using GALREVAN.SWarehouse.Entities.Enums;
using GALREVAN.SWarehouse.Models;
using System.Text.Json;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.SWarehouse.Apis.Controllers
{
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/stock-location")]
    [ApiController]
    public class StockLocationController : ApiControllerBase
    {
        /// <summary>
        /// Every data operation goes through this service; the controller keeps no state of its own
        /// between requests.
        /// </summary>
        private readonly IStockLocationService _stockLocationService;
        public StockLocationController(
            IStockLocationService stockLocationService,
            Microsoft.Extensions.Logging.ILogger<ApiControllerBase> logger) : base(logger)
        {
            _stockLocationService = stockLocationService;
        }

        [HttpGet("filter")]
        [Obsolete("Use GET instead.")]
        [ProducesResponseType(typeof(ResponsePagination<StockLocation>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetFilterAsync(
            [FromQuery] List<string> type,
            [FromQuery] int currentPage = 1,
            [FromQuery] int pageSize = 20,
            [FromQuery] string queryString = "{ }" )
        {
            // Kept for older callers; it reads paging from currentPage/pageSize rather than the
            // page/size names used by GetAllAsync.
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // With the default "{ }" the model keeps its own defaults. System.Text.Json with
                // default options matches property names case-sensitively, so JSON keys must use
                // the model's exact casing.
                var stockLocationQueryModel = JsonSerializer.Deserialize<StockLocationQueryModel>(queryString);
                // These assignments run after deserialization, so the query parameters always win.
                // For example, queryString {"PageSize":50} with pageSize omitted still ends up
                // with PageSize 20.
                stockLocationQueryModel.PageSize = pageSize;
                stockLocationQueryModel.CurrentPage = currentPage;
                stockLocationQueryModel.Types = type;
                // An applicationId supplied by ExecuteFunction takes precedence over the tenant
                // stored on the user.
                var list = await _stockLocationService.GetAllAsync(
                    applicationId ?? user.ApplicationId,
                    stockLocationQueryModel);
                return list;
            });
        }
        
        [HttpGet]
        [ProducesResponseType(typeof(ResponsePagination<StockLocation>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllAsync(
            [FromQuery] List<string> type,
            [FromQuery] List<StockLocationUsage> usageObj,
            [FromQuery] Guid? parentId,
            [FromQuery] bool? isActive,
            [FromQuery] List<string> labels,
            [FromQuery] int page = 1,
            [FromQuery] int size = 20,
            [FromQuery] string sort = "",
            [FromQuery] string filter = "{ }")
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The filter JSON is only a base. Every field assigned below replaces whatever the
                // JSON set, even when that query parameter is absent.
                var stockLocationQueryModel = JsonSerializer.Deserialize<StockLocationQueryModel>(filter);
                // For example, filter {"PageSize":50,"IsActive":true} with no size or isActive
                // gives PageSize 20 and IsActive null, because null is assigned.
                stockLocationQueryModel.PageSize = size;
                stockLocationQueryModel.CurrentPage = page;
                // An absent list parameter binds as an empty list, so JSON values for Types,
                // UsageObjs and Labels are discarded too.
                stockLocationQueryModel.Types = type;
                stockLocationQueryModel.ParentId = parentId;
                stockLocationQueryModel.UsageObjs = usageObj;
                stockLocationQueryModel.IsActive = isActive;
                stockLocationQueryModel.Labels = labels;
                // Sort defaults to an empty string, which is passed through unchanged.
                stockLocationQueryModel.Sort = sort;
                var list = await _stockLocationService.GetAllAsync(
                    applicationId ?? user.ApplicationId,
                    stockLocationQueryModel);
                return list;
            });
        }

        
        [HttpGet("{id}")]
        [ProducesResponseType(typeof(ResponseObject<StockLocation>), StatusCodes.Status200OK)]
        public async Task<IActionResult> Get(Guid id)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The lookup is scoped to the resolved tenant as well as the id.
                var result = await _stockLocationService.FindAsync(
                    applicationId ?? user.ApplicationId, id);
                return result;
            });
        }
        
        [HttpPost]
        [ProducesResponseType(typeof(ResponseObject<StockLocation>), StatusCodes.Status200OK)] 
        public async Task<IActionResult> Create([FromBody] StockLocation model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // user.UserId is passed as the acting user. Update and the batch PUT use the same
                // SaveAsync entry point.
                var result = await _stockLocationService.SaveAsync(
                    applicationId ?? user.ApplicationId,
                    model,
                    user.UserId);
                return result;
            });
        }

        
        [HttpPut("{id}")]
        [ProducesResponseType(typeof(ResponseObject<StockLocation>), StatusCodes.Status200OK)] 
        public async Task<IActionResult> Update(Guid id, [FromBody] StockLocation model)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The route id overwrites any Id in the body, so the body cannot redirect the save
                // to a different record.
                model.Id = id;
                var result = await _stockLocationService.SaveAsync(
                    applicationId ?? user.ApplicationId,
                    model,
                    user.UserId);
                return result;
            });
        }

        
        [HttpPut("many")]
        [ProducesResponseType(typeof(ResponseList<StockLocation>), StatusCodes.Status200OK)] 
        public async Task<IActionResult> Update2(
            [FromBody] IEnumerable<StockLocation> models)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Items without an Id get a fresh Guid before the batch save, so every item
                // reaches the service with a distinct non-empty Id. Items that already have an Id
                // keep it.
                foreach (var item in models.Where(x => x.Id == Guid.Empty))
                {
                    item.Id = Guid.NewGuid();
                }
                // The whole collection is handed over in one call, using the enumerable overload
                // of SaveAsync.
                var result = await _stockLocationService.SaveAsync(
                    applicationId ?? user.ApplicationId,
                    models,
                    user.UserId);
                return result;
            });
        }

        [HttpPatch("many")]
        [ProducesResponseType(typeof(ResponseList<StockLocation>), StatusCodes.Status200OK)] 
        public async Task<IActionResult> Patch( [FromBody] IEnumerable<StockLocationPatchUpdateRequest> models)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Same Id assignment as the batch PUT, applied here to patch requests before
                // PatchUpdateAsync receives them.
                foreach (var item in models.Where(x => x.Id == Guid.Empty))
                {
                    item.Id = Guid.NewGuid();
                }
                var result = await _stockLocationService.PatchUpdateAsync(
                    applicationId ?? user.ApplicationId,
                    models,
                    user.UserId);
                return result;
            });
        }

        [HttpPatch("{id}")]
        [ProducesResponseType(typeof(ResponseObject<StockLocation>), StatusCodes.Status200OK)] 
        public async Task<IActionResult> Patch(Guid id, 
            [FromBody] StockLocationPatchUpdateRequest patchRequestModel)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The route id takes precedence over any Id in the patch body.
                patchRequestModel.Id = id;
                var result = await _stockLocationService.PatchUpdateAsync(
                    applicationId ?? user.ApplicationId,
                    patchRequestModel,
                    user.UserId);
                return result;
            });
        }

        [Obsolete("Use delete-many endpoint instead.")]
        [HttpPost("delete/many")]
        [ProducesResponseType(typeof(ResponseObject<bool>), StatusCodes.Status200OK)] 
        public async Task<IActionResult> DeleteMany2(
            [FromBody] Guid[] deleteIds)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Returns the service result as-is. The replacement endpoint below shares this
                // call but wraps the result differently.
                var deletedEntities = await _stockLocationService.DeleteManyAsync(
                    applicationId ?? user.ApplicationId,
                    deleteIds);
                return deletedEntities;
            });
        }
        
        [HttpPost("delete-many")]
        [ProducesResponseType(typeof(ResponseObject<bool>), StatusCodes.Status200OK)] 
        public async Task<IActionResult> DeleteMany(
            [FromBody] Guid[] deleteIds)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                var deletedEntities = await _stockLocationService.DeleteManyAsync(
                    applicationId ?? user.ApplicationId,
                    deleteIds);
                // Only the response shape differs from the obsolete route: the deleted entities
                // are passed through ResponseUtils.CreateReponseDeleteMulti.
                return ResponseUtils.CreateReponseDeleteMulti(deletedEntities);
            });
        }

        [HttpGet("{code}/is-available")]
        [ProducesResponseType(typeof(ResponseObject<bool>), StatusCodes.Status200OK)] 
        public async Task<IActionResult> CheckCodeIsAvailble(
            string code)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Calls the IsCodeAvailable overload that takes a Guid, passing Guid.Empty; the
                // route has no id to supply.
                var result = await _stockLocationService.IsCodeAvailable(
                    applicationId ?? user.ApplicationId, code, Guid.Empty);
                return result;
            });
        }
        
        [HttpGet("{type}/{code}/is-available")]
        [ProducesResponseType(typeof(ResponseObject<bool>), StatusCodes.Status200OK)] 
        public async Task<IActionResult> CheckCodeIsAvailble2(
            string type,
            string code)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Calls the overload that takes two strings, with type and code both taken from
                // the route path.
                var result = await _stockLocationService.IsCodeAvailable(
                    applicationId ?? user.ApplicationId, type, code);
                return result;
            });
        }
        
        [Obsolete]
        [HttpGet("get-child/{parentId}/{code}")]
        [ProducesResponseType(typeof(List<ResponseObject<StockLocation>>),StatusCodes.Status200OK)]
        public async Task<IActionResult> GetChildByParentId(Guid parentId, string code)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Looks up locations by parent id and code within the resolved tenant, and returns
                // whatever the service produces.
                var stockLocations = await _stockLocationService.FindByParentId(
                    applicationId ?? user.ApplicationId,
                    parentId, code);
                return stockLocations;
            });
        }
    }
}
