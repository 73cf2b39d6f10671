/*
 * Exposes the static PluginContext services through an interface with virtual members, so classes
 * such as Validate receive them by constructor and subclasses can override each one.
 */
using Resto.Front.Api.MelviTia.Interfaces;

namespace Resto.Front.Api.MelviTia.Services
{
    internal class PluginContextWrapper : IPluginContextWrapper
    {
        public virtual ILog Log => PluginContext.Log;

        public virtual IOperationService OperationService => PluginContext.Operations;

        public virtual IPluginIntegrationService PluginIntegrationService => PluginContext.Integration;

        public virtual INotificationService NotificationService => PluginContext.Notifications;
    }
}
