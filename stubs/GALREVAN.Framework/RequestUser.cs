// Stand-in for the maker's framework: the caller handed to every action.
namespace GALREVAN.Framework.Common
{
    public class RequestUser
    {
        public Guid UserId { get; set; }
        public Guid? ApplicationId { get; set; }
    }
}
