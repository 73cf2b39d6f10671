/*
 * Bundles the log with the operation, plugin integration and notification services so they can be
 * passed as one object.
 */
namespace Resto.Front.Api.MelviTia.Interfaces
{
    internal interface IPluginContextWrapper
    {
        ILog Log { get; }
        IOperationService OperationService { get; }
        IPluginIntegrationService PluginIntegrationService { get; }
        INotificationService NotificationService { get; }
    }
}
