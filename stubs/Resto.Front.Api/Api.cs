// Stand-in for the Resto Front host's plug-in API (namespaces Resto.Front.Api.*): only the members
// that the plug-in calls, written from its calls. The host and its API assembly cannot be had here.
using System;
using System.Collections.Generic;
using System.Globalization;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;

namespace Resto.Front.Api
{
    /// <summary>A plug-in class that the host creates and disposes when it unloads it.</summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void ErrorFormat(string format, params object[] args);
    }

    public interface IOperationService
    {
        IOrder TryGetOrderById(Guid orderId);
        IReadOnlyList<IProductGroup> GetProductGroups();
        IReadOnlyList<IProduct> GetChildProductsByProductGroup(IProductGroup productGroup);
        IReadOnlyList<IGroupModifier> GetGroupModifiers(IProduct product);
        IHostTerminalSettings GetHostTerminalSettings();
        ITerminal GetHostTerminal();
        void AddNotificationMessage(string message, string source);
        void AddWarningMessage(string message, string source);
    }

    /// <summary>The payment screen's state, as handed with PaymentScreenUpdated.</summary>
    public interface IPaymentScreen
    {
        Guid OrderId { get; }
    }

    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<Tuple<IOrder>> NavigatingToPaymentScreen { get; }
        IObservable<Tuple<IPaymentScreen>> PaymentScreenUpdated { get; }
        IObservable<Tuple<IOrder>> ServiceChequePrinted { get; }
        IObservable<Tuple<CultureInfo, CultureInfo>> CurrentCultureChanged { get; }
    }

    public interface IPluginIntegrationService
    {
    }

    /// <summary>The host's services as the plug-in sees them; the host sets them before it creates the plug-in.</summary>
    public static class PluginContext
    {
        public static ILog Log { get; private set; }
        public static IOperationService Operations { get; private set; }
        public static INotificationService Notifications { get; private set; }
        public static IPluginIntegrationService Integration { get; private set; }

        /// <summary>True once the plug-in has asked the host to stop it.</summary>
        public static bool IsShutDown { get; private set; }

        public static void Initialize(ILog log, IOperationService operations, INotificationService notifications, IPluginIntegrationService integration)
        {
            Log = log;
            Operations = operations;
            Notifications = notifications;
            Integration = integration;
            IsShutDown = false;
        }

        public static void Shutdown()
        {
            IsShutDown = true;
            Log?.Warn("The plug-in is shut down");
        }
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Exceptions
{
    public class PluginSettingsException : Exception
    {
        public PluginSettingsException(string message) : base(message)
        {
        }
    }
}
