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

        /// <summary>Maps only the source members that are not null.</summary>
        public static IMapper GetIgnoreNullMapper<TSource, TDest>()
        {
            return new MapperConfiguration(cfg => cfg.CreateMap<TSource, TDest>()
                .ForAllMembers(o => o.Condition((src, dest, member) => member != null))).CreateMapper();
        }
    }
}
