/*
 * Builds and refreshes the Header section of the transaction model from a front-end order.
 * GetOrderHeader fills every field at once: it formats dates as 14-digit strings, converts sums
 * with Utilities.ConvertToMoney, sums taxes over product, compound and service lines, and reads
 * the workstation and POD settings. ChangeHeader later rewrites only the bill time, state, paid
 * total and close time of a header already stored in the orders dictionary. A static dictionary
 * remembers, for each order, the terminal seen at the first header build, so later builds can
 * report whether the order was recalled elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.MelviTia.Enums;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.MelviTia.Services;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Helpers
{
    internal sealed class OrderHeaderHelper
    {
        /// <summary>
        /// Maps an order Id to the LastChangedTerminalId seen when its header was first built.
        /// Entries are added once and are not updated or removed here.
        /// </summary>
        static readonly Dictionary<Guid, Guid> _listOfOrdersWithTheTerminalId = new Dictionary<Guid, Guid>();

        internal static Models.Header GetOrderHeader(IOrder order, bool isPaymentScreen = false)
        {
            var totalDiscount = GetTotalDiscount(order.AppliedDiscounts);
            var priceWithoutTax = GetPriceWithoutTax(order);

            // TotalPaid stays at its default here and is filled only by ChangeHeader from
            // ProcessedPaymentsSum. Building a header also registers the order in the
            // recalled-terminal map.
            return new Header
            {
                ReceiptNumber = Utilities.ConvertToInt(order.Number),
                WorkstationID = GetWorkstationID(),
                OriginatorWorkstationID = GetOriginatorWorkstationID(),
                OrderStartDate = FormatDate(order.OpenTime),
                OrderCurrentDate = FormatDate(DateTime.Now),
                OrderState = GetOrderState(order, isPaymentScreen),
                OrderTotalDate = FormatDate(order.BillTime),
                OrderPaidDate = FormatDate(order.CloseTime),
                OrderIsRecalled = GetOrderRecalled(order),
                PODType = GetPODType(),
                RevenueCenter = GetRevenueCenter(order),
                Price = Utilities.ConvertToMoney(order.ResultSum),
                TotalPaid = default,
                TotalDiscount = Utilities.ConvertToMoney(totalDiscount),
                Tax = Utilities.ConvertToMoney(GetTaxesSum(order.Items)),
                PriceWithoutTax = Utilities.ConvertToMoney(priceWithoutTax)
            };
        }

        internal static void ChangeHeader(IOrder order, Dictionary<Guid, Models.Order> orders, bool isPaymentScreen)
        {
            PluginContext.Log.Info($"ChangeHeader start for order.Id {order.Id}");
            // Orders that are not in the dictionary, or that have no Header yet, are left
            // untouched, so the header must first come from GetOrderHeader.
            if (orders.TryGetValue(order.Id, out Models.Order model))
            {
                if (model.Header != null)
                {
                    model.Header.OrderTotalDate = FormatDate(order.BillTime);
                    model.Header.OrderState = GetOrderState(order, isPaymentScreen);
                    model.Header.TotalPaid = Utilities.ConvertToMoney(order.ProcessedPaymentsSum);
                    model.Header.OrderPaidDate = FormatDate(order.CloseTime);
                }
            }
            PluginContext.Log.Info($"ChangeHeader end for order.Id {order.Id}");
        }

        /// <summary>
        /// Форматирует дату.
        /// </summary>
        /// <param name="dateTime">Дата и время.</param>
        /// <returns>Возвращает форматированную дату.</returns>
        private static string FormatDate(DateTime? dateTime)
        {
            // A null date, such as a bill or close time the order has not reached, gives
            // Utilities.DEFAULT_DATE_TIME instead of a formatted value.
            return dateTime.HasValue ? dateTime.Value.ToString("yyyyMMddHHmmss") : Utilities.DEFAULT_DATE_TIME;
        }

        /// <summary>
        /// Получает цену без учета налога.
        /// </summary>  
        private static decimal GetPriceWithoutTax(IOrder order)
        {
            // The price without tax is computed from ResultSum, as the header's Price is.
            return order.ResultSum - GetTaxesSum(order.Items);
        }

        /// <summary>
        /// Получает налог на заказ.
        /// </summary>  
        private static decimal GetTaxesSum(IReadOnlyList<IOrderRootItem> items)
        {
            PluginContext.Log.Info($"GetTax started");

            decimal taxes = default;

            // A null or empty list gives zero tax.
            if (items == null || items.Count == Utilities.DEFAULT_ZERO)
            {
                return taxes;
            }

            foreach (var item in items)
            {

                // Each line is checked against each kind in turn. Lines that are not product,
                // compound or service lines add nothing.
                if (item is IOrderProductItem productItem)
                {
                    // Each modifier of a product line is taxed separately from the line itself,
                    // using the modifier's own TaxPercent.
                    taxes = taxes + GetTaxesSum(productItem.ResultSum, productItem.TaxPercent);

                    if (productItem.AssignedModifiers.Count != Utilities.DEFAULT_ZERO)
                    {
                        foreach (var modifierItem in productItem.AssignedModifiers)
                        {
                            taxes = taxes + GetTaxesSum(modifierItem.ResultSum, modifierItem.TaxPercent);
                        }
                    }
                }

                if (item is IOrderCompoundItem compoundItem)
                {
                    // For a compound line, only the primary component and the common modifiers are
                    // taxed.
                    taxes = taxes + GetTaxesSum(compoundItem.PrimaryComponent.ResultSum, compoundItem.PrimaryComponent.TaxPercent);

                    if (compoundItem.CommonModifiers.Count != Utilities.DEFAULT_ZERO)
                    {
                        foreach (var modifierItem in compoundItem.CommonModifiers)
                        {
                            taxes = taxes + GetTaxesSum(modifierItem.ResultSum, modifierItem.TaxPercent);
                        }
                    }
                }

                if (item is IOrderServiceItem serviceItem)
                {
                    taxes = taxes + GetTaxesSum(serviceItem.ResultSum, serviceItem.TaxPercent);
                }
            }

            return taxes;
        }

        /// <summary>
        /// Получает налог с входной суммы.
        /// </summary>  
        private static decimal GetTaxesSum(decimal resultSum, decimal? taxPercent = Utilities.DEFAULT_ZERO)
        {
            // The amount is computed by Utilities.CalculateTaxAmount. When the percent argument is
            // omitted, it is zero.
            return Utilities.CalculateTaxAmount(resultSum, taxPercent);
        }

        /// <summary>
        /// Получает сумму скидки.
        /// </summary>  
        private static decimal GetTotalDiscount(IReadOnlyList<IAppliedDiscountItem> appliedDiscounts)
        {
            // A null or empty list gives zero. Otherwise DiscountSum is summed over all applied
            // discounts.
            if (appliedDiscounts?.FirstOrDefault() != null)
            {
                return appliedDiscounts.Sum(d => d.DiscountSum);
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Получает тип выноса блюда из заказа.
        /// </summary>  
        private static int GetRevenueCenter(IOrder order)
        {
            var status = EnumsHelper.RevenueCenterStatus.IN;

            // Only the DeliveryByClient service type maps to OUT. A missing order type, or any
            // other service type, stays IN.
            if (order.OrderType != null && order.OrderType.OrderServiceType == Data.Organization.OrderServiceTypes.DeliveryByClient)
            {
                status = EnumsHelper.RevenueCenterStatus.OUT;
            };

            return (int)status;
        }

        /// <summary>
        /// Получает тип POD.
        /// </summary>  
        private static int GetPODType()
        {
            // The name is parsed without regard to case. An unknown or empty setting falls back to
            // FC.
            if (!Enum.TryParse(Settings.Default.PODType, true, out EnumsHelper.PODTypeStatus status))
            {
                return (int)EnumsHelper.PODTypeStatus.FC;
            }

            return (int)status;
        }

        /// <summary>
        /// Получает статус доступен ли вызов транзакции во втором интерфейсе.
        /// </summary>  
        private static int GetOrderRecalled(IOrder order)
        {
            EnumsHelper.RecalledStatus status = default;
            // The first call for an order stores its terminal and returns the default status.
            // After that, a change by a different terminal gives Recalled.
            if (_listOfOrdersWithTheTerminalId.TryGetValue(order.Id, out Guid terminalId))
            {
                status = terminalId == order.LastChangedTerminalId ? EnumsHelper.RecalledStatus.None : EnumsHelper.RecalledStatus.Recalled;
            }
            else
            {
                _listOfOrdersWithTheTerminalId.Add(order.Id, order.LastChangedTerminalId);
            }

            return (int)status;
        }

        /// <summary>
        /// Получает состояние заказа.
        /// </summary>  
        private static int GetOrderState(IOrder order, bool isPaymentScreen)
        {
            // Statuses with no case below keep this value: Tender on the payment screen and
            // InProgress otherwise. For example, an order in Bill status gives Total, or Tender
            // when isPaymentScreen is true, and a Closed order gives Paid on either screen.
            int state = isPaymentScreen ? (int)EnumsHelper.OrderStateStatus.Tender : (int)EnumsHelper.OrderStateStatus.InProgress;

            switch (order.Status)
            {
                case Data.Orders.OrderStatus.Bill:
                    state = isPaymentScreen ? (int)EnumsHelper.OrderStateStatus.Tender : (int)EnumsHelper.OrderStateStatus.Total;
                    break;
                case Data.Orders.OrderStatus.Closed:
                    state = (int)EnumsHelper.OrderStateStatus.Paid;
                    break;
                default:
                    break;
            }

            return state;
        }

        /// <summary>
        /// Получает тип OriginatorWorkstationID.
        /// </summary>  
        private static int GetOriginatorWorkstationID()
        {
            // Both workstation numbers come straight from the plugin settings and are not
            // validated here.
            return Settings.Default.OriginatorWorkstationID;
        }
        /// <summary>
        /// Получает тип WorkstationID.
        /// </summary>  
        private static int GetWorkstationID()
        {
            return Settings.Default.WorstationID;
        }
    }
}
