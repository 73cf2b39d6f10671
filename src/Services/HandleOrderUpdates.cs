/*
 * Turns front order notifications into posts of a stored order model. A static semaphore lets only
 * one call run at a time. The first notification for an order id only builds and stores the model.
 * Later ones update it according to the order status and the paid-state rule. When the update
 * reports a change, the stored model, not the front order, is sent synchronously through the HTTP
 * client.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Resto.Front.Api.MelviTia.Enums;
using Resto.Front.Api.MelviTia.Interfaces;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Services
{
    using System;

    internal sealed class HandleOrderUpdates : IHandleOrderUpdates
    {
        private readonly Guid _hostTerminalId;
        private readonly IMelviTiaHttpClient _httpClient;
        private readonly ISettingsProvider _settingsProvider;
        private readonly ILog _log;
        /// <summary>
        /// Static, so the stored models outlive any one handler instance; it is read and written
        /// only while the semaphore is held.
        /// </summary>
        private static readonly Dictionary<Guid, Models.Order> _orders = new Dictionary<Guid, Models.Order>();
        /// <summary>
        /// A count of one admits one caller at a time across all threads, and unlike a lock it is
        /// not tied to the thread that acquired it.
        /// </summary>
        private static readonly Semaphore _semaphore = new Semaphore(1, 1);

        public HandleOrderUpdates(IMelviTiaHttpClient httpClient, IPluginContextWrapper pluginContext, ISettingsProvider settingsProvider)
        {
            _hostTerminalId = pluginContext.OperationService.GetHostTerminal().Id;
            _httpClient = httpClient;
            _settingsProvider = settingsProvider;
            _log = pluginContext.Log;
        }
        public void Invoke(IOrder order, TypeNotifications typeNotifications)
        {
            PluginContext.Log.Info($"HandleOrderUpdates Start: order.Id = {order.Id}");

            // Held across the blocking HTTP send; it is released in the finally block, so an
            // exception does not leave later calls blocked.
            _semaphore.WaitOne();
            try
            {
                var shouldSendOrder = false;

                if (!_orders.TryGetValue(order.Id, out Models.Order orderStored))
                {
                    shouldSendOrder = OrderHelper.CreateOrder(order, _orders);
                    if (shouldSendOrder)
                        SendOrder(order).GetAwaiter().GetResult();

                    PluginContext.Log.Info($"HandleOrderUpdates End: order.Id = {order.Id}");

                    // The one-second pause happens while the semaphore is still held, so the next
                    // update waits at least that long.
                    Thread.Sleep(1000);
                    return;
                }
                // Statuses other than New, Bill and Closed leave shouldSendOrder false, so nothing
                // is sent for them.
                switch (order.Status)
                {
                    case OrderStatus.New:
                        shouldSendOrder = ShouldSendOrder(orderStored?.Header?.OrderState, () => OrderHelper.ChangeOrder(order, _orders, typeNotifications));
                        break;
                    case OrderStatus.Bill:
                    case OrderStatus.Closed:
                        shouldSendOrder = ShouldSendOrder(orderStored?.Header?.OrderState, () => OrderHeaderHelper.ChangeHeader(order, _orders, typeNotifications));
                        break;
                }
                    _log.Info($"Order.Id: {order.Id}, status order is: {order.Status}");
            
                if (shouldSendOrder)
                    SendOrder(order).GetAwaiter().GetResult();

                PluginContext.Log.Info($"HandleOrderUpdates End: order.Id = {order.Id}");

                _log.Info($"HandleOrderUpdates End: order.Id = {order.Id}");

                Thread.Sleep(1000);
            }
            finally
            {
                _semaphore.Release();
            }
        }
        private bool ShouldSendOrder(int? orderState, Func<bool> func)
        {

            // With ExitFromOrderStatus set, a stored Paid state blocks every later send and skips
            // the update itself.
            return (orderState != (int)EnumsHelper.OrderStateStatus.Paid || !_settingsProvider.ExitFromOrderStatus) && func.Invoke();
        }
        /// <summary>
        /// Does nothing when no model is stored under the order id.
        /// </summary>
        private async Task SendOrder(IOrder order)
        {
            if (_orders.TryGetValue(order.Id, out var storedOrder))
            {
                await _httpClient.SendTransactionData(storedOrder);
            }
        }
    }
}
