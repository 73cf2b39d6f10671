/*
 * XML model of a transaction order: a root Order element holding one Header element and an Items
 * array.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Resto.Front.Api.MelviTia.Models
{
    [Serializable]
    [XmlRoot("Order")]
    public sealed class Order
    {
        [XmlElement("Header")]
        public Header Header { get; set; }

        [XmlArray("Items")]
        public List<Item> Items { get; set; }
    }
}
