// Stand-in of the shop's catalogue servers: stores, app content, categories, products, articles, search, documents,
// stock and shelf locations, prices, list PDFs, images, car parts, and the plain web pages that the app opens in a
// browser. Every answer is made from the data file and the request (see Program.cs for the path layout).
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Brasavia.Stub.Server
{
    public static class CatalogApi
    {
        class ListFilter
        {
            public bool? IsNew, IsTested, IsPriceReduced, ShouldShowOnlyAvailableProductsForSelectedStore;
            public List<string> Sort; public List<FilterProp> FilterProperties;
        }

        class FilterProp { public int PropertyId; public string Name, Unit; public List<string> Values; }
        class PdfRequest { public int? StoreId; public string Language; public int Market; public bool IsMyBrasaviaCustomer; public List<PdfRow> ShoppingListRows; }
        class PdfRow { public string ArticleNumber; public int Amount; }

        static string Img(HttpContext ctx, string file) => $"{Http.Base(ctx)}/productimages/v1/Image/app/imagebyfilename/{file}";

        public static void Map(WebApplication app, Shop shop, Identity identity)
        {
            // Stores and the app's store page (a virtual store id answers as the market's web shop).
            app.MapGet("/stores/v1/stores/{market:int}/{lang}", (HttpContext ctx, int market, string lang) =>
                Results.Json(shop.Stores.Where(s => s.MarketId == market).OrderBy(s => s.Name).Select(s => StoreJson(shop, s, lang, ctx, false)).ToList()));
            app.MapGet("/stores/v1/stores/store/{storeId:int}/{lang}", (HttpContext ctx, int storeId, string lang) =>
                shop.Store(storeId) is { } s ? Results.Json(StoreJson(shop, s, lang, ctx, false)) : Results.NotFound());

            var content = app.MapGroup("/mobileappcontent");
            content.MapGet("/v1/Store/store/{market:int}/{lang}/{storeId:int}", (HttpContext ctx, int market, string lang, int storeId) =>
            {
                var m = shop.Market(market);
                var s = m != null && storeId == market * 100 ? WebShop(m, lang) : shop.Store(storeId);
                return s == null || s.MarketId != market ? Results.NotFound() : Results.Json(StoreJson(shop, s, lang, ctx, true));
            });
            content.MapGet("/v1/Content/usercontent/{market:int}/{lang}", (HttpContext ctx, int market, string lang) =>
                shop.Market(market) is not { } m ? Results.NotFound() : Results.Json(new
                {
                    StartDate = m.ContentStart, MarketId = m.Id, LanguageId = lang, HomeBackgroundUrl = Img(ctx, $"home_{m.Id}.png"),
                    HomeWelcomeText = m.Welcome.In(lang), HomeWelcomeTextLoggedIn = m.WelcomeSignedIn.In(lang)
                }));
            content.MapGet("/v1/content/limitations/{market:int}/{lang}", (int market, string lang) => Results.Json(new
            {
                Limitations = (shop.Market(market)?.Limitations ?? new()).Select(l => new
                {
                    l.Identifier, l.IsWarning, l.IsBlocked, FriendlyTitle = l.Title.In(lang), FriendlyText = l.Text.In(lang), l.MinimumVersion
                }).ToList()
            }));

            // Products and campaigns.
            content.MapGet("/v1/Product/product/{productId:int}/{lang}/{market:int}", (HttpContext ctx, int productId, string lang, int market) =>
            {
                var p = shop.Product(productId);
                return p == null || Shop.Sold(p, market).Count == 0 ? Results.NotFound() : Results.Json(ProductJson(shop, p, lang, market, ctx));
            });
            content.MapGet("/v1/Product/incategory/{categoryId:int}/{lang}/{market:int}",
                (int categoryId, string lang, int market, int? offset, int? numberOfRows, int? storeId, string filter) =>
                    ProductsInCategory(shop, categoryId, lang, market, offset ?? 0, numberOfRows ?? 20, storeId ?? market * 100, filter));
            content.MapGet("/v1/Product/productimages/{productId:int}/{market:int}", (int productId, int market) =>
                shop.Product(productId) is { } p ? Results.Json(Shop.Sold(p, market).Select(a => ImageFiles(a)).ToList()) : Results.NotFound());
            content.MapGet("/v1/campaign/clearance/{market:int}/{lang}", (HttpContext ctx, int market, string lang) => Results.Json(shop.Campaigns
                .Where(c => c.MarketId == market && (c.Expire == null || c.Expire > DateTime.Now))
                .OrderByDescending(c => c.Created)
                .Select(c => new
                {
                    c.EpiId, LanguageName = LanguageName(lang), c.MarketId, LanguageId = lang, Name = c.Name.In(lang), Header = c.Header.In(lang),
                    Description = c.Description.In(lang), AppName = (string)null, AppHeader = (string)null, AppDescription = (string)null,
                    CreatedDate = c.Created, ExpireDate = c.Expire, Image = Img(ctx, $"campaign_{c.EpiId}.png"), ReadMoreUrl = c.ReadMore ? $"{Http.Base(ctx)}/web/campaign/{c.EpiId}" : null
                }).ToList()));

            // Category tree.
            app.MapGet("/categories/v1/Category/tree/{lang}/{market:int}/{all}", (string lang, int market) =>
                Results.Json(shop.Categories.Select(c => CategoryJson(shop, c, lang, market)).ToList()));

            // Search and one product for the car-part list.
            app.MapGet("/find/v3/app/typeahead/{storeId:int}/{lang}/{**query}", (HttpContext ctx, int storeId, string lang, string query) =>
                Results.Json(Search(shop, ctx.Request.Query, storeId, lang, query ?? "")));
            app.MapGet("/find/v1/web/products/{storeId:int}/{lang}/{productId:int}", (int storeId, string lang, int productId) =>
            {
                var p = shop.Product(productId);
                var found = p != null && Shop.Sold(p, storeId / 100).Count > 0;
                return Results.Json(new { Documents = found ? new[] { SearchDocument(shop, p, lang, storeId, true) } : Array.Empty<object>() });
            });

            // Articles.
            app.MapGet("/articles/v1/Article/{articleId}/{lang}/{market:int}", (string articleId, string lang, int market) =>
                shop.Article(articleId) is { } a && a.Prices.ContainsKey(market) ? Results.Json(ArticleJson(shop, a, lang, market)) : Results.NotFound());
            app.MapPost("/articles/v2/Article/articles/{lang}/{market:int}", async (HttpRequest request, string lang, int market) =>
                Results.Json((await Http.ReadIds(request)).Select(shop.Article).Where(a => a != null && a.Prices.ContainsKey(market))
                    .Select(a => ArticleJson(shop, a, lang, market)).ToList()));

            // Documents.
            app.MapGet("/docs/v2/documents/list/app/article/{lang}/{market:int}/{articleId}", (string lang, int market, string articleId) =>
                Results.Json((shop.Article(articleId)?.Product.Documents ?? new()).Select((d, i) => new
                {
                    doctypename = d.Type, entitytreeitemid = d.Guid, filename = d.File, description = d.Description.In(lang), meta = d.File, orderval = i
                }).ToList()));
            app.MapGet("/docs/v2/documents/file/{lang}/{guid:guid}", (string lang, Guid guid) =>
            {
                var p = shop.Products.FirstOrDefault(x => x.Documents.Any(d => d.Guid == guid));
                if (p == null)
                    return Results.NotFound();
                var doc = p.Documents.First(d => d.Guid == guid);
                return Http.Pdf($"{doc.Description.In(lang)}: {p.Name.In(lang)}", new[] { doc.File, p.Description.In(lang) });
            });

            // Stock and shelf locations: bodies are JSON strings of comma-joined ids.
            app.MapPost("/stock/v1/stock/products", async (HttpRequest r) => Results.Json(ProductStock(shop, await Http.ReadIds(r), null)));
            app.MapPost("/stock/v1/stock/products/{storeId:int}", async (HttpRequest r, int storeId) =>
                shop.Store(storeId) is { } s ? Results.Json(ProductStock(shop, await Http.ReadIds(r), s)) : Results.NotFound());
            app.MapPost("/stock/v1/stock", async (HttpRequest r) => Results.Json(ArticleStock(shop, await Http.ReadIds(r), null)));
            app.MapPost("/stock/v1/stock/{storeId:int}", async (HttpRequest r, int storeId) =>
                shop.Store(storeId) is { } s ? Results.Json(ArticleStock(shop, await Http.ReadIds(r), s)) : Results.NotFound());
            app.MapPost("/shelflocation/v1/ShelfLocation/products/{storeId:int}", async (HttpRequest r, int storeId) =>
            {
                if (shop.Store(storeId) is not { } s)
                    return Results.NotFound();
                var ids = await Http.ReadIds(r);
                return Results.Json(ids.Select(id => int.TryParse(id, out var n) ? shop.Product(n) : null)
                    .Where(p => p != null && Shop.Sold(p, s.MarketId).Count > 0)
                    .Select(p => new { storeId = s.StoreId, ProductId = p.ProductId, location = Shop.Sold(p, s.MarketId)[0].Shelf }).ToList());
            });
            app.MapPost("/shelflocation/v1/ShelfLocation/{storeId:int}", async (HttpRequest r, int storeId) => ArticleShelves(shop, await Http.ReadIds(r), storeId, false));
            app.MapPost("/shelflocation/v2/ShelfLocation/{storeId:int}", async (HttpRequest r, int storeId) => ArticleShelves(shop, await Http.ReadIds(r), storeId, true));

            // Prices of a list and the list as PDF.
            app.MapPost("/price/v1/price/shoppinglist/{lang}/{market:int}", async (HttpRequest r, string lang, int market) =>
            {
                var body = await r.ReadFromJsonAsync<Dictionary<string, int>>();
                var lines = body.Select(kv => new LineIn { ArticleId = kv.Key, Quantity = kv.Value });
                return shop.Market(market) == null ? Results.NotFound() : Results.Json(PriceJson(shop.Price(lines, market, false), lang));
            });
            app.MapPost("/price/v2/price/shoppinglist/{lang}/{market:int}", async (HttpContext ctx, string lang, int market) =>
            {
                var user = identity.UserOf(ctx);
                if (user == null && Identity.SendsBearer(ctx))
                    return Identity.Unauthorized(ctx);
                var lines = await ctx.Request.ReadFromJsonAsync<List<LineIn>>();
                bool member;
                lock (shop.Gate)
                    member = user != null && shop.CustomerOf(user) != null;
                return shop.Market(market) == null ? Results.NotFound() : Results.Json(PriceJson(shop.Price(lines, market, member), lang));
            });
            app.MapPost("/pdf/v1/shoppinglist/pdf", async (HttpRequest r) =>
            {
                var list = await r.ReadFromJsonAsync<PdfRequest>();
                var m = shop.Market(list?.Market ?? 0);
                if (m == null || list.ShoppingListRows == null)
                    return Results.BadRequest();
                var store = list.StoreId is int id ? shop.Store(id) : null;
                var priced = shop.Price(list.ShoppingListRows.Select(x => new LineIn { ArticleId = x.ArticleNumber, Quantity = x.Amount }), m.Id, list.IsMyBrasaviaCustomer);
                var lines = priced.Lines.Select(l => $"{l.Quantity} x {l.Article.Name.In(list.Language)} ({l.Article.ArticleId})  {Shop.Money(l.Total, m)}"
                    + (store == null ? "" : $"  [{l.Article.Shelf}, {Shop.StockOf(l.Article, store.StoreId)} in stock]")).ToList();
                lines.Add($"Total: {Shop.Money(priced.Total, m)}");
                return Http.Pdf(store == null ? m.WebShop.In(list.Language) : store.Name, lines);
            });

            // Images: file images, product/article/energy images, barcodes and QR codes.
            var images = app.MapGroup("/productimages/v1/Image");
            images.MapGet("/app/imagebyfilename/{**file}", (string file, int? width, int? height) => Http.Picture(file, width ?? 300, height ?? 300));
            images.MapGet("/app/{type}/{size}/{id}/{market:int}", (string type, string size, string id, int market) =>
            {
                var known = type.ToLowerInvariant() switch
                {
                    "product" => int.TryParse(id, out var n) && shop.Product(n) != null,
                    "article" => shop.Article(id) != null,
                    "energy" => shop.Article(id)?.Product.Documents.Any(d => d.Type == "EnergyDeclaration") == true,
                    _ => false
                };
                var px = size.ToLowerInvariant() switch { "small" => 100, "medium" => 300, "large" => 600, "xlarge" => 1000, _ => 0 };
                return known && px > 0 ? Http.Picture($"{type}/{id}", px, px) : Results.NotFound();
            });
            images.MapGet("/barcode/code128/{**content}", (string content, int? width, int? height) => Http.Bars(content, width ?? 600, height ?? 90, false));
            images.MapGet("/barcode/qr/{**content}", (string content, int? width, int? height) => Http.Bars(content, width ?? 150, height ?? 150, true));

            MapCars(app, shop);
            MapWeb(app, shop);
        }

        static StoreData WebShop(MarketData m, string lang) => new()
        {
            StoreId = m.Id * 100, Name = m.WebShop.In(lang), Address = "", ZipCode = "", City = "", IsOpen = true,
            Hours = Enumerable.Repeat("00:00-23:59", 7).ToList(), Description = m.Welcome
        };

        static Dictionary<string, object> StoreJson(Shop shop, StoreData s, string lang, HttpContext ctx, bool appContent)
        {
            string T(TimeSpan t) => t.ToString(@"hh\:mm\:ss");
            var week = s.Hours.Select((h, i) =>
            {
                var (open, close) = Shop.ParseHours(h);
                var day = (DayOfWeek)((i + 1) % 7);
                return new { day = (int)day, openingTime = T(open), closingTime = T(close), name = Shop.DayName(day, lang), Index = i };
            }).ToList();
            var special = (shop.Market(s.MarketId)?.SpecialDays ?? new()).Select((d, i) =>
            {
                var (open, close) = Shop.ParseHours(d.Hours);
                return new { StoreId = s.StoreId, Date = d.Date, IsYearlyReoccuring = d.Yearly, openingTime = T(open), closingTime = T(close), name = d.Name.In(lang), Index = i };
            }).ToList();
            var today = shop.HoursOn(s, DateTime.Today);
            var json = new Dictionary<string, object>
            {
                ["StoreId"] = s.StoreId, ["Name"] = s.Name, ["Address"] = s.Address, ["ZipCode"] = s.ZipCode, ["City"] = s.City,
                ["Country"] = shop.Market(s.MarketId)?.Name, ["CountryRegion"] = s.Region, ["Phone"] = s.Phone,
                ["Email"] = $"store{s.StoreId}@shop.example", ["MarketId"] = s.MarketId, ["LanguageId"] = lang,
                ["OpenDate"] = new DateTime(2001, 1, 1), ["CloseDate"] = new DateTime(2099, 12, 31),
                ["GPS"] = s.Gps, ["GPSDecimal"] = s.Gps, ["IsOpen"] = s.IsOpen, ["HasCafe"] = s.HasCafe, ["HasPayAndCollect"] = s.HasPayAndCollect,
                ["HasPayAndCollectDriveIn"] = s.HasPayAndCollectDriveIn, ["HasSelfCheckout"] = s.HasSelfCheckout,
                ["OpeningHours"] = new { storeOpeningHoursWeekDays = week, storeOpeningHoursSpecialDays = special },
                ["TodaysOpeningHoursFriendly"] = today is { } h ? $"{h.Open:hh\\.mm} - {h.Close:hh\\.mm}" : null,
                ["WebsiteUrl"] = $"{Http.Base(ctx)}/web/store/{s.StoreId}"
            };
            if (appContent)
            {
                json["AppDescription"] = s.Description.In(lang);
                json["WebDescription"] = s.Description.In(lang);
                json["Image"] = Img(ctx, $"store_{s.StoreId}.png");
                json["InspirationImages"] = new[] { Img(ctx, $"store_{s.StoreId}_1.png"), Img(ctx, $"store_{s.StoreId}_2.png") };
                json["CafeIntro"] = s.HasCafe ? s.CafeIntro.In(lang) : null;
                json["CafeImages"] = s.HasCafe ? new[] { Img(ctx, $"cafe_{s.StoreId}.png") } : Array.Empty<string>();
            }
            return json;
        }

        static object CategoryJson(Shop shop, CategoryData c, string lang, int market) => new
        {
            CategoryId = c.Id,
            Name = c.Name.In(lang),
            HaveArticles = shop.ProductsIn(market).Any(p => p.CategoryId == c.Id) ? 1 : 0,
            SubCategories = c.Children.Count == 0 ? null : c.Children.Select(x => CategoryJson(shop, x, lang, market)).ToList()
        };

        static string LanguageName(string lang)
        {
            try
            {
                return CultureInfo.GetCultureInfo(lang).NativeName;
            }
            catch (CultureNotFoundException)
            {
                return lang;
            }
        }

        static List<ArticleData> MainArticles(List<ArticleData> sold) => sold.Any(a => !a.IsAccessory) ? sold.Where(a => !a.IsAccessory).ToList() : sold;

        static bool Reduced(ProductData p, int market) => MainArticles(Shop.Sold(p, market)).Any(a => a.PreviousPrices.ContainsKey(market));

        static bool HasMemberDiscount(ArticleData a, int market) => a.Discounts.Any(d => d.Member && d.Prices.ContainsKey(market));

        static List<object> Discounts(ArticleData a, string lang, int market) => a.Discounts.Where(d => !d.Member && d.Prices.ContainsKey(market))
            .Select(d => (object)new { d.DiscountId, d.Quantity, Price = d.Prices[market], a.ArticleId, Name = d.Name.In(lang), Description = d.Name.In(lang) }).ToList();

        static object ImageFiles(ArticleData a) => new
        {
            a.ArticleId, SmallImageFile = $"{a.ArticleId}_s.png", MediumImageFile = $"{a.ArticleId}_m.png", LargeImageFile = $"{a.ArticleId}_l.png", XLargeImageFile = $"{a.ArticleId}_xl.png"
        };

        /// <summary>ProductDto fields shared by the product page and the product lists.</summary>
        static Dictionary<string, object> ProductBase(Shop shop, ProductData p, string lang, int market)
        {
            var sold = Shop.Sold(p, market);
            var main = MainArticles(sold);
            var prices = main.Select(a => a.Prices[market]).ToList();
            return new Dictionary<string, object>
            {
                ["ProductId"] = p.ProductId, ["Name"] = p.Name.In(lang), ["Description"] = $"<span>{Http.Esc(p.Description.In(lang))}</span>",
                ["DescriptionShort"] = p.Description.In(lang), ["BestPrice"] = prices.Min(), ["IsFromPrice"] = prices.Distinct().Count() > 1,
                ["News"] = p.IsNew, ["IsLorderen"] = sold.Any(a => shop.CarsWithPart(a.ArticleId).Any(c => c.MarketId == market)), ["IsDMPLorderen"] = null,
                ["HasTestedArticle"] = p.IsTested, ["BestWarranty"] = sold.Max(a => a.Warranty),
                ["IsMultiPrice"] = main.Any(a => Discounts(a, lang, market).Count > 0), ["IsPriceReduced"] = Reduced(p, market),
                ["WebHeadingOne"] = null, ["WebHeadingTitle"] = null, ["CarIds"] = null, ["IsSingleArticle"] = main.Count == 1, ["FirstChild"] = main[0].ArticleId,
                ["Properties"] = Properties(p, lang), ["Badges"] = p.Badges.Select(b => new { b.BadgeId, b.Name, b.Priority }).ToList(),
                ["Images"] = sold.Select(ImageFiles).ToList()
            };
        }

        static List<object> Properties(ProductData p, string lang) => p.Properties.Select((x, i) => (object)new
        {
            x.PropertyId, Name = x.Name.In(lang), Value = x.Value.In(lang), Unit = (string)null, AdditionalFreetextValue = (string)null,
            SortOrder = i, HeaderIdentifier = (string)null, IsHeader = false
        }).ToList();

        static Dictionary<string, object> ListProductJson(Shop shop, ProductData p, string lang, int market)
        {
            var json = ProductBase(shop, p, lang, market);
            var sold = Shop.Sold(p, market);
            var main = MainArticles(sold);
            json["PreviousBestPrice"] = main.Where(a => a.PreviousPrices.ContainsKey(market)).Select(a => (decimal?)a.PreviousPrices[market]).Max();
            json["Discounts"] = main.SelectMany(a => Discounts(a, lang, market)).ToList();
            json["ArticleCount"] = main.Count;
            json["AccessoryCount"] = sold.Count(a => a.IsAccessory);
            return json;
        }

        static Dictionary<string, object> ProductJson(Shop shop, ProductData p, string lang, int market, HttpContext ctx)
        {
            var json = ProductBase(shop, p, lang, market);
            var top = shop.PathOf(p.CategoryId)[0].Id;
            json["Articles"] = Shop.Sold(p, market).Select(a => ArticleJson(shop, a, lang, market)).ToList();
            json["RecommendedProducts"] = shop.ProductsIn(market).Where(x => x != p && x.CategoryId == p.CategoryId)
                .Select(x => ArticleJson(shop, MainArticles(Shop.Sold(x, market))[0], lang, market)).Take(4).ToList();
            json["RelatedProducts"] = shop.ProductsIn(market).Where(x => x != p && shop.InCategory(x, top))
                .Select(x => ListProductJson(shop, x, lang, market)).Take(4).ToList();
            json["CategoryPath"] = shop.PathOf(p.CategoryId).Select(c => new { CategoryId = c.Id, Name = c.Name.In(lang), HaveArticles = c.Id == p.CategoryId ? 1 : 0, SubCategories = (object)null }).ToList();
            json["TestInformation"] = p.TestText == null ? null : new
            {
                Title = p.TestText.In(lang), Description = p.Name.In(lang), LinkText = p.TestText.In(lang), LinkUrl = $"{Http.Base(ctx)}/web/redirect/productrelative/{market}/{lang}/{p.ProductId}"
            };
            return json;
        }

        static object ArticleJson(Shop shop, ArticleData a, string lang, int market)
        {
            var p = a.Product;
            var m = shop.Market(market);
            var price = a.Prices[market];
            decimal? previous = a.PreviousPrices.TryGetValue(market, out var pp) ? pp : null;
            var cars = shop.CarsWithPart(a.ArticleId).Where(c => c.MarketId == market).ToList();
            var path = shop.PathOf(p.CategoryId);
            return new
            {
                a.ArticleId, LanguageId = lang, Name = a.Name.In(lang), Price = price, PriceExVat = Shop.ExVat(price, m), PreviousPrice = previous,
                IsPriceReduced = previous != null, MarketId = market, IsLorderen = cars.Count > 0, a.Warranty, Grouping = path.Last().Name.In(lang),
                Status = "ACTIVE", IsLorderenUniversal = false, a.DangerousGoods, a.Weight, Height = (decimal?)null, Width = (decimal?)null, Depth = (decimal?)null,
                a.IsAccessory, SpecialDelivery = false, NotToBeSoldInWebShop = false, News = p.IsNew, Tested = p.IsTested, IsFrostSensitive = false,
                UnitPrice = (decimal?)null, Unit = (string)null, a.ProductId, Discounts = Discounts(a, lang, market),
                Badges = p.Badges.Select(b => new { b.BadgeId, b.Name, b.Priority }).ToList(),
                Services = a.Services.Where(s => s.Prices.ContainsKey(market)).Select(s => new
                {
                    s.ServiceId, Name = s.Name.In(lang), Description = s.Description.In(lang) ?? s.Name.In(lang), Price = s.Prices[market],
                    PriceExVAT = Shop.ExVat(s.Prices[market], m), VAT = s.Prices[market] - Shop.ExVat(s.Prices[market], m),
                    s.AffectsPickupTime, ServiceCanBeCombined = false
                }).ToList(),
                HasService = a.Services.Any(s => s.Prices.ContainsKey(market)), RankingScore = a.Stock.Where(s => s.Key / 100 == market).Sum(s => s.Value),
                Description = p.Description.In(lang),
                Models = cars.Count == 0 ? null : cars.GroupBy(c => c.Manufacturer).ToDictionary(g => g.Key, g => g.Select(c => c.ModelName).Distinct().ToList()),
                ChemicalClassification = a.Chemical == null ? null : new[]
                {
                    new
                    {
                        a.Chemical.Type, SignalWord = a.Chemical.SignalWord.In(lang), a.Chemical.Images,
                        Phrases = a.Chemical.Phrases.Select(x => new { a.ArticleId, PhraseType = x.Type, x.Code, Description = x.Text.In(lang), LanguageId = lang, ProductType = "Mixture" }).ToList()
                    }
                },
                Vat = m?.Vat, IsAssemblyRequiredByPersonnel = false, HasMyBrasaviaDiscount = HasMemberDiscount(a, market),
                CategoryHierarchy = string.Join("/", path.Select(c => c.Name.In(lang))), HasMaxQuantity = a.MaxQuantity > 0, a.MaxQuantity,
                Properties = Properties(p, lang)
            };
        }

        static IResult ProductsInCategory(Shop shop, int categoryId, string lang, int market, int offset, int rows, int storeId, string filterJson)
        {
            if (shop.Category(categoryId) == null)
                return Results.NotFound();
            ListFilter filter;
            try
            {
                filter = string.IsNullOrEmpty(filterJson) ? new ListFilter() : System.Text.Json.JsonSerializer.Deserialize<ListFilter>(filterJson, Shop.FileOptions);
            }
            catch (System.Text.Json.JsonException)
            {
                return Results.BadRequest();
            }
            var inCategory = shop.ProductsIn(market).Where(p => shop.InCategory(p, categoryId)).ToList();
            var items = inCategory.AsEnumerable();
            if (filter.IsNew == true)
                items = items.Where(p => p.IsNew);
            if (filter.IsTested == true)
                items = items.Where(p => p.IsTested);
            if (filter.IsPriceReduced == true)
                items = items.Where(p => Reduced(p, market));
            if (filter.ShouldShowOnlyAvailableProductsForSelectedStore == true)
                items = items.Where(p => Shop.Sold(p, market).Sum(a => Shop.StockOf(a, storeId)) > 0);
            foreach (var fp in (filter.FilterProperties ?? new()).Where(x => x.Values?.Count > 0))
                items = items.Where(p => p.Properties.Any(x => x.PropertyId == fp.PropertyId && fp.Values.Contains(x.Value.In(lang))));
            decimal Best(ProductData p) => MainArticles(Shop.Sold(p, market)).Min(a => a.Prices[market]);
            items = filter.Sort?.FirstOrDefault() switch
            {
                "SORT_PRICE_ASC" => items.OrderBy(Best),
                "SORT_PRICE_DESC" => items.OrderByDescending(Best),
                "SORT_NAME_ASC" => items.OrderBy(p => p.Name.In(lang)),
                "SORT_LOCATION" => items.OrderBy(p => MainArticles(Shop.Sold(p, market))[0].Shelf),
                _ => items.OrderByDescending(p => p.IsNew).ThenByDescending(p => Shop.Sold(p, market).Sum(a => Shop.StockOf(a, storeId)))
            };
            var list = items.ToList();
            return Results.Json(new
            {
                Result = list.Skip(Math.Max(offset, 0)).Take(Math.Max(rows, 0)).Select(p => ListProductJson(shop, p, lang, market)).ToList(),
                Total = list.Count,
                Filter = new
                {
                    filter.IsNew, filter.IsTested, filter.IsPriceReduced, filter.ShouldShowOnlyAvailableProductsForSelectedStore,
                    Sort = filter.Sort ?? new List<string> { "SORT_RECOMMENDED" },
                    FilterProperties = inCategory.SelectMany(p => p.Properties).GroupBy(x => x.PropertyId).Select(g => new
                    {
                        PropertyId = g.Key, Name = g.First().Name.In(lang), Unit = (string)null,
                        Values = g.Select(x => x.Value.In(lang)).Distinct().OrderBy(v => v).ToList()
                    }).ToList()
                }
            });
        }

        static bool Matches(ProductData p, string word, string lang) =>
            p.Name.In(lang).Contains(word, StringComparison.OrdinalIgnoreCase)
            || p.Keywords.Any(k => k.Contains(word, StringComparison.OrdinalIgnoreCase))
            || p.ProductId.ToString() == word
            || p.Articles.Any(a => a.ArticleId.Contains(word, StringComparison.OrdinalIgnoreCase) || a.Name.In(lang).Contains(word, StringComparison.OrdinalIgnoreCase));

        static object Search(Shop shop, IQueryCollection q, int storeId, string lang, string query)
        {
            bool Flag(string name) => bool.TryParse(q[name], out var b) && b;
            List<int> Ids(string name) => q[name].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(x => int.TryParse(x, out var i) ? i : -1).ToList();
            var market = storeId / 100;
            var words = query.ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var cats = Ids("cats");
            var campaigns = Ids("clearanceIds");
            var hits = shop.ProductsIn(market).Where(p => words.All(w => Matches(p, w, lang)));
            if (campaigns.Count > 0)
                hits = hits.Where(p => p.Campaigns.Intersect(campaigns).Any());
            if (Flag("isInStock"))
                hits = hits.Where(p => Shop.Sold(p, market).Sum(a => Shop.StockOf(a, storeId)) > 0);
            // The facets count what choosing a category or an "others" value would give.
            var basis = hits.ToList();
            if (cats.Count > 0)
                hits = hits.Where(p => cats.Any(c => shop.InCategory(p, c)));
            if (Flag("isNew"))
                hits = hits.Where(p => p.IsNew);
            if (Flag("isTested"))
                hits = hits.Where(p => p.IsTested);
            if (Flag("isReducedPrice"))
                hits = hits.Where(p => Reduced(p, market));
            if (Flag("isMyBrasaviaDiscount"))
                hits = hits.Where(p => Shop.Sold(p, market).Any(a => HasMemberDiscount(a, market)));
            // sortby name, price or location (sortdir asc or desc); otherwise by relevance: name matches first.
            Func<ProductData, object> key = q["sortby"].ToString() switch
            {
                "name" => p => p.Name.In(lang),
                "price" => p => MainArticles(Shop.Sold(p, market)).Min(a => a.Prices[market]),
                "location" => p => MainArticles(Shop.Sold(p, market))[0].Shelf,
                _ => null
            };
            var list = (key == null ? hits.OrderByDescending(p => words.Count(w => p.Name.In(lang).Contains(w, StringComparison.OrdinalIgnoreCase)))
                : q["sortdir"] == "desc" ? hits.OrderByDescending(key) : hits.OrderBy(key)).ToList();
            var skip = int.TryParse(q["skip"], out var s) ? Math.Max(s, 0) : 0;
            var take = int.TryParse(q["take"], out var t) && t > 0 ? t : 20;
            var last = words.LastOrDefault();
            object Category(int id)
            {
                var path = shop.PathOf(id);
                var parent = path.Count > 1 ? path[^2] : null;
                return new { Id = id, Name = path.Last().Name.In(lang), ParentId = parent?.Id ?? 0, ParentName = parent?.Name.In(lang), MasterCategoryId = path[0].Id };
            }
            object Bucket(string name, int hits) => new { value = name, name, totalHits = hits, hits = (object)null, attributes = (object)null, _maxScore = 0.0 };
            return new
            {
                SearchServer = "stand-in", ElapsedMillisecondsSearchService = 0, ElapsedMillisecondsSearchEngine = 0,
                TotalNumberOfHits = list.Count, TotalNumberOfLorderenHits = list.Count(p => p.Articles.Any(a => shop.CarsWithPart(a.ArticleId).Any(c => c.MarketId == market))),
                Documents = list.Skip(skip).Take(take).Select(p => SearchDocument(shop, p, lang, storeId)).ToList(),
                LorderenDocuments = (object)null,
                Suggestions = last == null ? new List<string>() : shop.ProductsIn(market).SelectMany(p => p.Keywords.Concat(p.Name.In(lang).ToLowerInvariant().Split(' ')))
                    .Where(k => k.StartsWith(last, StringComparison.OrdinalIgnoreCase) && k != last).Distinct().OrderBy(k => k).Take(5).ToList(),
                Categories = list.Select(p => p.CategoryId).Distinct().Select(Category).ToList(),
                Tree = (object)null,
                Facets = new object[]
                {
                    new
                    {
                        attributeName = "categories",
                        values = basis.GroupBy(p => p.CategoryId).Select(g => new
                        {
                            value = g.Key.ToString(), name = shop.Category(g.Key).Name.In(lang), totalHits = g.Count(), hits = (object)null,
                            attributes = new { categoryId = g.Key, masterCategoryId = shop.PathOf(g.Key)[0].Id }, _maxScore = 0.0
                        }).ToList()
                    },
                    new
                    {
                        attributeName = "others",
                        values = new[]
                        {
                            Bucket("New", basis.Count(p => p.IsNew)), Bucket("Tested", basis.Count(p => p.IsTested)),
                            Bucket("ReducedPrice", basis.Count(p => Reduced(p, market)))
                        }
                    }
                }
            };
        }

        /// <summary>
        /// A search hit; with web set, the "Document" of the web product route, which has prices as text
        /// and the articles as ids, names and ArticleData.
        /// </summary>
        static Dictionary<string, object> SearchDocument(Shop shop, ProductData p, string lang, int storeId, bool web = false)
        {
            var market = storeId / 100;
            var m = shop.Market(market);
            var sold = Shop.Sold(p, market);
            var main = MainArticles(sold);
            var path = shop.PathOf(p.CategoryId);
            var best = main.Min(a => a.Prices[market]);
            decimal? previous = main.Count == 1 && main[0].PreviousPrices.TryGetValue(market, out var pp) ? pp : null;
            var cars = sold.SelectMany(a => shop.CarsWithPart(a.ArticleId)).Where(c => c.MarketId == market).Distinct().ToList();
            var doc = new Dictionary<string, object>
            {
                ["Id"] = p.ProductId, ["ParentId"] = path.Count > 1 ? path[^2].Id : 0, ["MasterCategoryId"] = path[0].Id, ["CategoryId"] = p.CategoryId,
                ["IsLorderen"] = cars.Count > 0, ["IsLorderenUniversal"] = false, ["Name"] = p.Name.In(lang), ["AreaName"] = path[0].Name.In(lang),
                ["CategoryName"] = path.Last().Name.In(lang), ["GroupingName"] = path.Last().Name.In(lang),
                ["IsFromPrice"] = main.Select(a => a.Prices[market]).Distinct().Count() > 1, ["IsMultiPrice"] = main.Any(a => Discounts(a, lang, market).Count > 0),
                ["Keywords"] = p.Keywords, ["Description"] = p.Description.In(lang), ["DescriptionShort"] = p.Description.In(lang),
                ["IsReducedPrice"] = Reduced(p, market), ["IsTested"] = p.IsTested, ["IsSingleArticle"] = main.Count == 1,
                ["StockIndicator"] = Shop.Indicator(sold.Sum(a => Shop.StockOf(a, storeId))), ["LocationInStore"] = Shop.IsVirtual(storeId) ? null : main[0].Shelf,
                ["Store"] = storeId.ToString(), ["Warranty"] = sold.Max(a => a.Warranty), ["PriceRaw"] = best, ["Price"] = best,
                ["Currency"] = m?.Currency, ["CurrencySymbol"] = m?.Symbol, ["IsNew"] = p.IsNew, ["IsPhasedOut"] = false, ["Status"] = "ACTIVE",
                ["LorderenBrands"] = cars.Count == 0 ? null : cars.Select(c => c.Manufacturer).Distinct().ToArray(),
                ["LorderenModels"] = cars.Count == 0 ? null : cars.Select(c => c.ModelName).Distinct().ToArray(),
                ["LorderenIds"] = cars.Count == 0 ? null : cars.Select(c => c.VariantId).ToArray(),
                ["Badges"] = p.Badges.Select(b => new { b.BadgeId, b.Name, b.Priority }).ToList(), ["GrandparentId"] = path[0].Id,
                ["GrandparentName"] = path[0].Name.In(lang), ["PreviousPriceRaw"] = previous, ["PreviousPrice"] = previous?.ToString("0.00", CultureInfo.InvariantCulture),
                ["Discounts"] = main.SelectMany(a => Discounts(a, lang, market)).ToList(),
                ["Articles"] = sold.Select(a => new { a.ArticleId, Name = a.Name.In(lang), a.IsAccessory }).ToList(),
                ["Images"] = sold.Select(ImageFiles).ToList(), ["FirstArticleChild"] = main[0].ArticleId
            };
            if (web)
            {
                doc["Price"] = Shop.Money(best, m);
                doc["PreviousPriceRaw"] = previous ?? 0m;
                doc["PreviousPrice"] = previous == null ? null : Shop.Money(previous.Value, m);
                doc["Articles"] = sold.Select(a => a.ArticleId).ToList();
                doc["ArticleNames"] = sold.Select(a => a.Name.In(lang)).ToList();
                doc["ArticleData"] = sold.Select(a => new { a.ArticleId, Name = a.Name.In(lang), PriceRaw = a.Prices[market], Price = Shop.Money(a.Prices[market], m), a.IsAccessory }).ToList();
            }
            return doc;
        }

        /// <summary>Rows per store: for one store, or for every store of the markets that sell the product.</summary>
        static IEnumerable<StoreData> StoresFor(Shop shop, ProductData p, StoreData store) =>
            store != null ? new[] { store } : shop.Stores.Where(s => Shop.Sold(p, s.MarketId).Count > 0);

        static object StockRow(string key, object id, StoreData s, int quantity) => new Dictionary<string, object>
        {
            [key] = id, ["storeId"] = s.StoreId, ["quantity"] = quantity, ["quantityIndicator"] = Shop.Indicator(quantity),
            ["returnstockEta"] = null, ["centralReturnstockEta"] = null, ["isComingSoon"] = false
        };

        static List<object> ProductStock(Shop shop, List<string> ids, StoreData store) => ids
            .Select(id => int.TryParse(id, out var n) ? shop.Product(n) : null).Where(p => p != null)
            .SelectMany(p => StoresFor(shop, p, store).Where(s => Shop.Sold(p, s.MarketId).Count > 0)
                .Select(s => StockRow("ProductId", p.ProductId, s, Shop.Sold(p, s.MarketId).Sum(a => Shop.StockOf(a, s.StoreId))))).ToList();

        static List<object> ArticleStock(Shop shop, List<string> ids, StoreData store) => ids
            .Select(shop.Article).Where(a => a != null)
            .SelectMany(a => StoresFor(shop, a.Product, store).Where(s => a.Prices.ContainsKey(s.MarketId))
                .Select(s => StockRow("articleId", a.ArticleId, s, Shop.StockOf(a, s.StoreId)))).ToList();

        static IResult ArticleShelves(Shop shop, List<string> ids, int storeId, bool withArea)
        {
            if (shop.Store(storeId) is not { } s)
                return Results.NotFound();
            var lang = shop.Market(s.MarketId)?.Languages.FirstOrDefault();
            return Results.Json(ids.Select(shop.Article).Where(a => a != null && a.Prices.ContainsKey(s.MarketId)).Select(a => new
            {
                storeId = s.StoreId, articleId = a.ArticleId, location = a.Shelf,
                area = withArea ? shop.PathOf(a.Product.CategoryId)[0].Name.In(lang) : null
            }).ToList());
        }

        static object PriceJson(PriceResult r, string lang)
        {
            var m = r.Market;
            decimal Ex(decimal v) => Shop.ExVat(v, m);
            object Group(int id, string name, decimal unit, int quantity, decimal total, decimal saved) => new
            {
                DiscountId = id, DiscountName = name, Price = unit, PriceExVat = Ex(unit), TotalPrice = total, TotalPriceExVat = Ex(total), DiscountAmount = saved, Quantity = quantity
            };
            List<object> Groups(PricedLine l)
            {
                var groups = new List<object>();
                var discounted = l.Discount == null ? 0 : l.Uses * l.Discount.Quantity;
                if (l.Discount != null)
                {
                    var total = l.Uses * l.Discount.Prices[m.Id];
                    groups.Add(Group(l.Discount.DiscountId, l.Discount.Name.In(lang), Math.Round(total / discounted, 2), discounted, total, discounted * l.Unit - total));
                }
                if (l.Quantity > discounted)
                    groups.Add(Group(0, null, l.Unit, l.Quantity - discounted, (l.Quantity - discounted) * l.Unit, 0));
                return groups;
            }
            return new
            {
                Items = r.Lines.Select(l => new
                {
                    l.Article.ArticleId, l.Quantity,
                    SelectedServices = l.Services.Select(s => new
                    {
                        s.Service.ServiceId, s.Quantity, Price = s.Unit, PriceExVAT = Ex(s.Unit), TotalPrice = s.Unit * s.Quantity,
                        TotalPriceExVAT = Ex(s.Unit * s.Quantity), TaxValue = s.Unit * s.Quantity - Ex(s.Unit * s.Quantity)
                    }).ToList(),
                    Price = l.Unit, PriceExVAT = Ex(l.Unit), TotalPrice = l.Total, TotalPriceExVAT = Ex(l.Total), TotalOrdinaryPrice = l.Ordinary,
                    TotalOrdinaryPriceExVAT = Ex(l.Ordinary), TaxValue = l.Total - Ex(l.Total), PriceGroups = Groups(l)
                }).ToList(),
                Discounts = r.Lines.Where(l => l.Discount != null).Select(l =>
                {
                    var price = l.Discount.Prices[m.Id];
                    var count = l.Uses * l.Discount.Quantity;
                    var with = l.Uses * price;
                    var without = count * l.Unit;
                    return new
                    {
                        l.Discount.DiscountId, NbrOfDiscountsUsed = l.Uses, Name = l.Discount.Name.In(lang), DiscountAmount = price,
                        DiscountTriggerQuantity = l.Discount.Quantity, TotalDiscountAmount = with, TotalAmountWithoutDiscount = without, AmountSaved = without - with,
                        Articles = new[]
                        {
                            new
                            {
                                l.Article.ArticleId, Quantity = count, DiscountUnitPrice = Math.Round(price / l.Discount.Quantity, 2),
                                DiscountUnitPriceExVAT = Ex(Math.Round(price / l.Discount.Quantity, 2)), NbrOfDiscountedArticles = count
                            }
                        },
                        ArticlesGroupKey = l.Article.ArticleId, TaxValue = with - Ex(with), AmountSavedExVAT = Ex(without - with),
                        IsMyBrasaviaDiscount = l.Discount.Member, TotalAmountWithoutDiscountExVAT = Ex(without)
                    };
                }).ToList(),
                TotalAmountItems = r.Items, TotalAmountItemsExVAT = Ex(r.Items), TotalDiscountedAmount = r.Discounted, TotalDiscountedAmountExVAT = Ex(r.Discounted),
                TotalAmountServices = r.Services, TotalAmountServicesExVAT = Ex(r.Services), TotalAmountExServices = r.Items - r.Discounted,
                TotalAmountExServicesExVAT = Ex(r.Items - r.Discounted), TotalAmount = r.Total, TotalAmountExVAT = Ex(r.Total),
                CurrencyCode = m.Currency, CurrencySymbol = m.Symbol
            };
        }

        /// <summary>Car data by licence plate or variant (lorderen2): manufacturers, models, vehicles, part trees and part mappings.</summary>
        static void MapCars(WebApplication app, Shop shop)
        {
            static string Clean(string plate) => plate.Replace(" ", "").Replace("-", "").ToUpperInvariant();
            CarData ByPlate(string plate, int market) => shop.Cars.FirstOrDefault(c => c.MarketId == market && Clean(c.Plate) == Clean(plate));
            CarData ByVariant(int variant, int market) => shop.Cars.FirstOrDefault(c => c.MarketId == market && c.VariantId == variant);
            var cars = app.MapGroup("/lorderen2");
            cars.MapGet("/Manufacturers", (int market) => Results.Json(shop.Cars.Where(c => c.MarketId == market).GroupBy(c => c.ManufacturerId)
                .Select(g => new { ExternalId = g.Key, Name = g.First().Manufacturer }).OrderBy(x => x.Name).ToList()));
            cars.MapGet("/Manufacturers/{id:int}/ModelSeries", (int id, int market) => Results.Json(shop.Cars.Where(c => c.MarketId == market && c.ManufacturerId == id)
                .GroupBy(c => c.ModelSeriesId).Select(g => new
                {
                    ExternalId = g.Key, Name = g.First().ModelSeries, ProductionStart = g.Min(c => c.ProductionStart), ProductionEnd = g.Max(c => c.ProductionEnd)
                }).ToList()));
            cars.MapGet("/Manufacturers/{id:int}/ModelSeries/{modelId:int}/Variants", (int id, int modelId, int market) => Results.Json(shop.Cars
                .Where(c => c.MarketId == market && c.ManufacturerId == id && c.ModelSeriesId == modelId)
                .Select(c => new { c.VariantId, c.VariantName }).ToList()));
            cars.MapGet("/VehicleInformation/LicensePlate/{plate?}", (string plate, int market) =>
                ByPlate(plate ?? "", market) is { } car ? Vehicle(car) : Results.Text("null", "application/json")); // an unknown (or empty) plate: no vehicle
            cars.MapGet("/VehicleInformation/Variant/{variant:int}", (int variant, int market) => Vehicle(ByVariant(variant, market)));
            cars.MapGet("/Categories/LicensePlate/{plate}", (string plate, int market, string language) => PartTree(shop, ByPlate(plate, market), market, language?.ToLowerInvariant()));
            cars.MapGet("/Categories/Variant/{variant:int}", (int variant, int market, string language) => PartTree(shop, ByVariant(variant, market), market, language?.ToLowerInvariant()));
            cars.MapGet("/Mapping/LicensePlate/{plate}/{articleId}", (string plate, string articleId, int market, string language) =>
                Mapping(ByPlate(plate, market), articleId, language?.ToLowerInvariant()));
            cars.MapGet("/Mapping/Variant/{variant:int}/{articleId}", (int variant, string articleId, int market, string language) =>
                Mapping(ByVariant(variant, market), articleId, language?.ToLowerInvariant()));
        }

        static IResult Vehicle(CarData c) => c == null ? Results.NotFound() : Results.Json(new
        {
            Id = c.VariantId, c.Manufacturer, c.ModelName, ProducedFrom = c.ProductionStart.ToString("yyyy-MM"), ProducedTo = c.ProductionEnd.ToString("yyyy-MM"),
            Description = c.VariantName, ModelSeriesName = c.ModelSeries, c.Drive, c.Body, c.Valves, FuelMixtureFormation = "Direct injection", c.Fuel,
            c.FuelTypeId, c.Engine, c.Cylinders, CylinderVolumeCc = c.Cc, CylinderVolumeLiters = Math.Round(c.Cc / 1000m, 1), c.MotorCodes, VinNumber = c.Vin, c.ModelYear
        });

        /// <summary>Root → the main categories → the categories of the car's parts → the products (leaves, with their fitting articles).</summary>
        static IResult PartTree(Shop shop, CarData c, int market, string lang)
        {
            if (c == null)
                return Results.NotFound();
            var products = c.Parts.Select(shop.Article).Where(a => a != null && a.Prices.ContainsKey(market)).GroupBy(a => a.Product);
            return Results.Json(new
            {
                Id = 1, Name = "root", Articles = (object)null,
                Children = products.GroupBy(g => shop.Category(g.Key.CategoryId)).GroupBy(cg => cg.Key.Parent ?? cg.Key).Select(mg => new
                {
                    mg.Key.Id, Name = mg.Key.Name.In(lang), Articles = (object)null,
                    Children = mg.Select(cg => new
                    {
                        cg.Key.Id, Name = cg.Key.Name.In(lang), Articles = (object)null,
                        Children = cg.Select(pg => new { Id = pg.Key.ProductId, Name = pg.Key.Name.In(lang), Articles = pg.Select(a => new { Id = a.ArticleId }).ToList(), Children = (object)null }).ToList()
                    }).ToList()
                }).ToList()
            });
        }

        /// <summary>How an article fits the car; an empty list when it is not one of the car's parts.</summary>
        static IResult Mapping(CarData c, string articleId, string lang)
        {
            if (c == null)
                return Results.NotFound();
            if (!c.Parts.Contains(articleId))
                return Results.Json(Array.Empty<object>());
            var engine = lang == "sv" ? "Motorkod" : lang == "nb" ? "Motorkode" : "Engine code";
            var year = lang == "sv" ? "Årsmodell" : lang == "nb" ? "Årsmodell" : "Model year";
            return Results.Json(new[]
            {
                new
                {
                    Id = 1,
                    LinkingInformation = new[]
                    {
                        new
                        {
                            LinkingDescription = $"{c.Manufacturer} {c.ModelName} {c.VariantName}",
                            LinkageCriteria = new[]
                            {
                                new { Id = 1, Description = engine, Value = string.Join(", ", c.MotorCodes) },
                                new { Id = 2, Description = year, Value = $"{c.ProductionStart.Year}-{c.ProductionEnd.Year}" }
                            }
                        }
                    }
                }
            });
        }

        /// <summary>The plain web pages that the app opens in a browser: product and article pages, stores, campaigns, web checkout.</summary>
        static void MapWeb(WebApplication app, Shop shop)
        {
            app.MapGet("/web/redirect/{kind}/{market:int}/{lang}/{id}", (string kind, int market, string lang, string id) =>
            {
                var article = kind == "articlerelative" ? shop.Article(id) : null;
                var product = article?.Product ?? (kind == "productrelative" && int.TryParse(id, out var n) ? shop.Product(n) : null);
                if (product == null || Shop.Sold(product, market).Count == 0)
                    return Results.NotFound();
                var rows = Shop.Sold(product, market).Where(a => article == null || a == article)
                    .Select(a => $"<li>{Http.Esc(a.Name.In(lang))} ({a.ArticleId}): {Http.Esc(Shop.Money(a.Prices[market], shop.Market(market)))}</li>");
                return Http.Page(product.Name.In(lang), $"<p>{Http.Esc(product.Description.In(lang))}</p><ul>{string.Concat(rows)}</ul>");
            });
            app.MapGet("/web/store/{storeId:int}", (int storeId) => shop.Store(storeId) is { } s
                ? Http.Page(s.Name, $"<p>{Http.Esc(s.Address)}, {Http.Esc(s.ZipCode)} {Http.Esc(s.City)}</p><p>{Http.Esc(s.Phone)}</p>")
                : Results.NotFound());
            app.MapGet("/web/campaign/{id:int}", (int id) => shop.Campaigns.FirstOrDefault(c => c.EpiId == id) is { } c
                ? Http.Page(c.Header.Values.First(), string.Concat(shop.Products.Where(p => p.Campaigns.Contains(id)).Select(p => $"<p>{Http.Esc(p.Name.In(null))}</p>")))
                : Results.NotFound());
            app.MapGet("/web/dist/css/{**file}", () => Results.Text("body { font-family: sans-serif; margin: 1em; }", "text/css"));
            app.MapGet("/web/static/storebox/{file}", (string file) =>
                Results.Json(new { language = Path.GetFileNameWithoutExtension(file), cardNumber = "Card number", save = "Save" }));
            app.MapGet("/webcheckout/init/{market:int}/{lang}", (int market, string lang, string store, string cart, string backUrl) =>
            {
                var m = shop.Market(market);
                if (m == null || string.IsNullOrEmpty(cart))
                    return Results.BadRequest();
                string storeText, cartText;
                try
                {
                    storeText = string.IsNullOrEmpty(store) ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(store));
                    cartText = Encoding.UTF8.GetString(Convert.FromBase64String(cart));
                }
                catch (FormatException)
                {
                    return Results.BadRequest();
                }
                var items = cartText.Split("&id=")[0].TrimStart('0', 't').Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => Regex.Match(x, @"^(?<a>.+?)q(?<q>\d+)")).Where(x => x.Success)
                    .Select(x => new LineIn { ArticleId = x.Groups["a"].Value, Quantity = int.Parse(x.Groups["q"].Value) });
                var priced = shop.Price(items, market, false);
                var rows = priced.Lines.Select(l => $"<li>{l.Quantity} x {Http.Esc(l.Article.Name.In(lang))}: {Http.Esc(Shop.Money(l.Total, m))}</li>");
                return Http.Page("Checkout", $"<p>{Http.Esc(storeText)}</p><ul>{string.Concat(rows)}</ul><p>Total: {Http.Esc(Shop.Money(priced.Total, m))}</p>"
                    + (string.IsNullOrEmpty(backUrl) ? "" : $"<p><a href=\"{Http.Esc(backUrl)}\">Back to the app</a></p>"));
            });
        }
    }
}
