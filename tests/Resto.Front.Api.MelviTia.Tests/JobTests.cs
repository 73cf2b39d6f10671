/*
 * Drives the plug-in end to end. Each test builds a PluginHost, raises host notifications on
 * hand-made orders, and parses the XML bodies the plug-in posted to the local listener. Assertions
 * read attributes of the posted Header element and of the Item elements under Items, where money
 * is in cents and dates are fourteen digits. PluginContext and Settings.Default are static and
 * shared, so the assembly turns off test parallelization and each test disposes its host before
 * the next one starts. An expected silence is checked by NextPost returning null after its short
 * wait.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.StandIn;
using Xunit;
using static Resto.Front.Api.MelviTia.Tests.Orders;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Resto.Front.Api.MelviTia.Tests
{
    /// <summary>One test a job of the plug-in, through MelviTia as the host starts it.</summary>
    public class JobTests
    {
        /// <summary>
        /// The expected start and failure messages embed this assembly version, so they only match
        /// when it agrees with the version the plug-in reports.
        /// </summary>
        private static readonly string Version = ThisAssembly.AssemblyVersion;

        /// <summary>
        /// A missing Header element or attribute ends the test with a NullReferenceException rather
        /// than an assertion failure.
        /// </summary>
        private static string HeaderOf(XDocument order, string attribute) => order.Root.Element("Header").Attribute(attribute).Value;

        private static XElement[] ItemsOf(XDocument order) => order.Root.Element("Items").Elements("Item").ToArray();

        [Fact]
        public void GoodSettingsStartThePluginAndShowTheStartedMessage()
        {
            using (var host = new PluginHost())
            {
                Assert.False(PluginContext.IsShutDown);
                Assert.Equal(new[] { $"Plugin MelviTiaV{Version} is started successfully" }, host.Operations.NotificationMessages);
                Assert.Empty(host.Operations.WarningMessages);
            }
        }

        /// <summary>
        /// Rows: no section at all; an empty server URL; and exitFromOrderStatus on the main
        /// terminal. A null serverUrl lets the host point the plug-in at its own listener, so each
        /// row fails for one reason only.
        /// </summary>
        [Theory]
        [InlineData("", null, false, false)]
        [InlineData("Hall", "", false, false)]
        [InlineData("Hall", null, true, true)]
        public void AMissingSettingOrExitFromOrderStatusOnTheMainTerminalShutsThePluginDown(string sections, string serverUrl, bool exitFromOrderStatus, bool isMainTerminal)
        {
            // An empty sections string yields an empty list, because the host splits it with
            // RemoveEmptyEntries.
            using (var host = new PluginHost(exitFromOrderStatus, isMainTerminal, sections, serverUrl))
            {
                Assert.True(PluginContext.IsShutDown);
                Assert.Empty(host.Operations.NotificationMessages);
                Assert.Equal(new[] { $"Plugin MelviTiaV{Version} is not started. See logs for details." }, host.Operations.WarningMessages);
            }
        }

        [Fact]
        public void ANewOrderIsPostedOnceWithHeaderItemsModifiersCombosCompoundAndServiceLines()
        {
            using (var host = new PluginHost())
            {
                // Cheese is a Modifier-type product and Bacon is Goods, so the posted XML nests
                // the first as a Modifier element and the second as an Item element.
                var burger = Line(Menu.Burger, 5.5m, Modifier(Menu.Cheese, 0.5m), Modifier(Menu.Bacon, 1m));
                var fries = Line(Menu.Fries, 2.5m);
                var cola = Line(Menu.Cola, 2m);
                var compound = new CompoundLine
                {
                    Id = Guid.NewGuid(), Amount = 2, CommonModifiers = new[] { Modifier(Menu.Cheese, 0.5m) },
                    PrimaryComponent = new CompoundComponent { Product = Menu.Burger, ResultSum = 5.5m, TaxPercent = 10 }
                };
                var delivery = new ServiceLine { Id = Guid.NewGuid(), Service = Menu.Delivery, ResultSum = 3m, TaxPercent = 20 };
                var order = New(41, burger, fries, cola, compound, delivery);
                // The combo maps two group ids to the fries and cola line ids. Those two lines are
                // then posted nested under the Menu item instead of as items of their own.
                order.Combos = new[] { new ComboLine { Id = Guid.NewGuid(), Amount = 1, Name = "Menu", Price = 4m,
                    OrderRootItemsByGroups = new Dictionary<Guid, Guid> { [Guid.NewGuid()] = fries.Id, [Guid.NewGuid()] = cola.Id } } };
                order.ResultSum = 19m;
                order.FullSum = 20m;
                order.AppliedDiscounts = new[] { new Discount { DiscountSum = 1m } };

                host.Notifications.RaiseOrderChanged(order);

                // The second NextPost returning null proves a single notification yields exactly
                // one post.
                var posted = host.NextPost();
                Assert.Null(host.NextPost());
                Assert.Equal("41", HeaderOf(posted, "ReceiptNumber"));
                Assert.Equal("1", HeaderOf(posted, "OrderState"));
                // This 3 comes from the host's "WorstationID" setting, not from the terminal.
                Assert.Equal("3", HeaderOf(posted, "WorkstationID"));
                // The open time comes out as year, month, day, hours, minutes and seconds with no
                // separators.
                Assert.Equal("20261214120005", HeaderOf(posted, "OrderStartDate"));
                // ResultSum 19 in cents; the discount of 1 gives the 100 below, and 1900 minus 210
                // tax gives the 1690 after it.
                Assert.Equal("1900", HeaderOf(posted, "Price"));
                Assert.Equal("100", HeaderOf(posted, "TotalDiscount"));
                // 0.50 + 0.05 + 0.09 burger, 0.23 + 0.18 combo, 0.50 + 0.05 compound, 0.50 service
                Assert.Equal("210", HeaderOf(posted, "Tax"));
                Assert.Equal("1690", HeaderOf(posted, "PriceWithoutTax"));
                // No xsi/xsd declarations, the lines under an Items wrapper, and no Id written.
                Assert.Empty(posted.Root.Attributes());
                Assert.DoesNotContain("Id=", posted.ToString());

                var items = ItemsOf(posted);
                Assert.Equal(new[] { "Burger", "Burger", "Delivery", "Menu" }, items.Select(i => i.Attribute("ShortName").Value));
                // Code is the product number, Category the menu group number, LongName the
                // product's FullName, and Price 0.5 in cents.
                var cheese = items[0].Element("Modifier");
                Assert.Equal(new[] { "301", "30", "1", "Extra cheese", "50" },
                    new[] { "Code", "Category", "Qty", "LongName", "Price" }.Select(a => cheese.Attribute(a).Value));
                Assert.Equal("Bacon", items[0].Element("Item").Attribute("ShortName").Value);
                Assert.Equal(new[] { "101", "10", "550" }, new[] { "Code", "Category", "UnitPrice" }.Select(a => items[0].Attribute(a).Value));
                // The compound line's Amount of 2 becomes Qty, and its one common modifier is its
                // only Modifier element.
                Assert.Equal("2", items[1].Attribute("Qty").Value);
                Assert.Single(items[1].Elements("Modifier"));
                Assert.Equal("1", items[2].Attribute("Qty").Value);
                // The combo's Price of 4 becomes 400 cents, and its Name fills LongName.
                Assert.Equal(new[] { "400", "Menu" }, new[] { "Price", "LongName" }.Select(a => items[3].Attribute(a).Value));
                Assert.Equal(new[] { "Fries", "Cola" }, items[3].Elements("Item").Select(i => i.Attribute("ShortName").Value));
            }
        }

        [Fact]
        public void AChangeToAnOpenOrderSendsAddedAndVoidedLinesAndNothingWhenUnchanged()
        {
            using (var host = new PluginHost())
            {
                // Each line is turned into "ShortName:Qty:VoidedQty" so that a whole post compares
                // as one array.
                IEnumerable<string> Lines(XDocument posted) =>
                    ItemsOf(posted).Select(i => $"{i.Attribute("ShortName").Value}:{i.Attribute("Qty").Value}:{i.Attribute("VoidedQty").Value}");
                var burger = Line(Menu.Burger, 5.5m);
                var fries = Line(Menu.Fries, 5m);
                fries.Amount = 2;
                var order = New(42, burger, fries);
                host.Notifications.RaiseOrderChanged(order);
                Assert.NotNull(host.NextPost());

                order.Items = new IOrderRootItem[] { burger, Line(Menu.Cola, 2m) };
                host.Notifications.RaiseOrderChanged(order);
                // Fries, dropped from the order, is still sent, with Qty 0 and its former amount
                // of 2 as VoidedQty. Cola, new, is sent with Qty 1.
                Assert.Equal(new[] { "Burger:1:0", "Fries:0:2", "Cola:1:0" }, Lines(host.NextPost()));

                // Raising the same unchanged order again must post nothing.
                host.Notifications.RaiseOrderChanged(order);
                Assert.Null(host.NextPost());

                order.Items = new IOrderRootItem[] { burger };
                host.Notifications.RaiseOrderChanged(order);
                // The earlier voided Fries line stays in the list unchanged, and Cola now joins it
                // as voided 1.
                Assert.Equal(new[] { "Burger:1:0", "Fries:0:2", "Cola:0:1" }, Lines(host.NextPost()));

                // A line the tax sum refuses fails that notification alone; a later one is handled.
                order.Items = new IOrderRootItem[] { new UnknownLine() };
                // The exception reaches the caller of RaiseOrderChanged, so the failure is seen
                // right here.
                Assert.Throws<NotSupportedException>(() => host.Notifications.RaiseOrderChanged(order));
                // The ten-second bound makes a notification that never returns fail the test
                // instead of stalling the run. The new order number 47 has no earlier post to
                // compare against, so a post is expected.
                Assert.True(Task.Run(() => host.Notifications.RaiseNavigatingToPaymentScreen(New(47, burger))).Wait(TimeSpan.FromSeconds(10)));
                Assert.NotNull(host.NextPost());
            }
        }

        [Fact]
        public void ThePaymentScreenSendsOrderStateThreeAndItsUpdatesWhenTheOrderChanged()
        {
            using (var host = new PluginHost())
            {
                var order = New(43, Line(Menu.Burger, 5.5m));
                // PaymentScreenUpdated passes only an order id, so the order must be registered
                // with Operations for the plug-in to find it.
                host.Operations.SetOrder(order);
                host.Notifications.RaiseOrderChanged(order);
                Assert.NotNull(host.NextPost());

                host.Notifications.RaiseNavigatingToPaymentScreen(order);
                Assert.Equal("3", HeaderOf(host.NextPost(), "OrderState"));

                // The order is unchanged since the payment-screen post, so nothing is sent.
                host.Notifications.RaisePaymentScreenUpdated(order.Id);
                Assert.Null(host.NextPost());

                // Changing ResultSum alone is enough to make the next payment-screen update post
                // again, with Price 900.
                order.ResultSum = 9m;
                host.Notifications.RaisePaymentScreenUpdated(order.Id);
                var posted = host.NextPost();
                Assert.Equal("3", HeaderOf(posted, "OrderState"));
                Assert.Equal("900", HeaderOf(posted, "Price"));

                // An id that Operations does not know is ignored without a post.
                host.Notifications.RaisePaymentScreenUpdated(Guid.NewGuid());
                Assert.Null(host.NextPost());
            }
        }

        [Fact]
        public void BillAndCloseRefreshTheHeaderAndSendIt()
        {
            using (var host = new PluginHost())
            {
                var order = New(44, Line(Menu.Burger, 5.5m));
                host.Notifications.RaiseOrderChanged(order);
                Assert.NotNull(host.NextPost());

                order.Status = OrderStatus.Bill;
                order.BillTime = new DateTime(2026, 12, 14, 12, 20, 0);
                host.Notifications.RaiseOrderChanged(order);
                var billed = host.NextPost();
                // Bill gives state 2, and BillTime fills OrderTotalDate. With no close time,
                // OrderPaidDate is all zeros and TotalPaid is 0.
                Assert.Equal(new[] { "2", "20261214122000", "00000000000000", "0" },
                    new[] { "OrderState", "OrderTotalDate", "OrderPaidDate", "TotalPaid" }.Select(a => HeaderOf(billed, a)));

                order.Status = OrderStatus.Closed;
                order.CloseTime = new DateTime(2026, 12, 14, 12, 21, 30);
                order.ProcessedPaymentsSum = 10m;
                host.Notifications.RaiseOrderChanged(order);
                var paid = host.NextPost();
                // Closed gives state 5, CloseTime fills OrderPaidDate, and ProcessedPaymentsSum of
                // 10 becomes 1000 cents.
                Assert.Equal(new[] { "5", "20261214122130", "1000" },
                    new[] { "OrderState", "OrderPaidDate", "TotalPaid" }.Select(a => HeaderOf(paid, a)));
                Assert.Single(ItemsOf(paid));
            }
        }

        [Fact]
        public void WithExitFromOrderStatusAPrintedChequeClosesTheOrderAndNothingMoreIsSent()
        {
            using (var host = new PluginHost(exitFromOrderStatus: true))
            {
                var order = New(45, Line(Menu.Burger, 5.5m));
                host.Notifications.RaiseOrderChanged(order);
                Assert.Equal("1", HeaderOf(host.NextPost(), "OrderState"));

                // With exitFromOrderStatus set, a printed service cheque alone moves the order to
                // state 5.
                host.Notifications.RaiseServiceChequePrinted(order);
                Assert.Equal("5", HeaderOf(host.NextPost(), "OrderState"));

                // After that exit, neither a changed item list nor a real close produces another
                // post.
                order.Items = new IOrderRootItem[] { Line(Menu.Cola, 2m) };
                order.ResultSum = 2m;
                host.Notifications.RaiseOrderChanged(order);
                order.Status = OrderStatus.Closed;
                host.Notifications.RaiseOrderChanged(order);
                Assert.Null(host.NextPost());
            }
        }

        [Fact]
        public void AnOrderInNoConfiguredSectionIsNeverSent()
        {
            // Two sections are configured, and the order below is placed in a third one.
            using (var host = new PluginHost(sections: "Hall,Bar"))
            {
                var order = New(46, Line(Menu.Burger, 5.5m));
                order.Tables = new List<ITable> { new HostTable { RestaurantSection = new RestaurantSection { Name = "Terrace" } } };
                host.Operations.SetOrder(order);

                // None of the three notification kinds posts for an order outside the configured
                // sections.
                host.Notifications.RaiseOrderChanged(order);
                host.Notifications.RaiseNavigatingToPaymentScreen(order);
                host.Notifications.RaisePaymentScreenUpdated(order.Id);
                Assert.Null(host.NextPost());

                // "BAR" matches the configured "Bar", so the section check ignores case.
                order.Tables = new List<ITable> { new HostTable { RestaurantSection = new RestaurantSection { Name = "BAR" } } };
                host.Notifications.RaiseOrderChanged(order);
                Assert.NotNull(host.NextPost());
            }
        }

        [Fact]
        public void ACultureChangeSetsTheHandedCultureOrTheTerminalsWhenNoneIsHanded()
        {
            // The cultures are saved so the finally block can restore them for later tests on this
            // thread.
            var culture = CultureInfo.CurrentCulture;
            var uiCulture = CultureInfo.CurrentUICulture;
            try
            {
                using (var host = new PluginHost())
                {
                    host.Notifications.RaiseCurrentCultureChanged(new CultureInfo("it-IT"), new CultureInfo("es-ES"));
                    Assert.Equal("it-IT", CultureInfo.CurrentCulture.Name);
                    Assert.Equal("es-ES", CultureInfo.CurrentUICulture.Name);

                    // With null cultures, the terminal settings fr-FR and de-DE given by
                    // PluginHost are used. The UI culture is checked through
                    // DefaultThreadCurrentUICulture.
                    host.Notifications.RaiseCurrentCultureChanged(null, null);
                    Assert.Equal("fr-FR", CultureInfo.CurrentCulture.Name);
                    Assert.Equal("de-DE", CultureInfo.DefaultThreadCurrentUICulture.Name);
                }
            }
            finally
            {
                // The default thread cultures are process-wide, so they are cleared here to keep
                // them out of other tests.
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = uiCulture;
                CultureInfo.DefaultThreadCurrentCulture = null;
                CultureInfo.DefaultThreadCurrentUICulture = null;
            }
        }

        [Fact]
        public void AfterDisposeNotificationsSendNothing()
        {
            using (var host = new PluginHost())
            {
                // host.Dispose disposes the plug-in again at the end of the using block, so this
                // test also needs a second Dispose not to throw.
                host.Plugin.Dispose();
                var order = New(47, Line(Menu.Burger, 5.5m));
                host.Operations.SetOrder(order);
                host.Notifications.RaiseOrderChanged(order);
                host.Notifications.RaiseNavigatingToPaymentScreen(order);
                host.Notifications.RaisePaymentScreenUpdated(order.Id);
                Assert.Null(host.NextPost());
            }
        }
    }
}
