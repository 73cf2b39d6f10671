using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.ItemFactory
{
    /// <summary>
    /// Tax for a compound (combo) item covers its primary component plus its common modifiers.
    /// </summary>
    internal class OrderCompoundItemFactory : BaseFactory
    {
        internal static decimal CalculateTax(IOrderCompoundItem compoundItems)
        {
            var taxSum = GetTaxesSum(compoundItems.PrimaryComponent.ResultSum, compoundItems.PrimaryComponent.TaxPercent);
            // A null or empty modifier list adds nothing, so the primary component's tax alone is
            // returned.
            if (compoundItems.CommonModifiers != null && compoundItems.CommonModifiers.Count > 0)
            {
                taxSum += OrderModifierItemFactory.CalculateTax(compoundItems.CommonModifiers);
            }

            return taxSum;
        }
    }
}
