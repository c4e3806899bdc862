// Stand-in for the maker's framework: the response envelopes the controllers return.
namespace GALREVAN.Framework.Common.Responses
{
    /// <summary>
    /// Envelopes start as code 200 and message Success unless set.
    /// </summary>
    public class Response
    {
        public int Code { get; set; } = 200;
        public string Message { get; set; } = "Success";
    }

    public class ResponseObject<T> : Response
    {
        public T Data { get; set; }
    }

    public class ResponseList<T> : Response
    {
        public List<T> Data { get; set; }
    }

    public class ResponsePagination<T> : Response
    {
        public List<T> Data { get; set; }
        public int TotalCount { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
    }
}
