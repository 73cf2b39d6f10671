/*
 * Tax for a service item is its ResultSum taxed at its TaxPercent, with no modifiers added.
 */
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.ItemFactory
{
    internal class OrderServiceItemFactory : BaseFactory
    {
        internal static decimal CalculateTax(IOrderServiceItem serviceItem)
            => GetTaxesSum(serviceItem.ResultSum, serviceItem.TaxPercent);
    }
}
