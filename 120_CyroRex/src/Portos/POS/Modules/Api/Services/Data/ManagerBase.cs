/*
 * Specializes the two-parameter manager base for models keyed by string, so subclasses supply only
 * options and services. The constructor forwards its arguments and adds
 * StringModelIdToStringConverter.Instance as the id-to-string converter.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Prism.Events;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data
{
	internal abstract class ManagerBase<TModel> : ManagerBase<TModel, string>
		where TModel : class, CyroRex.Data.IModel<string>, IResource, IDeepCloneable<TModel>
	{
		public ManagerBase(NotificationDataStoreOptions options,
			IResourceNotificationClient notificationClient, IAuthManager authManager,
			IEventAggregator eventAggregator, ILoggerFactory loggerFactory)
			: base(options, notificationClient, authManager, eventAggregator, loggerFactory, StringModelIdToStringConverter.Instance)
		{
		}
	}
}
