/*
 * Represents one store row, either wrapping a fetched StoreModel or a market-level entry with only
 * a virtual id and text. Selection, name and facility flags raise change notifications, while id,
 * position and model are plain properties. Each item creates its stock indicator once, and
 * SetStock updates it.
 */
using Brasavia.Mobile.App.Business.Common.Service.Stock;
using Brasavia.Mobile.App.Business.Common.Service.Store;
using Brasavia.Mobile.App.Common;
using Brasavia.Mobile.App.Features.Product.Item.Controls;
using Brasavia.Mobile.App.Business.Common.Helpers;
using Xamarin.Forms.Maps;

namespace Brasavia.Mobile.App.Features.Store
{
   public class StoreViewModel : ListItemMinimalBaseViewModel
   {
      bool _selected;
      string _name;
      bool _hasCafe;
      bool _hasPayAndCollect;

      /// <summary>
      /// A market-level entry sets no Model or GpsLocation, so Model stays null and GpsLocation
      /// keeps its default value.
      /// </summary>
      public StoreViewModel(int marketId, string text, bool stockIndicatorIsVisible)
      {
         Id = StoreHelper.CreateVirtualStoreId(marketId);
         Name = text;
         StockIndicator = new StockIndicatorViewModel(stockIndicatorIsVisible);
      }

      public StoreViewModel(StoreModel model, bool stockIndicatorIsVisible)
      {
         Model = model;
         Id = model.Id;
         Name = model.Name;
         // Item1 of the model's tuple is used as latitude and Item2 as longitude.
         GpsLocation = new Position(model.GpsLocation.Item1, model.GpsLocation.Item2);
         Selected = false;
         HasCafe = model.HasCafe;
         HasPayAndCollect = model.HasPayAndCollect;
         StockIndicator = new StockIndicatorViewModel(stockIndicatorIsVisible);
      }

      public int Id { get; set; }

      public bool Selected
      {
         get => _selected;
         set => Set(ref _selected, value);
      }

      public string Name
      {
         get => _name;
         set => Set(ref _name, value);
      }

      public bool HasCafe
      {
         get => _hasCafe;
         set => Set(ref _hasCafe, value);
      }

      public bool HasPayAndCollect
      {
         get => _hasPayAndCollect;
         set => Set(ref _hasPayAndCollect, value);
      }

      public Position GpsLocation { get; set; }

      public StoreModel Model { get; set; }

      public StockIndicatorViewModel StockIndicator { get; }

      /// <summary>
      /// Forwards the quantity indicator and its formatted text; the indicator exists from
      /// construction, so it is never null here.
      /// </summary>
      public void SetStock(IStockModel model)
      {
         StockIndicator.Update(model.QuantityIndicator, model.QuantityFormatted);
      }
   }
}
