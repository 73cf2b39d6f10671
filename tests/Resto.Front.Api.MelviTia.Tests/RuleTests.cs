/*
 * Tests the helpers the jobs rest on directly, without the listener: Utilities for number and
 * money conversion, OrderHeaderHelper for building the header from an order, OrderModifiersHelper
 * for merging modifier lists, and the equality of Item and Header. The constructor runs before
 * each test, so it reinitializes PluginContext and the ExitFromOrderStatus and PODType settings
 * that some tests change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.MelviTia.Enums;
using Resto.Front.Api.MelviTia.Models;
using Resto.Front.Api.MelviTia.Services;
using Resto.Front.Api.StandIn;
using Xunit;
using static Resto.Front.Api.MelviTia.Tests.Orders;

namespace Resto.Front.Api.MelviTia.Tests
{
    /// <summary>The rules that the jobs rest on: money and tax, the header, the modifier merge.</summary>
    public class RuleTests
    {
        public RuleTests()
        {
            // A default terminal and terminal settings are enough here, because no culture or
            // main-terminal check is exercised.
            var operations = new OperationService(new HostTerminal(), new HostTerminalSettings());
            Menu.Register(operations);
            PluginContext.Initialize(new ConsoleLog(), operations, new NotificationService(), new PluginIntegrationService());
            Settings.Default["ExitFromOrderStatus"] = false;
            Settings.Default["PODType"] = "FC";
        }

        [Fact]
        public void ConvertToIntTakesIntsStringsDoublesAndDecimalsAndGivesZeroForAnythingElse()
        {
            Assert.Equal(7, Utilities.ConvertToInt(7));
            Assert.Equal(42, Utilities.ConvertToInt("42"));
            // Halves go to the even neighbour: 2.5 gives 2 and 3.5 gives 4.
            Assert.Equal(2, Utilities.ConvertToInt(2.5d));
            Assert.Equal(4, Utilities.ConvertToInt(3.5m));
            Assert.Equal(0, Utilities.ConvertToInt("abc"));
            // A long is not among the accepted types, so it gives 0 just as text that is not a
            // number does.
            Assert.Equal(0, Utilities.ConvertToInt(5L));
            Assert.Equal(0, Utilities.ConvertToInt(null));
        }

        [Fact]
        public void MoneyIsInCentsAndTaxIsTakenOutOfTheGrossSum()
        {
            // 12.345 is 1234.5 cents, and the half does not round up.
            Assert.Equal(1234, Utilities.ConvertToMoney(12.345m));
            // Tax is taken out of a gross sum: 121 × 21 / (100 + 21) = 21.
            Assert.Equal(21.00m, Utilities.CalculateTaxAmount(121m, 21m));
            Assert.Equal(0m, Utilities.CalculateTaxAmount(121m, null));
        }

        [Fact]
        public void HeaderTaxLeavesDeletedLinesOutAndRefusesUnknownLines()
        {
            var deleted = Line(Menu.Fries, 2.5m);
            deleted.Deleted = true;
            var order = New(50, Line(Menu.Burger, 5.5m, Modifier(Menu.Cheese, 0.5m)), deleted);
            order.ResultSum = 8m;

            var header = OrderHeaderHelper.GetOrderHeader(order);
            // Burger 5.5 at 10% holds 0.50 and Cheese 0.5 holds about 0.045, so 0.55 gives 55
            // cents. The deleted Fries add nothing, and 800 minus 55 gives 745.
            Assert.Equal(55m, header.Tax);
            Assert.Equal(745m, header.PriceWithoutTax);

            order.Items = new IOrderRootItem[] { new UnknownLine() };
            // UnknownLine matches no known line kind, so the header refuses it with
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => OrderHeaderHelper.GetOrderHeader(order));
        }

        [Theory]
        [InlineData(OrderStatus.New, TypeNotifications.None, false, 1)]
        [InlineData(OrderStatus.New, TypeNotifications.PaymentScreen, false, 3)]
        [InlineData(OrderStatus.New, TypeNotifications.ChequePrinted, false, 1)]
        [InlineData(OrderStatus.New, TypeNotifications.ChequePrinted, true, 5)]
        [InlineData(OrderStatus.Bill, TypeNotifications.None, false, 2)]
        [InlineData(OrderStatus.Bill, TypeNotifications.PaymentScreen, false, 3)]
        [InlineData(OrderStatus.Bill, TypeNotifications.None, true, 5)]
        [InlineData(OrderStatus.Closed, TypeNotifications.PaymentScreen, false, 5)]
        internal void TheOrderStateFollowsStatusNotificationAndExitFromOrderStatus(OrderStatus status, TypeNotifications notification, bool exitFromOrderStatus, int expected)
        {
            // The setting is global, and the constructor resets it to false before each row.
            Settings.Default["ExitFromOrderStatus"] = exitFromOrderStatus;
            var order = New(51, Line(Menu.Burger, 5.5m));
            order.Status = status;

            // New gives 1, Bill 2, and the payment screen 3 unless the order is Closed. Closed
            // gives 5, as does exitFromOrderStatus with a printed cheque or a bill.
            Assert.Equal(expected, OrderHeaderHelper.GetOrderHeader(order, notification).OrderState);
        }

        [Fact]
        public void AnOrderChangedOnAnotherTerminalIsRecalled()
        {
            var order = New(52, Line(Menu.Burger, 5.5m));
            // Two calls on the same unchanged order both give 0.
            Assert.Equal(0, OrderHeaderHelper.GetOrderHeader(order).OrderIsRecalled);
            Assert.Equal(0, OrderHeaderHelper.GetOrderHeader(order).OrderIsRecalled);

            order.LastChangedTerminalId = Guid.NewGuid();
            Assert.Equal(1, OrderHeaderHelper.GetOrderHeader(order).OrderIsRecalled);
        }

        [Fact]
        public void PODTypeIgnoresCaseAndFallsBackToFastCounter()
        {
            var order = New(53, Line(Menu.Burger, 5.5m));
            // "dt" gives 2, showing that case is ignored, and an unrecognised "POS" falls back to
            // 1.
            Settings.Default["PODType"] = "dt";
            Assert.Equal(2, OrderHeaderHelper.GetOrderHeader(order).PODType);
            Settings.Default["PODType"] = "POS";
            Assert.Equal(1, OrderHeaderHelper.GetOrderHeader(order).PODType);
        }

        [Fact]
        public void OnlyDeliveryByClientIsOutdoors()
        {
            var order = New(54, Line(Menu.Burger, 5.5m));
            Assert.Equal(1, OrderHeaderHelper.GetOrderHeader(order).RevenueCenter);
            order.OrderType = new HostOrderType { OrderServiceType = OrderServiceTypes.Common };
            Assert.Equal(1, OrderHeaderHelper.GetOrderHeader(order).RevenueCenter);
            // Only DeliveryByClient moves the revenue center to 2; no order type and Common both
            // give 1.
            order.OrderType = new HostOrderType { OrderServiceType = OrderServiceTypes.DeliveryByClient };
            Assert.Equal(2, OrderHeaderHelper.GetOrderHeader(order).RevenueCenter);
        }

        [Fact]
        public void TheModifierMergeKeepsRemovedModifiersAsVoidedAndAddsNewOnes()
        {
            Modifier Make(Guid id, string name, int qty) => new Modifier(id, 1, 30, qty, 0, name, name, 50, 50, 0);
            var kept = Guid.NewGuid();
            var old = new List<Modifier> { Make(kept, "Cheese", 1), Make(Guid.NewGuid(), "Bacon", 2) };
            var fresh = new List<Modifier> { Make(kept, "Cheese", 2), Make(Guid.NewGuid(), "Onion", 1) };

            // Cheese, present in both lists, takes the fresh Qty 2. Bacon, present only in the old
            // list, stays with Qty 0 and its old 2 as VoidedQty. Onion, new, is added.
            var merged = OrderModifiersHelper.UpdateModifiersList(fresh, old).ToList();

            Assert.Equal(new[] { "Cheese:2:0", "Bacon:0:2", "Onion:1:0" }, merged.Select(m => $"{m.ShortName}:{m.Qty}:{m.VoidedQty}"));
            // Merging again against the merged list keeps Bacon voided 2 rather than dropping it
            // or counting it twice.
            Assert.Equal("Bacon:0:2", OrderModifiersHelper.UpdateModifiersList(fresh, merged).Select(m => $"{m.ShortName}:{m.Qty}:{m.VoidedQty}").ElementAt(1));
            // With no old modifiers, the fresh list instance itself is returned.
            Assert.Same(fresh, OrderModifiersHelper.UpdateModifiersList(fresh, new List<Modifier>()));
        }

        [Fact]
        public void ItemsCompareTheirListsAndTakeANullListAsAnEmptyOne()
        {
            Item Make(IEnumerable<Modifier> modifiers) => new Item(Guid.NewGuid(), 101, 10, 1, 0, "Burger", "Burger", 550, 550, 0, modifiers, null);
            // A null modifier list and an empty one compare as equal.
            Assert.True(Make(null).Equals(Make(new List<Modifier>())));
            Assert.False(Make(null).Equals(Make(new[] { new Modifier(Guid.NewGuid(), 301, 30, 1, 0, "Cheese", "Cheese", 50, 50, 0) })));
        }

        [Fact]
        public void HeadersCompareOnlyDatesStateDiscountPaymentAndPrice()
        {
            Header Make() => new Header { ReceiptNumber = 1, Tax = 10, OrderCurrentDate = "20261214120000", OrderState = 1, Price = 500 };
            var other = Make();
            other.ReceiptNumber = 2;
            other.Tax = 20;
            other.OrderCurrentDate = "20261214130000";
            // ReceiptNumber, Tax and OrderCurrentDate differ, yet the headers still compare as the
            // same.
            Assert.True(Make().SequenceEqual(other));

            other.TotalPaid = 500;
            // A different TotalPaid alone makes them unequal.
            Assert.False(Make().SequenceEqual(other));
        }
    }
}
