// Stand-in for the maker's framework: mappers built with AutoMapper.
using AutoMapper;

namespace GALREVAN.Framework.ApiUtils.Utils
{
    public static class AutoMapperUtils
    {
        public static IMapper GetMapper<TSource, TDest>()
        {
            return new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDest>()).CreateMapper();
        }

        /// <summary>
        /// Maps only the source members that are not null. A precondition on the source property:
        /// a Condition sees a null bool? or list already turned into false or an empty list.
        /// </summary>
        public static IMapper GetIgnoreNullMapper<TSource, TDest>()
        {
            return new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDest>()
                .ForAllMembers(o => o.PreCondition((TSource src) =>
                    typeof(TSource).GetProperty(o.DestinationMember.Name)?.GetValue(src) != null))).CreateMapper();
        }
    }
}
