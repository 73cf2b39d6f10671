/*
 * Wires front notifications to the plugin's handlers and keeps each resulting subscription on a
 * stack, which GetSubscriptions returns for disposal. Order changes are filtered by restaurant
 * section before reaching the update handler. Payment-screen navigation and payment-screen updates
 * go to their own services. Service cheque printing is subscribed only when the
 * ExitFromOrderStatus setting is on. A culture change applies the new cultures to the current
 * thread and as defaults for new threads.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Resto.Front.Api.MelviTia.Enums;
using Resto.Front.Api.MelviTia.Interfaces;
using Resto.Front.Api.MelviTia.Services;
using Resto.Front.Api.Data.Organization;

#nullable enable

namespace Resto.Front.Api.MelviTia.Subscriptions
{
    internal sealed class Subscription : ISubscription
    {
        private readonly INavigatingToPaymentScreen _navigatingToPaymentScreen;
        private readonly IServiceChequePrinted _serviceChequePrinted;
        private readonly IPaymentScreenUpdated _paymentScreenUpdated;
        private readonly IPluginContextWrapper _pluginContextWrapper;
        private readonly IHandleOrderUpdates _handleOrderUpdates;
        /// <summary>
        /// A stack enumerates newest first, so disposing in enumeration order releases the
        /// subscriptions in reverse of the order they were made.
        /// </summary>
        private readonly Stack<IDisposable> _subscriptions;
        public Subscription(IHandleOrderUpdates handleOrderUpdates, IPluginContextWrapper pluginContextWrapper, INavigatingToPaymentScreen navigatingToPaymentScreen, IPaymentScreenUpdated paymentScreenUpdated, IServiceChequePrinted serviceChequePrinted)
        {
            _navigatingToPaymentScreen = navigatingToPaymentScreen;
            _serviceChequePrinted = serviceChequePrinted;
            _paymentScreenUpdated = paymentScreenUpdated;
            _pluginContextWrapper = pluginContextWrapper;
            _handleOrderUpdates = handleOrderUpdates;
            _subscriptions = new Stack<IDisposable>();
        }
        public IEnumerable<IDisposable> GetSubscriptions()
        {
            _subscriptions.Push(_pluginContextWrapper.NotificationService.CurrentCultureChanged.Subscribe(cultures => ReinitializeCultureSubscribe(cultures.Item1, cultures.Item2)));
            _subscriptions.Push(_pluginContextWrapper.NotificationService.OrderChanged.Select(e => e.Entity).Where(OrderHelper.IsRestaurantSectionsToIncludes).Subscribe(x => _handleOrderUpdates.Invoke(x, TypeNotifications.None)));
            _subscriptions.Push(PluginContext.Notifications.NavigatingToPaymentScreen.Subscribe(x => _navigatingToPaymentScreen.Invoke(x.Item1)));
            _subscriptions.Push(PluginContext.Notifications.PaymentScreenUpdated.Subscribe(x => _paymentScreenUpdated.Invoke(x.Item1.OrderId)));
            if (Settings.Default.ExitFromOrderStatus)
                _subscriptions.Push(PluginContext.Notifications.ServiceChequePrinted.Subscribe(x => _serviceChequePrinted.Invoke(x.Item1)));

            // The stack itself is returned, so a second call would add another full set of
            // subscriptions to the same collection.
            return _subscriptions;
        }
        private void ReinitializeCultureSubscribe(System.Globalization.CultureInfo? culture = null, System.Globalization.CultureInfo? uiCulture = null)
        {
            // When the notification carries neither culture, the host terminal's configured
            // cultures are used instead.
            if (culture == null && uiCulture == null)
            {
                IHostTerminalSettings hostTerminalSettings = PluginContext.Operations.GetHostTerminalSettings();
                culture = hostTerminalSettings.Culture;
                uiCulture = hostTerminalSettings.UICulture;
            }
            System.Globalization.CultureInfo.CurrentCulture = culture!;
            System.Globalization.CultureInfo.CurrentUICulture = uiCulture!;
            // The defaults apply to threads that have not set their own culture, not only to the
            // current one.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture!;
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = uiCulture!;
        }
    }
}
