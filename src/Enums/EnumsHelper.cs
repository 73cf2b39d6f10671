using System;

namespace Resto.Front.Api.MelviTia.Enums
{
    internal static class EnumsHelper
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a defined state.
        /// </summary>
        public enum OrderStateStatus
        {
            /// <summary>
            /// Order in progress (Create, Add Items,Edit and KOT)
            /// </summary>
            InProgress = 1,

            /// <summary>
            /// Order on Total (Create, Add Items, Edit  and KOT)
            /// OrderGroupPrintoutType.Total EventArgOrderGroupPrintout (Create: group FindOrder)
            /// </summary>
            Total,

            /// <summary>
            ///  Order on Tender (Create, Add Items, Edit  and KOT)
            /// OrderStateChanged (Create: group NavigateToTender)
            /// </summary>
            Tender,

            /// <summary>
            /// Collection Pickup (Create, Add Items, Edit and KOT)
            ///ExecuteCommandOnCheckoutTimer (CheckPrimaryQueue: ScheduleCollectionPickup)
            /// </summary>
            StoreOrder,

            /// <summary>
            /// Order on Paid
            ///OrderStateChanged (Cancel,Create: FinishNormalMode,Refund, Tray)
            ///OrderGroupPrintoutType.SignalizeBarTransaction EventArgOrderGroupPrintoutordergroup'
            ///OrderGroupPrintoutType.SignalizeSaleTransaction EventArgOrderGroupPrintout ordergroup
            /// </summary>
            Paid,

            ///  Order on Served (Tray)

            /// OrderStateChanged (Create: group NavigateToTender, Tray)
            Served,

            //  OrderStateChanged (Cancel)
            Cancelled,

            // OrderStateChanged (Refund)
            Refund,

            // OrderGroupPrintoutType.SignalizeSaleRecover EventArgOrderGroupPrintout (ordergroup' Create: group FinishNormalMode)
            SignalizeSaleRecover
        }

        /// <summary>
        /// Product Type
        /// </summary>
        public enum PODTypeStatus
        {
            /// <summary>
            /// Retail - POS (Fast Counter)
            /// </summary>
            FC = 1,

            /// <summary>
            /// Driver Thru - POS
            /// </summary>
            DT,

            /// <summary>
            /// Walk Thru - POS
            /// </summary>
            WT,

            /// <summary>
            /// Kiosk (same as Fast Counter)
            /// </summary>
            KIOSK,

            /// <summary>
            /// Home POS
            /// </summary>
            HOT
        }

        /// <summary>
        /// “Pay Later” is flagged with a 1, otherwise 0
        /// </summary>
        public enum RecalledStatus
        {
            /// <summary>
            /// Default
            /// </summary>
            None,

            /// <summary>
            /// Pay Later
            /// </summary>
            Recalled
        }

        /// <summary>
        /// Starts at 1, so 0 is not a defined center.
        /// </summary>
        public enum RevenueCenterStatus
        {
            /// <summary>
            /// Indoor
            /// </summary>
            IN = 1,

            /// <summary>
            /// Outdoor
            /// </summary>
            OUT
        }
    }
}
