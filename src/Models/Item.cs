using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Resto.Front.Api.MelviTia.Models
{
    /// <summary>
    /// One order line as XML. Child modifiers and sub-items are written as repeated elements, not
    /// inside a wrapper.
    /// </summary>
    [Serializable]
    [XmlRoot("Item")]
    public class Item : IEquatable<Item>, IComparable<Item>
    {
        public Item()
        {
        }

        public Item(Guid id, int code, int category, int qty, int voidedQty, string shortName, string longName, decimal unitPrice,
            decimal price, int promoRef, IEnumerable<Modifier> modifiers, IEnumerable<Item> items)
        {
            this.Id = id;
            this.Code = code;
            this.Category = category;
            this.Qty = qty;
            this.VoidedQty = voidedQty;
            this.ShortName = shortName;
            this.LongName = longName;
            this.UnitPrice = unitPrice;
            this.Price = price;
            this.PromoRef = promoRef;
            this.Modifiers = modifiers == null ? null : modifiers.ToList();
            this.Items = items == null ? null : items.ToList();
        }

        /// <summary>
        /// Not written to XML; it is used only to match lines between updates.
        /// </summary>
        [XmlIgnore]
        public Guid Id { get; set; }

        [XmlAttribute("Code")]
        public int Code { get; set; }

        [XmlAttribute("Category")]
        public int Category { get; set; }

        [XmlAttribute("Qty")]
        public int Qty { get; set; }

        [XmlAttribute("VoidedQty")]
        public int VoidedQty { get; set; }

        [XmlAttribute("ShortName")]
        public string ShortName { get; set; }

        [XmlAttribute("LongName")]
        public string LongName { get; set; }

        [XmlAttribute("UnitPrice")]
        public decimal UnitPrice { get; set; }

        [XmlAttribute("Price")]
        public decimal Price { get; set; }

        [XmlAttribute("PromoRef")]
        public int PromoRef { get; set; }

        // Note : We dont access Modifiers like that because we it serialize with "Modifiers" tags
        [XmlElement("Modifier")]
        public List<Modifier> Modifiers { get; set; }

        // Note : We dont access ItemsList like that because we it serialize with "Item" tags
        [XmlElement("Item")]
        public List<Item> Items { get; set; }

        /// <summary>
        /// Orders by Id only, and any instance sorts after null.
        /// </summary>
        public int CompareTo(Item other)
        {
            if (other == null)
                return 1;

            return this.Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Equality is by Category, Price, Modifiers and Items, not by Id. A null Modifiers or Items
        /// list compares as an empty one.
        /// </summary>
        public bool Equals(Item other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Category == other.Category && this.Price == other.Price
                                                   && (Modifiers ?? Enumerable.Empty<Modifier>()).SequenceEqual(other.Modifiers ?? Enumerable.Empty<Modifier>())
                                                   && (this.Items ?? Enumerable.Empty<Item>()).SequenceEqual(other.Items ?? Enumerable.Empty<Item>());
        }

        public override bool Equals(object obj)
        {
            return obj is Item other && this.Equals(other);
        }

        /// <summary>
        /// The hash uses only Category and Price, which Equals compares too, so equal items hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(this.Category, this.Price);
        }
    }
}
