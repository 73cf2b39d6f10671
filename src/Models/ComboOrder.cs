/*
 * Holds the values for one combo line of an order: the source order product items, identity,
 * codes, quantities, a name, and price and cost amounts.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.MelviTia.Models
{
    internal class ComboOrder
    {
        public Guid Id { get; set; }

        public int Amount { get; set; }

        public int Code { get; set; }

        public int Category { get; set; }

        public int Qty { get; set; }

        public string Name { get; set; }

        public decimal Price { get; set; }

        public decimal Cost { get; set; }

        public IEnumerable<IOrderProductItem> OrderItems { get; set; }
    }
}
