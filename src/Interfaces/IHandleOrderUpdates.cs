/*
 * Contract for handling an order together with the TypeNotifications value that goes with it.
 */
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.MelviTia.Enums;

namespace Resto.Front.Api.MelviTia.Interfaces
{
    internal interface IHandleOrderUpdates
    {
        void Invoke(IOrder order, TypeNotifications typeNotifications);
    }
}
