using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.MelviTia.Enums;
using Resto.Front.Api.MelviTia.ItemFactory;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Services
{
    internal static class OrderHeaderHelper
    {
        /// <summary>
        /// Remembers, per order id, the terminal that last changed the order when it was first
        /// seen, so a later change from another terminal can be flagged as recalled. The map only
        /// grows; entries are never removed.
        /// </summary>
        private static readonly Dictionary<Guid, Guid> _listOfOrdersWithTheTerminalId = new Dictionary<Guid, Guid>();

        /// <summary>
        /// Builds the order header.
        /// </summary>
        /// <param name="order">The order.</param>
        internal static Header GetOrderHeader(IOrder order, TypeNotifications typeNotifications = TypeNotifications.None)
        {
            var totalDiscount = GetTotalDiscount(order.AppliedDiscounts);
            var priceWithoutTax = GetPriceWithoutTax(order);

            return new Header
            {
                ReceiptNumber = Utilities.ConvertToInt(order.Number), //if exist return order number
                WorkstationID = GetWorkstationID(), //you need to configure the field value
                OriginatorWorkstationID = GetOriginatorWorkstationID(), //you need to configure the field value
                OrderStartDate = FormatDate(order.OpenTime),
                OrderCurrentDate = FormatDate(DateTime.Now),
                OrderState = GetOrderState(order, typeNotifications),
                OrderTotalDate = FormatDate(order.BillTime),
                OrderPaidDate = FormatDate(order.CloseTime),
                OrderIsRecalled = GetOrderRecalled(order),
                PODType = GetPODType(),
                RevenueCenter = GetRevenueCenter(order),
                Price = Utilities.ConvertToMoney(order.ResultSum),
                TotalPaid = 0, //we haven't this property
                TotalDiscount = Utilities.ConvertToMoney(totalDiscount),
                Tax = Utilities.ConvertToMoney(GetTaxesSum(order.Items)),
                PriceWithoutTax = Utilities.ConvertToMoney(priceWithoutTax)
            };
        }

        /// <summary>
        /// We check if the local order contains the selected header
        /// and we check if all properties are changed - we do update
        /// otherwise - we don't make any update
        /// </summary>
        /// <param name="order">The current order.</param>
        /// <param name="orders">Orders dictionary</param>
        internal static bool ChangeHeader(IOrder order, Dictionary<Guid, Order> orders, TypeNotifications typeNotifications)
        {
            PluginContext.Log.Info($"ChangeHeader start for order.Id {order.Id}");

            if (orders.TryGetValue(order.Id, out var localOrder))
            {
                // An unchanged header means nothing to report, so the caller gets false and the
                // stored header is left as it is.
                if (localOrder.Header != null && localOrder.Header.SequenceEqual(GetOrderHeader(order, typeNotifications)))
                {
                    return false;
                }

                if (localOrder.Header != null)
                {
                    // Only these four fields are refreshed in place; the rest of the stored header
                    // keeps the values from when it was built.
                    localOrder.Header.OrderTotalDate = FormatDate(order.BillTime);
                    localOrder.Header.OrderState = GetOrderState(order, typeNotifications);
                    // TotalPaid is filled from processed payments here, while a freshly built
                    // header always has it at 0, so the two can differ on later comparisons.
                    localOrder.Header.TotalPaid = Utilities.ConvertToMoney(order.ProcessedPaymentsSum);
                    localOrder.Header.OrderPaidDate = FormatDate(order.CloseTime);
                }
            }

            PluginContext.Log.Info($"ChangeHeader end for order.Id {order.Id}");
            // Also returns true when the order is not stored locally, even though nothing was
            // updated.
            return true;
        }


        private static string FormatDate(DateTime? dateTime)
        {
            // Missing dates become fourteen zeros, matching the fixed yyyyMMddHHmmss width.
            return dateTime.HasValue ? dateTime.Value.ToString("yyyyMMddHHmmss") : Utilities.DEFAULT_DATE_TIME;
        }

        private static decimal GetPriceWithoutTax(IOrder order)
        {
            // Uses ResultSum, the sum after discounts that the taxes are taken from. For example,
            // ResultSum 100 with tax 8 gives 92.
            return order.ResultSum - GetTaxesSum(order.Items);
        }
        private static decimal GetTaxesSum(IReadOnlyList<IOrderRootItem> items)
        {
            decimal taxSum = default;
            if (items is null || items.Count == 0)
                return taxSum;

            // Deleted lines add no tax. Any line type other than compound, service or product
            // throws instead of being skipped.
            foreach (var item in items.Where(item => !item.Deleted))
            {
                var itemTax = item switch
                {
                    IOrderCompoundItem compoundItem => OrderCompoundItemFactory.CalculateTax(compoundItem),
                    IOrderServiceItem serviceItem => OrderServiceItemFactory.CalculateTax(serviceItem),
                    IOrderProductItem productItem => OrderProductItemFactory.CalculateTax(productItem),
                    _ => throw new NotSupportedException($"{item.GetType().Name} not supported.")
                };

                taxSum += itemTax;
            }
            return taxSum;
        }

        private static decimal GetTotalDiscount(IReadOnlyList<IAppliedDiscountItem> appliedDiscounts)
        {
            // A null or empty list gives zero. Otherwise every discount sum is added together.
            return appliedDiscounts?.FirstOrDefault() is null ? decimal.Zero : appliedDiscounts.Sum(d => d.DiscountSum);
        }
        private static int GetRevenueCenter(IOrder order)
        {
            var revenueCenterStatus = EnumsHelper.RevenueCenterStatus.IN;

            // Only orders with the DeliveryByClient service type count as OUT; a missing order
            // type counts as IN.
            if (order.OrderType != null && order.OrderType.OrderServiceType == Data.Organization.OrderServiceTypes.DeliveryByClient)
                revenueCenterStatus = EnumsHelper.RevenueCenterStatus.OUT;

            return (int)revenueCenterStatus;
        }

        private static int GetPODType()
        {
            // The parse ignores case, and an unreadable or unknown setting falls back to FC.
            if (!Enum.TryParse(Settings.Default.PODType, true, out EnumsHelper.PODTypeStatus podTypeStatus))
            {
                return (int)EnumsHelper.PODTypeStatus.FC;
            }

            return (int)podTypeStatus;
        }

        private static int GetOrderRecalled(IOrder order)
        {
            var recalledStatus = EnumsHelper.RecalledStatus.None;

            // The first call for an order only records its terminal and reports None. Later calls
            // report Recalled whenever the current last-changed terminal differs from the
            // recorded one.
            if (_listOfOrdersWithTheTerminalId.TryGetValue(order.Id, out var value))
                recalledStatus = value != order.LastChangedTerminalId? EnumsHelper.RecalledStatus.Recalled : EnumsHelper.RecalledStatus.None;
            else
                _listOfOrdersWithTheTerminalId.Add(order.Id, order.LastChangedTerminalId);

            return (int)recalledStatus;
        }
        private static int GetOrderState(IOrder order, TypeNotifications typeNotifications)
        {
            switch (order.Status)
            {
                case OrderStatus.Bill:
                    // With ExitFromOrderStatus on, a billed order is always Paid. Otherwise it is
                    // Tender while the payment screen is shown, and Total in any other case.
                    return (!Settings.Default.ExitFromOrderStatus) ? (typeNotifications == TypeNotifications.PaymentScreen ? (int)EnumsHelper.OrderStateStatus.Tender : (int)EnumsHelper.OrderStateStatus.Total) : (int)EnumsHelper.OrderStateStatus.Paid;
                case OrderStatus.Closed:
                    return (int)EnumsHelper.OrderStateStatus.Paid;
                default:
                    // An open order jumps to Paid on a printed cheque only when
                    // ExitFromOrderStatus is on.
                    if (Settings.Default.ExitFromOrderStatus && typeNotifications == TypeNotifications.ChequePrinted)
                    {
                        return (int)EnumsHelper.OrderStateStatus.Paid;
                    }
                    return (typeNotifications == TypeNotifications.PaymentScreen ? (int)EnumsHelper.OrderStateStatus.Tender : (int)EnumsHelper.OrderStateStatus.InProgress);
            }
        }
        private static int GetOriginatorWorkstationID()
        {
            return Settings.Default.OriginatorWorkstationID;
        }
        private static int GetWorkstationID()
        {
            return Settings.Default.WorstationID;
        }
    }
}
