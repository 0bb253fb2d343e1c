/*
 * Subclasses MVC's ObjectResultExecutor and re-implements IActionResultExecutor<ObjectResult>. The
 * constructor passes every dependency straight to the base, and ExecuteAsync delegates unchanged,
 * so object results are written exactly as the base executor writes them.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CyroRex.Portos.API
{
    public class ObjectResultExecutorEx : ObjectResultExecutor, IActionResultExecutor<ObjectResult>
    {
        public ObjectResultExecutorEx(OutputFormatterSelector formatterSelector, IHttpResponseStreamWriterFactory writerFactory, ILoggerFactory loggerFactory, IOptions<MvcOptions> mvcOptions) : base(formatterSelector, writerFactory, loggerFactory, mvcOptions)
        {
        }

        public override Task ExecuteAsync(ActionContext context, ObjectResult result)
        {
            return base.ExecuteAsync(context, result);
        }
    }
}
