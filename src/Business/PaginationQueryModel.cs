/*
 * Paging input; CurrentPage counts from 1, and PageSize rows form a page.
 */
namespace GALREVAN.SWarehouse.Business
{
    public class PaginationQueryModel
    {
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
    }
}
