/*
 * Forwards a payment-screen navigation to the order update handler, tagged as a payment-screen
 * notification. Only orders that pass the restaurant-section filter are forwarded, the same filter
 * applied to ordinary order changes.
 */
using Resto.Front.Api.MelviTia.Enums;
using Resto.Front.Api.MelviTia.Interfaces;
using Resto.Front.Api.Data.Orders;

#nullable enable

namespace Resto.Front.Api.MelviTia.Services
{
    internal class NavigatingToPaymentScreen : INavigatingToPaymentScreen
    {
        private readonly IHandleOrderUpdates _handleOrderUpdates;
        public NavigatingToPaymentScreen(IHandleOrderUpdates handleOrderUpdates)
        {
            _handleOrderUpdates = handleOrderUpdates;
        }
        public void Invoke(IOrder order)
        {
            if (OrderHelper.IsRestaurantSectionsToIncludes(order))
                _handleOrderUpdates.Invoke(order, TypeNotifications.PaymentScreen);
        }
    }
}
