// Stand-in of the shop's servers and sign-in service: the shapes of the data file (data.json), the state kept in
// memory while the server runs, and the calculations (prices, discounts, stock, opening hours) answers are made from.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Brasavia.Stub.Server
{
    /// <summary>A text per language code; falls back to English, then to the first text.</summary>
    public class Texts : Dictionary<string, string>
    {
        public string In(string lang) =>
            lang != null && TryGetValue(lang, out var text) ? text : TryGetValue("en", out text) ? text : Values.FirstOrDefault();
    }

    public class MarketData
    {
        public int Id; public string Name, ShortName, Culture, Currency, Symbol, PhonePrefix; public decimal Vat;
        public List<string> Languages = new(); public DateTime ContentStart;
        public Texts WebShop = new(), Welcome = new(), WelcomeSignedIn = new();
        public List<SpecialDayData> SpecialDays = new(); public List<LimitationData> Limitations = new();
    }

    public class SpecialDayData { public DateTime Date; public bool Yearly; public string Hours; public Texts Name = new(); }
    public class LimitationData { public string Identifier, MinimumVersion; public bool IsWarning, IsBlocked; public Texts Title = new(), Text = new(); }

    public class StoreData
    {
        public int StoreId; public string Name, Address, ZipCode, City, Region, Phone, Gps;
        public bool IsOpen, HasCafe, HasPayAndCollect, HasPayAndCollectDriveIn, HasSelfCheckout;
        public List<string> Hours = new(); public Texts Description = new(), CafeIntro = new();
        public int MarketId => StoreId / 100;
    }

    public class CategoryData { public int Id; public Texts Name = new(); public List<CategoryData> Children = new(); [JsonIgnore] public CategoryData Parent; }

    public class ProductData
    {
        public int ProductId, CategoryId; public bool IsNew, IsTested; public Texts Name = new(), Description = new(), TestText;
        public List<int> Campaigns = new(); public List<string> Keywords = new(); public List<PropertyData> Properties = new();
        public List<BadgeData> Badges = new(); public List<DocumentData> Documents = new();
        [JsonIgnore] public List<ArticleData> Articles = new();
    }

    public class PropertyData { public int PropertyId; public Texts Name = new(), Value = new(); }
    public class BadgeData { public int BadgeId, Priority; public string Name; }
    public class DocumentData { public Guid Guid; public string Type, File; public Texts Description = new(); }

    public class ArticleData
    {
        public string ArticleId, Shelf, DangerousGoods; public int ProductId, Warranty, MaxQuantity; public bool IsAccessory; public decimal Weight;
        public Texts Name = new(); public Dictionary<int, decimal> Prices = new(), PreviousPrices = new();
        public List<DiscountData> Discounts = new(); public List<ServiceData> Services = new(); public Dictionary<int, int> Stock = new();
        public ChemicalData Chemical;
        [JsonIgnore] public ProductData Product;
    }

    public class DiscountData { public int DiscountId, Quantity; public bool Member; public Dictionary<int, decimal> Prices = new(); public Texts Name = new(); }
    public class ServiceData { public string ServiceId; public bool AffectsPickupTime; public Texts Name = new(), Description = new(); public Dictionary<int, decimal> Prices = new(); }
    public class ChemicalData { public string Type; public Texts SignalWord = new(); public List<string> Images = new(); public List<PhraseData> Phrases = new(); }
    public class PhraseData { public string Type, Code; public Texts Text = new(); }
    public class CampaignData { public int EpiId, MarketId; public bool ReadMore; public DateTime Created; public DateTime? Expire; public Texts Name = new(), Header = new(), Description = new(); }
    public class InterestData { public int Id; public Texts Name = new(); }

    public class CarData
    {
        public string Plate, Manufacturer, ModelSeries, ModelName, VariantName, Body, Drive, Engine, Fuel, Vin;
        public int MarketId, VariantId, ManufacturerId, ModelSeriesId, FuelTypeId, Cylinders, Valves, Cc, ModelYear;
        public DateTime ProductionStart, ProductionEnd; public List<string> MotorCodes = new(), Parts = new();
    }

    public class UserData { public string Sub, Username, Name, Email; public List<int> Interests = new(), Newsletter = new(); }
    public class StoreboxAccount { public string UserId, Email, Mobile, Code; public List<CardData> Cards = new(); }
    public class CardData { public string CardId, Masked; }
    public class ReceiptData { public string ReceiptId, Owner; public int StoreId; public DateTime Date; public List<ReceiptLineData> Lines = new(); }
    public class ReceiptLineData { public string ArticleId; public int Amount; }

    /// <summary>The app's CustomerDto with its wire names, plus the sign-in user it is linked to.</summary>
    public class CustomerRecord
    {
        [JsonPropertyName("customerId")] public Guid CustomerId;
        [JsonPropertyName("customernumber")] public int? CustomerNumber;
        [JsonPropertyName("isCreatedInDatanova")] public bool IsCreatedInDatanova;
        [JsonPropertyName("createDate")] public DateTime CreateDate;
        [JsonPropertyName("firstname")] public string FirstName;
        [JsonPropertyName("lastname")] public string LastName;
        [JsonPropertyName("email")] public string Email;
        [JsonPropertyName("phonenumber")] public string PhoneNumber;
        [JsonPropertyName("storeboxUserId")] public string StoreboxUserId;
        [JsonPropertyName("marketId")] public int MarketId;
        [JsonPropertyName("defaultStoreId")] public int DefaultStoreId;
        [JsonPropertyName("termsAcceptDate")] public DateTime? TermsAcceptDate;
        [JsonPropertyName("zipcode")] public string ZipCode;
        [JsonPropertyName("isDeleted")] public bool IsDeleted;
        [JsonPropertyName("isdeletedDate")] public DateTime? IsDeletedDate;
        [JsonPropertyName("username")] public string Username;
    }

    public class WishList { public Guid? ListId, CustomerId; public string Code, Name; public DateTime CreateDate, ChangeDate; public List<WishListItem> Items = new(); }
    public class WishListItem { public Guid ItemId; public Guid? ParentItemId, ListId; public string ArticleId; public int Quantity; }

    /// <summary>An order line as the app sends it: article, quantity and chosen services.</summary>
    public class LineIn { public string ArticleId; public int Quantity; public List<ServiceIn> SelectedServices = new(); }
    public class ServiceIn { public string ServiceId; public int Quantity; }

    public class PricedLine
    {
        public ArticleData Article; public int Quantity, Uses; public decimal Unit, Ordinary, Total; public DiscountData Discount;
        public List<(ServiceData Service, int Quantity, decimal Unit)> Services = new();
        public decimal ServicesTotal => Services.Sum(s => s.Unit * s.Quantity);
    }

    public class PriceResult
    {
        public MarketData Market; public List<PricedLine> Lines = new();
        public decimal Items => Lines.Sum(l => l.Ordinary);
        public decimal Discounted => Lines.Sum(l => l.Ordinary - l.Total);
        public decimal Services => Lines.Sum(l => l.ServicesTotal);
        public decimal Total => Items - Discounted + Services;
    }

    public class Order
    {
        public string Id, Token, Status, Language, Username, Name, Email, Phone, DeliveryType, PickupName, PickupPhone; public int MarketId, StoreId;
        public DateTime Created, Ready; public PriceResult Prices; public List<(string Status, DateTime At)> History = new();
    }

    /// <summary>The data file, and the state that requests change (guarded by Gate).</summary>
    public class Shop
    {
        public string SignInUser;
        public List<MarketData> Markets = new(); public List<StoreData> Stores = new(); public List<CategoryData> Categories = new();
        public List<ProductData> Products = new(); public List<ArticleData> Articles = new(); public List<CampaignData> Campaigns = new();
        public List<InterestData> Interests = new(); public List<CarData> Cars = new(); public List<UserData> Users = new();
        public List<CustomerRecord> Customers = new(); public List<StoreboxAccount> StoreboxAccounts = new(); public List<ReceiptData> Receipts = new();

        [JsonIgnore] public readonly object Gate = new();
        [JsonIgnore] public readonly Dictionary<Guid, WishList> WishLists = new();
        [JsonIgnore] public readonly List<Order> Orders = new();
        [JsonIgnore] public readonly List<object> RestockAlerts = new();
        /// <summary>Short-lived links handed out by the server: receipt PDF sessions and add-card frames.</summary>
        [JsonIgnore] public readonly Dictionary<string, string> Links = new();
        /// <summary>Storebox link validations waiting for a code: validation id → (sign-in username, Storebox account id).</summary>
        [JsonIgnore] public readonly Dictionary<string, (string Username, string AccountId)> PendingLinks = new();

        public static readonly JsonSerializerOptions FileOptions = new()
        {
            PropertyNameCaseInsensitive = true, IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true
        };

        public static Shop Load(string path)
        {
            var shop = JsonSerializer.Deserialize<Shop>(File.ReadAllText(path), FileOptions);
            foreach (var c in shop.AllCategories())
                c.Children.ForEach(child => child.Parent = c);
            foreach (var a in shop.Articles)
            {
                a.Product = shop.Product(a.ProductId) ?? throw new InvalidDataException($"Article {a.ArticleId} names unknown product {a.ProductId}");
                a.Product.Articles.Add(a);
            }
            return shop;
        }

        public MarketData Market(int id) => Markets.FirstOrDefault(m => m.Id == id);
        public StoreData Store(int id) => Stores.FirstOrDefault(s => s.StoreId == id);
        public ProductData Product(int id) => Products.FirstOrDefault(p => p.ProductId == id);
        public ArticleData Article(string id) => Articles.FirstOrDefault(a => a.ArticleId == id);
        public CategoryData Category(int id) => AllCategories().FirstOrDefault(c => c.Id == id);
        public UserData User(string username) => Users.FirstOrDefault(u => u.Username == username);
        public CustomerRecord CustomerOf(UserData user) => Customers.FirstOrDefault(c => c.Username == user.Username && !c.IsDeleted);
        public StoreboxAccount Account(string id) => StoreboxAccounts.FirstOrDefault(a => a.UserId == id);

        public IEnumerable<CategoryData> AllCategories()
        {
            var stack = new Stack<CategoryData>(Categories);
            while (stack.Count > 0)
            {
                var c = stack.Pop();
                yield return c;
                c.Children.ForEach(stack.Push);
            }
        }

        /// <summary>The category and its parents, top level first.</summary>
        public List<CategoryData> PathOf(int categoryId)
        {
            var path = new List<CategoryData>();
            for (var c = Category(categoryId); c != null; c = c.Parent)
                path.Insert(0, c);
            return path;
        }

        public bool InCategory(ProductData p, int categoryId) => PathOf(p.CategoryId).Any(c => c.Id == categoryId);

        /// <summary>The product's articles that have a price in the market, main articles first.</summary>
        public static List<ArticleData> Sold(ProductData p, int market) =>
            p.Articles.Where(a => a.Prices.ContainsKey(market)).OrderBy(a => a.IsAccessory).ThenBy(a => a.ArticleId, StringComparer.Ordinal).ToList();

        public IEnumerable<ProductData> ProductsIn(int market) => Products.Where(p => Sold(p, market).Count > 0);

        public static bool IsVirtual(int storeId) => storeId % 100 == 0;

        /// <summary>Stock of an article in a store; a virtual store (market*100) sums the market's stores.</summary>
        public static int StockOf(ArticleData a, int storeId) =>
            IsVirtual(storeId) ? a.Stock.Where(s => s.Key / 100 == storeId / 100).Sum(s => s.Value) : a.Stock.GetValueOrDefault(storeId);

        public static int Indicator(int quantity) => quantity <= 0 ? 0 : quantity < 5 ? 1 : 2;

        public IEnumerable<CarData> CarsWithPart(string articleId) => Cars.Where(c => c.Parts.Contains(articleId));

        public static (TimeSpan Open, TimeSpan Close) ParseHours(string text)
        {
            var parts = (text ?? "00:00-00:00").Split('-');
            return (TimeSpan.Parse(parts[0], CultureInfo.InvariantCulture), TimeSpan.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        /// <summary>Opening hours of a store on a date (the market's special days first); null when closed.</summary>
        public (TimeSpan Open, TimeSpan Close)? HoursOn(StoreData s, DateTime date)
        {
            var special = Market(s.MarketId)?.SpecialDays.FirstOrDefault(d =>
                d.Yearly ? d.Date.Month == date.Month && d.Date.Day == date.Day : d.Date.Date == date.Date);
            var hours = ParseHours(special?.Hours ?? s.Hours.ElementAtOrDefault(((int)date.DayOfWeek + 6) % 7));
            return s.IsOpen && hours.Open != hours.Close ? hours : null;
        }

        /// <summary>
        /// When an order placed now can be picked up: two hours on, within opening hours, else an hour after the next
        /// opening; a day later when a chosen service (assembly) takes time.
        /// </summary>
        public DateTime ReadyTime(StoreData s, DateTime now, PriceResult order)
        {
            if (order.Lines.Any(l => l.Services.Any(x => x.Service.AffectsPickupTime)))
                now = now.AddDays(1);
            for (var day = 0; day < 14; day++)
            {
                var date = now.Date.AddDays(day);
                if (HoursOn(s, date) is not { } hours)
                    continue;
                var ready = day == 0 ? now.AddHours(2) : date + hours.Open + TimeSpan.FromHours(1);
                ready = date + TimeSpan.FromMinutes(Math.Ceiling((ready - date).TotalMinutes / 30) * 30);
                if (ready < date + hours.Open + TimeSpan.FromHours(1))
                    ready = date + hours.Open + TimeSpan.FromHours(1);
                if (ready <= date + hours.Close - TimeSpan.FromMinutes(30))
                    return ready;
            }
            return now.AddDays(14);
        }

        /// <summary>Prices lines in a market: the best discount a line's quantity allows (member prices only for members), plus services.</summary>
        public PriceResult Price(IEnumerable<LineIn> lines, int marketId, bool member)
        {
            var result = new PriceResult { Market = Market(marketId) };
            foreach (var line in lines ?? Enumerable.Empty<LineIn>())
            {
                var a = Article(line?.ArticleId);
                if (a == null || line.Quantity <= 0 || !a.Prices.TryGetValue(marketId, out var unit))
                    continue;
                var priced = new PricedLine { Article = a, Quantity = line.Quantity, Unit = unit, Ordinary = unit * line.Quantity, Total = unit * line.Quantity };
                foreach (var d in a.Discounts.Where(d => (member || !d.Member) && d.Quantity > 0 && d.Quantity <= line.Quantity && d.Prices.ContainsKey(marketId)))
                {
                    var uses = line.Quantity / d.Quantity;
                    var total = uses * d.Prices[marketId] + (line.Quantity - uses * d.Quantity) * unit;
                    if (total < priced.Total)
                    {
                        priced.Total = total; priced.Discount = d; priced.Uses = uses;
                    }
                }
                foreach (var s in line.SelectedServices ?? new())
                {
                    var service = a.Services.FirstOrDefault(x => x.ServiceId == s?.ServiceId);
                    if (service != null && s.Quantity > 0 && service.Prices.TryGetValue(marketId, out var price))
                        priced.Services.Add((service, s.Quantity, price));
                }
                result.Lines.Add(priced);
            }
            return result;
        }

        public static decimal ExVat(decimal amount, MarketData m) => Math.Round(amount / (1 + (m?.Vat ?? 25m) / 100m), 2);

        public static string Money(decimal amount, MarketData m) =>
            amount.ToString("N2", CultureInfo.GetCultureInfo(m?.Culture ?? "sv-SE")) + " " + (m?.Symbol ?? "kr");

        public static string DayName(DayOfWeek day, string lang)
        {
            try
            {
                return CultureInfo.GetCultureInfo(lang == "en" ? "en-GB" : lang).DateTimeFormat.GetDayName(day);
            }
            catch (CultureNotFoundException)
            {
                return day.ToString();
            }
        }
    }
}
