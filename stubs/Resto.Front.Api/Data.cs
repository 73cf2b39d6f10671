// Stand-in for the Resto Front host's plug-in API (namespaces Resto.Front.Api.Data.*): the order,
// menu and terminal data that the plug-in reads, with only the members it calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Organization;

namespace Resto.Front.Api.Data.Common
{
    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity)
        {
            Entity = entity;
        }

        public T Entity { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus
    {
        New,
        Bill,
        Closed
    }

    public interface IOrder
    {
        Guid Id { get; }
        int Number { get; }
        OrderStatus Status { get; }
        DateTime OpenTime { get; }
        DateTime? BillTime { get; }
        DateTime? CloseTime { get; }
        decimal ResultSum { get; }
        decimal FullSum { get; }
        decimal ProcessedPaymentsSum { get; }
        Guid LastChangedTerminalId { get; }
        IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; }
        IReadOnlyList<IOrderRootItem> Items { get; }
        IReadOnlyList<IOrderCombo> Combos { get; }
        IOrderType OrderType { get; }
        IReadOnlyList<ITable> Tables { get; }
    }

    public interface IOrderType
    {
        OrderServiceTypes OrderServiceType { get; }
    }

    public interface IAppliedDiscountItem
    {
        decimal DiscountSum { get; }
    }

    public interface IOrderCombo
    {
        Guid Id { get; }
        int Amount { get; }
        string Name { get; }
        decimal Price { get; }
        /// <summary>The order's root item in each group of the combo, by group id.</summary>
        IReadOnlyDictionary<Guid, Guid> OrderRootItemsByGroups { get; }
    }

    public interface IOrderRootItem
    {
        Guid Id { get; }
        bool Deleted { get; }
    }

    public interface IOrderProductItem : IOrderRootItem
    {
        IProduct Product { get; }
        decimal Amount { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
    }

    public interface IOrderCompoundItemComponent
    {
        IProduct Product { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
    }

    public interface IOrderCompoundItem : IOrderRootItem
    {
        decimal Amount { get; }
        IOrderCompoundItemComponent PrimaryComponent { get; }
        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
    }

    public interface IOrderServiceItem : IOrderRootItem
    {
        IProduct Service { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
    }

    public interface IOrderModifierItem
    {
        Guid Id { get; }
        IProduct Product { get; }
        decimal Amount { get; }
        decimal Cost { get; }
        decimal Price { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public enum ProductType
    {
        Goods,
        Modifier
    }

    public interface IProduct
    {
        Guid Id { get; }
        string Number { get; }
        string Name { get; }
        string FullName { get; }
        decimal Price { get; }
        ProductType Type { get; }
    }

    public interface IProductGroup
    {
        string Number { get; }
    }

    public interface IChildModifier
    {
        IProduct Product { get; }
    }

    public interface IGroupModifier
    {
        IProductGroup ProductGroup { get; }
        IReadOnlyList<IChildModifier> Items { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        Common,
        DeliveryByClient
    }

    public interface IRestaurantSection
    {
        string Name { get; }
    }

    public interface ITable
    {
        IRestaurantSection RestaurantSection { get; }
    }

    public interface ITerminal
    {
        Guid Id { get; }
    }

    public interface IHostTerminalSettings
    {
        bool IsMainTerminal { get; }
        CultureInfo Culture { get; }
        CultureInfo UICulture { get; }
    }
}
