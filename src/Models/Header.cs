using System.Xml.Serialization;

namespace Resto.Front.Api.MelviTia.Models
{
    /// <summary>
    /// Order-level attributes of the XML message sent to the order-status server.
    /// </summary>
    public class Header
    {
        public Header()
        {
        }

        /// <summary>
        /// Receipt number.
        /// </summary>
        [XmlAttribute("ReceiptNumber")]
        public int ReceiptNumber { get; set; }

        /// <summary>
        /// Workstation ids are read from the WorstationID and OriginatorWorkstationID settings.
        /// </summary>
        [XmlAttribute("WorkstationID")]
        public int WorkstationID { get; set; }

        [XmlAttribute("OriginatorWorkstationID")]
        public int OriginatorWorkstationID { get; set; }

        /// <summary>
        /// Start time of the entire order, including modifications.
        /// </summary>
        [XmlAttribute("OrderStartDate")]
        public string OrderStartDate { get; set; }

        /// <summary>
        /// Current time when this callback is sent.
        /// </summary>
        [XmlAttribute("OrderCurrentDate")]
        public string OrderCurrentDate { get; set; }

        /// <summary>
        /// 1-closed, 0-open.
        /// </summary>
        [XmlAttribute("OrderState")]
        public int OrderState { get; set; }

        /// <summary>
        /// Time when an order was closed.
        /// </summary>
        [XmlAttribute("OrderTotalDate")]
        public string OrderTotalDate { get; set; }

        /// <summary>
        /// Time when an order was fully paid.
        /// </summary>
        [XmlAttribute("OrderPaidDate")]
        public string OrderPaidDate { get; set; }

        /// <summary>
        /// 1-completely returned, 0-normal.
        /// </summary>
        [XmlAttribute("OrderIsRecalled")]
        public int OrderIsRecalled { get; set; }

        /// <summary>
        /// Point of sale type: 0-sales, 2-warning, 3-recall, 4-return.
        /// </summary>
        [XmlAttribute("PODType")]
        public int PODType { get; set; }

        [XmlAttribute("RevenueCenter")]
        public int RevenueCenter { get; set; }

        [XmlAttribute("Price")]
        public decimal Price { get; set; }

        [XmlAttribute("TotalPaid")]
        public decimal TotalPaid { get; set; }

        [XmlAttribute("TotalDiscount")]
        public decimal TotalDiscount { get; set; }

        [XmlAttribute("Tax")]
        public decimal Tax { get; set; }

        [XmlAttribute("PriceWithoutTax")]
        public decimal PriceWithoutTax { get; set; }

        /// <summary>
        /// Compares only the fields that show close, payment, discount or total changes. Receipt,
        /// workstation, tax and current-date fields are left out, so a change in those alone counts
        /// as equal.
        /// </summary>
        internal bool SequenceEqual(Header header)
        {
            return this.OrderTotalDate == header.OrderTotalDate
                && this.OrderPaidDate == header.OrderPaidDate
                && this.TotalDiscount == header.TotalDiscount
                && this.OrderState == header.OrderState
                && this.TotalPaid == header.TotalPaid
                && this.Price == header.Price;
        }
    }
}
