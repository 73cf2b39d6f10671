/*
 * On a printed service cheque, hands the order to the shared update handler with the ChequePrinted
 * notification type. This happens only when OrderHelper accepts the order's restaurant section.
 */
using Resto.Front.Api.MelviTia.Enums;
using Resto.Front.Api.MelviTia.Interfaces;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Services
{
    internal class ServiceChequePrinted : IServiceChequePrinted
    {
        private readonly IHandleOrderUpdates _handleOrderUpdates;

        public ServiceChequePrinted(IHandleOrderUpdates handleOrderUpdates)
        {
            _handleOrderUpdates = handleOrderUpdates;
        }

        public void Invoke(IOrder order)
        {
            if (OrderHelper.IsRestaurantSectionsToIncludes(order))
            {
                _handleOrderUpdates.Invoke(order, TypeNotifications.ChequePrinted);
            }
        }
    }
}
