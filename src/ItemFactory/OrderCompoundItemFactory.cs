/*
 * Computes tax on a compound order item as the tax on its primary component plus the tax on its
 * common modifiers.
 */
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.ItemFactory
{
    internal class OrderCompoundItemFactory : BaseFactory
    {
        internal static decimal CalculateTax(IOrderCompoundItem compoundItem)
        {
            var taxSum = GetTaxesSum(compoundItem.PrimaryComponent.ResultSum, compoundItem.PrimaryComponent.TaxPercent);
            // A null or empty modifier list adds nothing to the sum.
            if (compoundItem.CommonModifiers != null && compoundItem.CommonModifiers.Count > 0)
            {
                taxSum += OrderModifierItemFactory.CalculateTax(compoundItem.CommonModifiers);
            }

            return taxSum;
        }
    }
}
