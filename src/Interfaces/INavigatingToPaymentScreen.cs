/*
 * Single-method contract that receives the full order object to act on.
 */
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Interfaces
{
    internal interface INavigatingToPaymentScreen
    {
        void Invoke(IOrder order);
    }
}
