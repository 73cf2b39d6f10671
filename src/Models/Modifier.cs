using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Resto.Front.Api.MelviTia.Models
{
    /// <summary>
    /// Serialized as XML attributes; Id is excluded from XML and is used only for in-memory
    /// comparison.
    /// </summary>
    [Serializable]
    public class Modifier : IEquatable<Modifier>, IEqualityComparer<Modifier>
    {
        /// <summary>
        /// Parameterless constructor is required by XmlSerializer to create instances.
        /// </summary>
        public Modifier()
        {
        }

        public Modifier(
            Guid id,
            int code,
            int category,
            int qty,
            int voidedQty,
            string shortName,
            string longName,
            decimal unitPrice,
            decimal price,
            int promoRef)
        {
            Id = id;
            Code = code;
            Category = category;
            Qty = qty;
            VoidedQty = voidedQty;
            ShortName = shortName;
            LongName = longName;
            UnitPrice = unitPrice;
            Price = price;
            PromoRef = promoRef;
        }

        /// <summary>
        /// dish internal unique id in PLU
        /// </summary>
        [XmlIgnore]
        public Guid Id { get; set; }

        /// <summary>
        /// item internal unique code
        /// </summary>
        [XmlAttribute(AttributeName = "Code")]
        public int Code { get; set; }

        /// <summary>
        /// Internal category (PU-FC)
        /// </summary>
        [XmlAttribute(AttributeName = "Category")]
        public int Category { get; set; }

        /// <summary>
        /// the amount ordered
        /// </summary>
        [XmlAttribute(AttributeName = "Qty")]
        public int Qty { get; set; }

        /// <summary>
        /// the amount removed
        /// </summary>
        [XmlAttribute(AttributeName = "VoidedQty")]
        public int VoidedQty { get; set; }

        /// <summary>
        /// short printing name 
        /// </summary>
        [XmlAttribute(AttributeName = "ShortName")]
        public string ShortName { get; set; }

        /// <summary>
        /// full printing name 
        /// </summary>
        [XmlAttribute(AttributeName = "LongName")]
        public string LongName { get; set; }

        /// <summary>
        /// unit price
        /// </summary>
        [XmlAttribute(AttributeName = "UnitPrice")]
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// total item price
        /// </summary>
        [XmlAttribute(AttributeName = "Price")]
        public decimal Price { get; set; }

        [XmlAttribute(AttributeName = "PromoRef")]
        public int PromoRef { get; set; }

        /// <summary>
        /// Value equality compares only Price, Qty, VoidedQty and Category; Id, Code, names,
        /// UnitPrice and PromoRef are ignored.
        /// </summary>
        public bool Equals(Modifier other)
        {
            if (other == null) { return false; }
            return this.Price == other.Price
                && this.Qty == other.Qty
                && this.VoidedQty == other.VoidedQty
                && this.Category == other.Category;
        }

        public override bool Equals(object obj) => Equals(obj as Modifier);

        /// <summary>
        /// Hash uses the same fields as Equals, so equal modifiers hash alike.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Price, Qty, VoidedQty, Category);

        /// <summary>
        /// The comparer form judges identity by Id alone, unlike the instance Equals; it throws if
        /// x or y is null.
        /// </summary>
        public bool Equals(Modifier x, Modifier y) => x.Id == y.Id;

        /// <summary>
        /// Throws if obj is null.
        /// </summary>
        public int GetHashCode(Modifier obj) => obj.Id.GetHashCode();
    }
}
