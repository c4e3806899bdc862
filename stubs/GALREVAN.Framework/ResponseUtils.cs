// Stand-in for the maker's framework: response helpers the controllers call.
using GALREVAN.Framework.Common.Responses;

namespace GALREVAN.Framework.ApiUtils
{
    public static class ResponseUtils
    {
        public static ResponseList<T> CreateReponseDeleteMulti<T>(IEnumerable<T> deleted)
        {
            return new ResponseList<T> { Data = deleted.ToList() };
        }
    }
}
