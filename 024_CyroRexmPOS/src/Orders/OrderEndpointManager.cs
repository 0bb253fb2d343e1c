/*
 * Resolves devices for order endpoints by name, using the device registry, the initializer list
 * and the endpoint repository. GetDevice returns a registered device; otherwise it loads the
 * endpoint from the repository, builds its device and registers it. Inactive endpoints get the
 * shared offline device, and GetActiveDevice rejects that device. Repository changes detach the
 * affected names, so the next lookup rebuilds the device from current data.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.Data.Storage;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Orders.Exceptions;
using Nito.AsyncEx;

namespace CyroRex.mPOS.Orders
{
    public sealed class OrderEndpointManager : IOrderEndpointManager
    {
        private readonly IOrderEndpointRepository orderEndpointRepository;

        /// <summary>
        /// Serializes GetDevice, so two concurrent calls for an unregistered name cannot both
        /// create a device. Without it, the second Attach would throw on the duplicate name.
        /// </summary>
        private readonly AsyncLock mutex = new AsyncLock();

        public OrderEndpointManager(
            IOrderEndpointDeviceInitializerManager initializerManager, 
            IOrderEndpointDeviceManager deviceManager, 
            IOrderEndpointRepository orderEndpointRepository)
        {
            this.Initializers = initializerManager;
            this.OrderEndpoints = deviceManager;
            this.orderEndpointRepository = orderEndpointRepository;

            // Keeps the device cache in step with the stored endpoints.
            this.orderEndpointRepository.DataStoreChanged += OrderEndpointRepositoryDataStoreChanged;
        }

        public IOrderEndpointDeviceInitializerManager Initializers { get; }

        public IOrderEndpointDeviceManager OrderEndpoints { get; }

        public void AttachDevice(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null)
            {
                throw new ArgumentNullException("orderEndpoint");
            }
            else if (!orderEndpoint.IsActive)
            {
                throw new InactiveOrderEndpointDeviceException(orderEndpoint);
            }

            // Only a factory is stored. The device is built on its first lookup, and Attach throws
            // if the name is already registered.
            this.OrderEndpoints.Attach(orderEndpoint.Name, () => this.CreateDevice(orderEndpoint));
        }

        public async Task<IOrderEndpointDevice> GetActiveDevice(string orderEndpointName, CancellationToken cancellationToken)
        {
            var orderEndpointDevice = await this.GetDevice(orderEndpointName, cancellationToken);

            // An inactive endpoint resolves to the offline device, so this type check is how
            // inactivity shows up at this point.
            if (orderEndpointDevice is OfflineOrderEndpointDevice)
            {
                throw new InvalidOperationException($"{CyroRex.mPOS.OrderManagement.Resources.Messages.OrderEndpointIsMarkedAsInactiveFormat.FormatWith(orderEndpointName)}");
            }

            return orderEndpointDevice;
        }

        public async Task<IOrderEndpointDevice> GetDevice(string orderEndpointName, CancellationToken cancellationToken)
        {
            // No token is passed to LockAsync, so cancellation reaches only the repository lookup,
            // not the wait for the lock.
            using (await this.mutex.LockAsync())
            {
                IOrderEndpointDevice result;

                if (!this.OrderEndpoints.TryGet(orderEndpointName, out result))
                {
                    // If creation throws, nothing is attached, and the next call tries again.
                    result = await this.CreateDevice(orderEndpointName, cancellationToken);
                    // Registered as a ready instance, so later calls return it until the name is
                    // detached.
                    this.OrderEndpoints.Attach(orderEndpointName, result);
                }

                return result;
            }
        }

        private async Task<IOrderEndpointDevice> CreateDevice(string orderEndpointName, CancellationToken cancellationToken)
        {
            var orderEndpoint = await this.orderEndpointRepository.GetByName(orderEndpointName, cancellationToken);

            // An unknown name surfaces as an ArgumentException for the orderEndpointName
            // parameter.
            if (orderEndpoint == null)
            {
                throw new ArgumentException(
                    $"{CyroRex.mPOS.OrderManagement.Resources.Messages.OrderEnpointDoesNotExistsFormat.FormatWith(orderEndpointName)}", "orderEndpointName");
            }

            return this.CreateDevice(orderEndpoint);
        }

        private IOrderEndpointDevice CreateDevice(OrderEndpoint orderEndpoint)
        {
            if (orderEndpoint == null)
            {
                throw new ArgumentNullException("orderEndpoint");
            }

            // Inactive endpoints skip initializer selection entirely.
            if (!orderEndpoint.IsActive)
            {
                return OfflineOrderEndpointDevice.Instance;
            }

            IOrderEndpointDeviceInitializer selectedInitializer = this.Initializers.Get(orderEndpoint);

            if (selectedInitializer == null)
            {
                throw new ArgumentException($"{CyroRex.mPOS.OrderManagement.Resources.Messages.OrderEndpointInitializerNotFoundFormat.FormatWith(orderEndpoint.Name)}");
            }

            IOrderEndpointDevice result;

            // Any initializer failure is rethrown with the endpoint name, and the original is kept
            // as the inner exception.
            try
            {
                result = selectedInitializer.Initialize(orderEndpoint);
            }
            catch (Exception ex)
            {
                throw new OrderEndpointInitializationException(orderEndpoint.Name, ex);
            }

            return result;
        }

        /// <summary>
        /// Update and Delete detach the named endpoints, so changed data such as a deactivation
        /// takes effect on the next GetDevice. Detaching a name that was never attached is
        /// harmless. Clear drops every device. Other actions are ignored, because new endpoints are
        /// built lazily on lookup.
        /// </summary>
        private void OrderEndpointRepositoryDataStoreChanged(object sender, DataStoreChangedEventArgs e)
        {
            switch (e.Action)
            {
                case DataStoreChangeAction.Delete:
                case DataStoreChangeAction.Update:
                    for (int i = 0; i < e.ResourceIdentifiers.Length; i++)
                    {
                        // The cast requires each identifier to be the endpoint name string; an
                        // identifier of another type throws InvalidCastException.
                        string orderEndpointName = (string)e.ResourceIdentifiers[i];
                        this.OrderEndpoints.Detach(orderEndpointName);
                    }

                    break;
                case DataStoreChangeAction.Clear:
                    this.OrderEndpoints.DetachAll();
                    break;
                default:
                    break;
            }
        }
    }
}
