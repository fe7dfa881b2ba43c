using Microsoft.OpenApi;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace Daltedor.Api;

/// <summary>
/// Lists in the document only the tags its operations carry after <see cref="DaltedorSwaggerFilter"/>
/// re-tagged them, so no generated default tag shows up as an empty section.
/// </summary>
public sealed class RealTagsOnlyDocumentFilter : IDocumentFilter
{
    public void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
    {
        var used = swaggerDoc.Paths.Values
            .SelectMany(p => p.Operations?.Values.AsEnumerable() ?? [])
            .SelectMany(o => o.Tags ?? new HashSet<OpenApiTagReference>())
            .Select(t => t.Name)
            .OfType<string>()
            .ToHashSet();
        swaggerDoc.Tags = new HashSet<OpenApiTag>(used.Order().Select(name => new OpenApiTag { Name = name }));
    }
}
