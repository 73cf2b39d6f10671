/*
 * Single-method contract that receives only an order's Guid id, not the order.
 */
using System;

namespace Resto.Front.Api.MelviTia.Interfaces
{
    internal interface IPaymentScreenUpdated
    {
        void Invoke(Guid orderId);
    }
}
