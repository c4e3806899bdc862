// Stand-in for the maker's framework. Sign-in is not rebuilt: the caller comes from the
// X-User-Id and X-Application-Id request headers, the explicit application from ?applicationId=.
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Responses;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace GALREVAN.Framework.ApiUtils.Controllers
{
    /// <summary>
    /// Runs an action with the caller taken from headers, and returns a plain result wrapped in
    /// ResponseObject. A thrown exception is logged and returned as a 400 Response.
    /// </summary>
    public abstract class ApiControllerBase : ControllerBase
    {
        private readonly ILogger<ApiControllerBase> _logger;

        protected ApiControllerBase(ILogger<ApiControllerBase> logger)
        {
            _logger = logger;
        }

        protected async Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<T>> func)
        {
            try
            {
                var user = new RequestUser
                {
                    UserId = ParseGuid(Request.Headers["X-User-Id"]) ?? Guid.Empty,
                    ApplicationId = ParseGuid(Request.Headers["X-Application-Id"])
                };
                var result = await func(user, ParseGuid(Request.Query["applicationId"]));
                return Ok(result is Response ? result : new ResponseObject<T> { Data = result });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{Message}", ex.Message);
                return BadRequest(new Response { Code = 400, Message = ex.Message });
            }
        }

        private static Guid? ParseGuid(string value)
        {
            return Guid.TryParse(value, out var id) ? id : null;
        }
    }
}
