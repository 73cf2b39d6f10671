/*
 * Builds the fixed data the tests share. Menu holds six products and registers them with an
 * OperationService under menu groups 10, 30 and 90, with group 30 also set up as a modifier group.
 * Orders makes new orders and lines with fresh ids that by default pass the plug-in's checks: a
 * table in the Hall section, the shared terminal id, and 10% tax. UnknownLine is a root item of no
 * known kind, used to make header building fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.StandIn;

namespace Resto.Front.Api.MelviTia.Tests
{
    /// <summary>A small menu: dishes in group 10, modifiers in group 30, a service in group 90.</summary>
    internal static class Menu
    {
        public static readonly MenuProduct Burger = Product("101", "Burger", "Cheese burger", 5.5m);
        public static readonly MenuProduct Fries = Product("102", "Fries", "French fries", 2.5m);
        /// <summary>
        /// Cola's empty FullName exercises a line with no long name.
        /// </summary>
        public static readonly MenuProduct Cola = Product("103", "Cola", "", 2m);
        public static readonly MenuProduct Cheese = Product("301", "Cheese", "Extra cheese", 0.5m, ProductType.Modifier);
        /// <summary>
        /// Bacon is Goods, not Modifier, even though it sits in modifier group 30.
        /// </summary>
        public static readonly MenuProduct Bacon = Product("302", "Bacon", "Bacon strip", 1m);
        public static readonly MenuProduct Delivery = Product("901", "Delivery", "Delivery fee", 3m);

        public static void Register(OperationService operations)
        {
            operations.AddProductGroup(new MenuGroup { Number = "10" }, new[] { Burger, Fries, Cola });
            var modifiers = new MenuGroup { Number = "30" };
            operations.AddProductGroup(modifiers, new[] { Cheese, Bacon });
            operations.AddProductGroup(new MenuGroup { Number = "90" }, new[] { Delivery });
            // Cheese and Bacon become choices of a group modifier bound to group 30.
            operations.AddGroupModifier(new ModifierGroup { ProductGroup = modifiers, Items = new[] { Cheese, Bacon }.Select(p => (IChildModifier)new ModifierChoice { Product = p }).ToList() });
        }

        private static MenuProduct Product(string number, string name, string fullName, decimal price, ProductType type = ProductType.Goods) =>
            new MenuProduct { Id = Guid.NewGuid(), Number = number, Name = name, FullName = fullName, Price = price, Type = type };
    }

    /// <summary>Orders and lines as the host hands them over; every order gets its own id.</summary>
    internal static class Orders
    {
        /// <summary>
        /// ResultSum and FullSum both start at 10, so there is no discount until a test sets one.
        /// </summary>
        public static HostOrder New(int number, params IOrderRootItem[] items) => new HostOrder
        {
            Id = Guid.NewGuid(),
            Number = number,
            Status = OrderStatus.New,
            OpenTime = new DateTime(2026, 12, 14, 12, 0, 5),
            ResultSum = 10m,
            FullSum = 10m,
            LastChangedTerminalId = PluginHost.TerminalId,
            Tables = new List<ITable> { new HostTable { RestaurantSection = new RestaurantSection { Name = "Hall" } } },
            Items = items.ToList()
        };

        public static ProductLine Line(MenuProduct product, decimal resultSum, params ModifierLine[] modifiers) =>
            new ProductLine { Id = Guid.NewGuid(), Product = product, Amount = 1, ResultSum = resultSum, TaxPercent = 10, AssignedModifiers = modifiers };

        public static ModifierLine Modifier(MenuProduct product, decimal price) =>
            new ModifierLine { Id = Guid.NewGuid(), Product = product, Amount = 1, Cost = price, Price = price, ResultSum = price, TaxPercent = 10 };
    }

    /// <summary>A line of a kind the plug-in does not know.</summary>
    internal sealed class UnknownLine : IOrderRootItem
    {
        public Guid Id { get; } = Guid.NewGuid();
        /// <summary>
        /// Not deleted, so header building cannot skip it and has to reject it.
        /// </summary>
        public bool Deleted => false;
    }
}
