/*
 * A Xamarin.Forms street map that hides the user's location and opens either on a caller-given
 * span or on a fixed center with a 1000 km radius. Binding a CustomPosition to MapPosition
 * recenters the map through the property-changed callback. A static helper turns a StoreModel into
 * a place pin.
 */
namespace Brasavia.Mobile.App.Common.Controls.Map
{
    using Brasavia.Mobile.App.Business.Common.Service.Store;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Maps;

    public class CustomMap : Map
    {
        /// <summary>
        /// Position reads latitude before longitude, so GpsLocation's Item1 is taken as latitude
        /// and Item2 as longitude.
        /// </summary>
        public static Pin GetStorePin(StoreModel store)
        {
            return new Pin
            {
                Label = store.Name,
                Address = store.Address,
                Position = new Position(store.GpsLocation.Item1, store.GpsLocation.Item2),
                Type = PinType.Place
            };
        }

        public CustomMap(MapSpan startMapspan) : base(startMapspan)
        {
            this.IsShowingUser = false;
            this.MapType = MapType.Street;
        }

        public CustomMap()
            : base(MapSpan.FromCenterAndRadius(new Position(59.484809, 15.221757), Distance.FromKilometers(1000)))
        {
            this.IsShowingUser = false;
            this.MapType = MapType.Street;
        }

        public CustomPosition MapPosition
        {
            get { return (CustomPosition)this.GetValue(MapPositionProperty); }
            set { this.SetValue(MapPositionProperty, value); }
        }

        public static readonly BindableProperty MapPositionProperty =
            BindableProperty.Create("MapPosition", typeof(CustomPosition), typeof(CustomMap), default(CustomPosition), BindingMode.OneWay, null, (b, o, n) =>
            {
                // Setting MapPosition to null leaves the current region as it is.
                if (n == null)
                {
                    return;
                }

                var map = (CustomMap)b;

                if (map == null)
                {
                    return;
                }

                // With a radius of 5, the map shows a 5 km radius around Position. The one-way
                // binding means the user panning the map never writes back to MapPosition.
                map.MoveToRegion(
                    MapSpan.FromCenterAndRadius(((CustomPosition)n).Position, Distance.FromKilometers(((CustomPosition)n).RadiusInKilometer)));
            });
    }

    public class CustomPosition
    {
        public CustomPosition()
        {
            this.Position = new Position(0, 0);
            this.RadiusInKilometer = 5;
        }

        public CustomPosition(Position position, int radius = 5)
        {
            this.Position = position;
            this.RadiusInKilometer = radius;
        }

        public Position Position { get; set; }

        /// <summary>
        /// Whole kilometers only, so a span can't be narrower than 1 km unless it is 0.
        /// </summary>
        public int RadiusInKilometer { get; set; }

        public int MarketId { get; set; }
    }
}
