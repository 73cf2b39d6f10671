// Stand-in for the Resto Front host: the plain working pieces with which a host program or a test
// sets PluginContext, fills orders and menus, and raises the notifications that a plug-in receives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;

namespace Resto.Front.Api.StandIn
{
    /// <summary>Writes the plug-in's log to the console.</summary>
    public sealed class ConsoleLog : ILog
    {
        public void Info(string message) => Write("INFO", message);
        public void Warn(string message) => Write("WARN", message);
        public void Error(string message) => Write("ERROR", message);
        public void ErrorFormat(string format, params object[] args) => Write("ERROR", args.Length == 0 ? format : string.Format(format, args));

        private static void Write(string level, string message) => Console.WriteLine($"{DateTime.Now:HH:mm:ss} {level} {message}");
    }

    /// <summary>Orders by id, the menu and the host terminal, kept in memory.</summary>
    public sealed class OperationService : IOperationService
    {
        private readonly Dictionary<Guid, IOrder> _orders = new Dictionary<Guid, IOrder>();
        private readonly Dictionary<IProductGroup, List<IProduct>> _productGroups = new Dictionary<IProductGroup, List<IProduct>>();
        private readonly List<IGroupModifier> _groupModifiers = new List<IGroupModifier>();
        private readonly HostTerminal _terminal;
        private readonly HostTerminalSettings _terminalSettings;

        public OperationService(HostTerminal terminal, HostTerminalSettings terminalSettings)
        {
            _terminal = terminal;
            _terminalSettings = terminalSettings;
        }

        public List<string> NotificationMessages { get; } = new List<string>();
        public List<string> WarningMessages { get; } = new List<string>();

        public void SetOrder(IOrder order) => _orders[order.Id] = order;
        public void AddProductGroup(IProductGroup group, IEnumerable<IProduct> products) => _productGroups[group] = products.ToList();
        public void AddGroupModifier(IGroupModifier groupModifier) => _groupModifiers.Add(groupModifier);

        public IOrder TryGetOrderById(Guid orderId) => _orders.TryGetValue(orderId, out var order) ? order : null;
        public IReadOnlyList<IProductGroup> GetProductGroups() => _productGroups.Keys.ToList();
        public IReadOnlyList<IProduct> GetChildProductsByProductGroup(IProductGroup productGroup) =>
            _productGroups.TryGetValue(productGroup, out var products) ? products : new List<IProduct>();
        /// <summary>The modifier groups that offer the product.</summary>
        public IReadOnlyList<IGroupModifier> GetGroupModifiers(IProduct product) =>
            _groupModifiers.Where(group => group.Items.Any(item => item.Product.Id == product.Id)).ToList();
        public IHostTerminalSettings GetHostTerminalSettings() => _terminalSettings;
        public ITerminal GetHostTerminal() => _terminal;

        public void AddNotificationMessage(string message, string source)
        {
            NotificationMessages.Add(message);
            Console.WriteLine($"[notification from {source}] {message}");
        }

        public void AddWarningMessage(string message, string source)
        {
            WarningMessages.Add(message);
            Console.WriteLine($"[warning from {source}] {message}");
        }
    }

    /// <summary>The host raises the five notifications through these methods.</summary>
    public sealed class NotificationService : INotificationService
    {
        private readonly Subject<EntityChangedEventArgs<IOrder>> _orderChanged = new Subject<EntityChangedEventArgs<IOrder>>();
        private readonly Subject<Tuple<IOrder>> _navigatingToPaymentScreen = new Subject<Tuple<IOrder>>();
        private readonly Subject<Tuple<IPaymentScreen>> _paymentScreenUpdated = new Subject<Tuple<IPaymentScreen>>();
        private readonly Subject<Tuple<IOrder>> _serviceChequePrinted = new Subject<Tuple<IOrder>>();
        private readonly Subject<Tuple<CultureInfo, CultureInfo>> _currentCultureChanged = new Subject<Tuple<CultureInfo, CultureInfo>>();

        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => _orderChanged;
        public IObservable<Tuple<IOrder>> NavigatingToPaymentScreen => _navigatingToPaymentScreen;
        public IObservable<Tuple<IPaymentScreen>> PaymentScreenUpdated => _paymentScreenUpdated;
        public IObservable<Tuple<IOrder>> ServiceChequePrinted => _serviceChequePrinted;
        public IObservable<Tuple<CultureInfo, CultureInfo>> CurrentCultureChanged => _currentCultureChanged;

        public void RaiseOrderChanged(IOrder order) => _orderChanged.OnNext(new EntityChangedEventArgs<IOrder>(order));
        public void RaiseNavigatingToPaymentScreen(IOrder order) => _navigatingToPaymentScreen.OnNext(Tuple.Create(order));
        public void RaisePaymentScreenUpdated(Guid orderId) => _paymentScreenUpdated.OnNext(Tuple.Create<IPaymentScreen>(new PaymentScreen { OrderId = orderId }));
        public void RaiseServiceChequePrinted(IOrder order) => _serviceChequePrinted.OnNext(Tuple.Create(order));
        public void RaiseCurrentCultureChanged(CultureInfo culture, CultureInfo uiCulture) => _currentCultureChanged.OnNext(Tuple.Create(culture, uiCulture));
    }

    public sealed class PluginIntegrationService : IPluginIntegrationService
    {
    }

    public sealed class PaymentScreen : IPaymentScreen
    {
        public Guid OrderId { get; set; }
    }

    public sealed class HostTerminal : ITerminal
    {
        public Guid Id { get; set; }
    }

    public sealed class HostTerminalSettings : IHostTerminalSettings
    {
        public bool IsMainTerminal { get; set; }
        public CultureInfo Culture { get; set; }
        public CultureInfo UICulture { get; set; }
    }

    public sealed class MenuProduct : IProduct
    {
        public Guid Id { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public decimal Price { get; set; }
        public ProductType Type { get; set; }
    }

    public sealed class MenuGroup : IProductGroup
    {
        public string Number { get; set; }
    }

    public sealed class ModifierChoice : IChildModifier
    {
        public IProduct Product { get; set; }
    }

    public sealed class ModifierGroup : IGroupModifier
    {
        public IProductGroup ProductGroup { get; set; }
        public IReadOnlyList<IChildModifier> Items { get; set; } = new List<IChildModifier>();
    }

    public sealed class HostOrder : IOrder
    {
        public Guid Id { get; set; }
        public int Number { get; set; }
        public OrderStatus Status { get; set; }
        public DateTime OpenTime { get; set; }
        public DateTime? BillTime { get; set; }
        public DateTime? CloseTime { get; set; }
        public decimal ResultSum { get; set; }
        public decimal FullSum { get; set; }
        public decimal ProcessedPaymentsSum { get; set; }
        public Guid LastChangedTerminalId { get; set; }
        public IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; set; } = new List<IAppliedDiscountItem>();
        public IReadOnlyList<IOrderRootItem> Items { get; set; } = new List<IOrderRootItem>();
        public IReadOnlyList<IOrderCombo> Combos { get; set; } = new List<IOrderCombo>();
        public IOrderType OrderType { get; set; }
        public IReadOnlyList<ITable> Tables { get; set; } = new List<ITable>();
    }

    public sealed class HostOrderType : IOrderType
    {
        public OrderServiceTypes OrderServiceType { get; set; }
    }

    public sealed class Discount : IAppliedDiscountItem
    {
        public decimal DiscountSum { get; set; }
    }

    public sealed class HostTable : ITable
    {
        public IRestaurantSection RestaurantSection { get; set; }
    }

    public sealed class RestaurantSection : IRestaurantSection
    {
        public string Name { get; set; }
    }

    public sealed class ComboLine : IOrderCombo
    {
        public Guid Id { get; set; }
        public int Amount { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public IReadOnlyDictionary<Guid, Guid> OrderRootItemsByGroups { get; set; } = new Dictionary<Guid, Guid>();
    }

    public sealed class ProductLine : IOrderProductItem
    {
        public Guid Id { get; set; }
        public bool Deleted { get; set; }
        public IProduct Product { get; set; }
        public decimal Amount { get; set; }
        public decimal ResultSum { get; set; }
        public decimal? TaxPercent { get; set; }
        public IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; set; } = new List<IOrderModifierItem>();
    }

    public sealed class CompoundComponent : IOrderCompoundItemComponent
    {
        public IProduct Product { get; set; }
        public decimal ResultSum { get; set; }
        public decimal? TaxPercent { get; set; }
    }

    public sealed class CompoundLine : IOrderCompoundItem
    {
        public Guid Id { get; set; }
        public bool Deleted { get; set; }
        public decimal Amount { get; set; }
        public IOrderCompoundItemComponent PrimaryComponent { get; set; }
        public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; set; } = new List<IOrderModifierItem>();
    }

    public sealed class ServiceLine : IOrderServiceItem
    {
        public Guid Id { get; set; }
        public bool Deleted { get; set; }
        public IProduct Service { get; set; }
        public decimal ResultSum { get; set; }
        public decimal? TaxPercent { get; set; }
    }

    public sealed class ModifierLine : IOrderModifierItem
    {
        public Guid Id { get; set; }
        public IProduct Product { get; set; }
        public decimal Amount { get; set; }
        public decimal Cost { get; set; }
        public decimal Price { get; set; }
        public decimal ResultSum { get; set; }
        public decimal? TaxPercent { get; set; }
    }
}
