// A replacement for the maker's framework (GALREVAN.Framework.Common), written from the project's callers.
using AutoMapper;
using System.Text.Json;

namespace GALREVAN.Framework.Common
{
    // The paging fields that BaseImportExportService sets.
    public class BaseQueryModel
    {
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
    }

    // Who saves rows: a background job hands on a fake one.
    public class ActorModel
    {
        public string? Name { get; set; }
    }

    public static class AutoMapperUtils
    {
        public static TDest AutoMap<TSource, TDest>(TSource source) => MapperCache<TSource, TDest>.Mapper.Map<TDest>(source);

        private static class MapperCache<TSource, TDest>
        {
            public static readonly IMapper Mapper = new MapperConfiguration(x => x.CreateMap<TSource, TDest>()).CreateMapper();
        }
    }
}

namespace GALREVAN.Framework.Common.Configs
{
    public class TokenProviderSettings
    {
        public string Secret { get; set; } = string.Empty;
    }
}

namespace GALREVAN.Framework.Common.Constants
{
    public static class ImportExportConstants
    {
        public const int DefaultPageSize = 100;
        public const string PageSizeConfigKey = "ImportExport:PageSize";
        public const string FakeActorName = "ImportExportJob";
    }
}

namespace GALREVAN.Framework.Common.Extensions
{
    public static class EnumerableExtensions
    {
        // A deep copy, through JSON.
        public static IEnumerable<T> Clone<T>(this IEnumerable<T> source) =>
            JsonSerializer.Deserialize<List<T>>(JsonSerializer.Serialize(source))!;
    }
}
