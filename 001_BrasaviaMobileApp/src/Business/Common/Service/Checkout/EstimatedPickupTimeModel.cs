/*
 * App-side copy of EstimatedPickupTimeDto: a raw pickup time, three display strings and a
 * near-closing-time flag.
 */
using System;

namespace Brasavia.Mobile.App.Business.Common.Service.Checkout
{
    public class EstimatedPickupTimeModel
    {
        public DateTime PickupTimeRaw { get; set; }

        public string FriendlyPickupDate { get; set; }

        public string FriendlyPickupTime { get; set; }

        public string FriendlyPickupDayAndDate { get; set; }

        public bool IsCloseToClosingTime { get; set; }
    }
}
