/*
 * Registers the stock-on-hand route and receives an IStockOnHandService through constructor
 * injection, but declares no actions, so no requests are mapped under that route.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.SWarehouse.Business.Interfaces;

namespace GALREVAN.SWarehouse.Apis.Controllers
{
    [ApiVersion("1.0")]
    [Route("v{api-version:apiVersion}/stock-on-hand")]
    [ApiController]
    public class StockOnHandController : ApiControllerBase
    {
        private readonly IStockOnHandService _stockOnHandService;

        public StockOnHandController(IStockOnHandService stockOnHandService,
           ILogger<ApiControllerBase> logger) : base(logger)
        {
            _stockOnHandService = stockOnHandService;
        }


    }
}
