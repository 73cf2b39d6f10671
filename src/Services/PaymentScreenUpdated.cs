/*
 * Forwards a payment-screen update to the shared order-update handler. It loads the order by id
 * and passes it on only when the order exists and OrderHelper accepts its restaurant section.
 */
using System;
using Resto.Front.Api.MelviTia.Enums;
using Resto.Front.Api.MelviTia.Interfaces;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Services
{
    internal class PaymentScreenUpdated : IPaymentScreenUpdated
    {
        private readonly IHandleOrderUpdates _handleOrderUpdates;

        public PaymentScreenUpdated(IHandleOrderUpdates handleOrderUpdates)
        {
            _handleOrderUpdates = handleOrderUpdates;
        }

        public void Invoke(Guid orderId)
        {
            // The lookup may return null, which the next check guards.
            IOrder order = PluginContext.Operations.TryGetOrderById(orderId);

            if (order != null && OrderHelper.IsRestaurantSectionsToIncludes(order))
            {
                _handleOrderUpdates.Invoke(order, TypeNotifications.PaymentScreen);
            }
        }
    }
}
