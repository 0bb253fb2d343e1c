/*
 * Rebuilds the path collection with each "v{version}" placeholder replaced by the document's
 * Info.Version. For example, with version "v1", "/api/v{version}/items" becomes "/api/v1/items".
 */
using Microsoft.OpenApi.Models;
using Swashbuckle.AspNetCore.SwaggerGen;

namespace CyroRex.Portos.API.Swagger
{
    public class SetVersionInPaths : IDocumentFilter
    {
        public void Apply(OpenApiDocument swaggerDoc, DocumentFilterContext context)
        {
            var untypedPaths = new OpenApiPaths();
            foreach (var path in swaggerDoc.Paths)
            {
                untypedPaths.Add(path.Key.Replace("v{version}", swaggerDoc.Info.Version), path.Value);
            }

            swaggerDoc.Paths = untypedPaths;
        }
    }
}
