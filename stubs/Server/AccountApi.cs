// Stand-in of the shop's customer ("my") and checkout servers: customers, receipts, Storebox users and cards,
// newsletter, interests, orders, wish lists, delivery options, cart validation and checkout. State lives in Shop (in
// memory); the signed-in user comes from the bearer token that Identity handed out (see Program.cs for the path layout).
using System.Globalization;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Brasavia.Stub.Server
{
    public static class AccountApi
    {
        class RestockAlert { public string AlertEmail, ArticleId, LanguageId, CustomerId; public int StoreId, MinQuantity; public DateTime CreatedDate, AlertDate; }
        class StoreboxUser { public string Email, FirstName, LastName, Language, MobileNumber; public bool EmailValidated, GreenProfile, MobileNumberValidated; }
        class CheckoutRequest { public int MarketId, StoreId; public string LanguageCode, ZipCode; public List<LineIn> OrderLines; public decimal Sum; }
        class NewCheckoutRequest { public string PointOfSale, ClientVersion; public CheckoutOrder OrderData; }
        class CheckoutOrder
        {
            public int MarketId; public string LanguageId, CustomerEmail, CustomerPhoneNumber, CustomerReference;
            public List<LineIn> CheckoutOrderLines; public CheckoutDelivery Delivery;
        }
        class CheckoutDelivery { public string ToPostalCode; public OptionRef SelectedDeliveryOption; public int DispatchingStoreId; }
        class OptionRef { public string Identifier; public List<ModuleIn> DeliverySpecificModules; }
        class ModuleIn { public string Module; public Dictionary<string, string> Data; }
        class FinalizeRequest { public string Token; }

        static UserData U(HttpContext ctx) => (UserData)ctx.Items["user"];
        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);
        static IResult Forbidden() => Results.StatusCode(403);
        static string NewKey() => Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant();

        static CultureInfo Culture(string lang)
        {
            try
            {
                return CultureInfo.GetCultureInfo(lang == "en" || string.IsNullOrEmpty(lang) ? "en-GB" : lang);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }

        public static void Map(WebApplication app, Shop shop, Identity identity)
        {
            // [B] routes: a valid bearer token is required, and gives the user.
            // The handlers of this group are synchronous, so each runs whole under the lock that guards the shop's state.
            var my = app.MapGroup("/my").AddEndpointFilter((context, next) =>
            {
                lock (shop.Gate)
                {
                    var user = identity.UserOf(context.HttpContext);
                    if (user == null)
                        return ValueTask.FromResult<object>(Identity.Unauthorized(context.HttpContext));
                    context.HttpContext.Items["user"] = user;
                    return next(context);
                }
            });

            // Restock alert (bearer only when signed in) and interest types (anonymous).
            app.MapPost("/my/v1/restockalert/create", async (HttpContext ctx) =>
            {
                if (Identity.SendsBearer(ctx) && identity.UserOf(ctx) == null)
                    return Identity.Unauthorized(ctx);
                var alert = await ctx.Request.ReadFromJsonAsync<RestockAlert>();
                if (alert == null || alert.AlertEmail?.Contains('@') != true || shop.Article(alert.ArticleId) == null || shop.Store(alert.StoreId) == null)
                    return Results.BadRequest();
                alert.CreatedDate = DateTime.Now;
                lock (shop.Gate)
                    shop.RestockAlerts.Add(alert);
                return Results.Json(alert);
            });
            app.MapGet("/my/v1/customer/interest-types", () => Results.Json(shop.Markets.SelectMany(m => m.Languages).Distinct()
                .SelectMany(lang => shop.Interests.Select((i, n) => new
                {
                    CustomerId = Guid.Empty, InterestId = i.Id, CommonName = i.Name.In(lang), Ordinal = n + 1, Description = i.Name.In(lang), LanguageId = lang
                })).ToList()));

            // Customer.
            my.MapGet("/v1/customer/email/{**email}", (HttpContext ctx, string email) =>
                shop.CustomerOf(U(ctx)) is { } c && Same(c.Email, email) ? Results.Json(c) : Results.NotFound());
            my.MapGet("/v1/customer/username", (HttpContext ctx) =>
                shop.CustomerOf(U(ctx)) is { } c ? Results.Json(c) : Results.NotFound());
            my.MapPost("/v1/customer/login/link", (HttpContext ctx) =>
            {
                // Links the user to a customer record that has the user's email and no sign-in yet.
                var user = U(ctx);
                var c = shop.CustomerOf(user) ?? shop.Customers.FirstOrDefault(x => x.Username == null && !x.IsDeleted && Same(x.Email, user.Email));
                if (c == null)
                    return Results.NotFound();
                c.Username = user.Username;
                return Results.Json(c);
            });
            my.MapPost("/v1/customer/create", (HttpContext ctx, CustomerRecord body) =>
            {
                var user = U(ctx);
                if (body == null || string.IsNullOrWhiteSpace(body.FirstName) || body.Email?.Contains('@') != true || shop.Market(body.MarketId) == null)
                    return Results.BadRequest();
                if (shop.CustomerOf(user) != null || shop.Customers.Any(c => c.CustomerId == body.CustomerId && body.CustomerId != Guid.Empty))
                    return Results.Conflict();
                body.CustomerId = body.CustomerId == Guid.Empty ? Guid.NewGuid() : body.CustomerId;
                body.CustomerNumber = shop.Customers.Select(c => c.CustomerNumber ?? 0).DefaultIfEmpty(1000000).Max() + 1;
                body.Username = user.Username;
                body.IsCreatedInDatanova = false;
                body.IsDeleted = false;
                body.IsDeletedDate = null;
                if (body.CreateDate == default)
                    body.CreateDate = DateTime.Now;
                shop.Customers.Add(body);
                return Results.Json(body);
            });
            my.MapPost("/v1/customer/save", (HttpContext ctx, CustomerRecord body) =>
            {
                var c = shop.CustomerOf(U(ctx));
                if (c == null)
                    return Results.NotFound();
                if (body == null || body.CustomerId != c.CustomerId)
                    return Forbidden();
                if (string.IsNullOrWhiteSpace(body.FirstName) || body.Email?.Contains('@') != true || shop.Market(body.MarketId) == null)
                    return Results.BadRequest();
                c.FirstName = body.FirstName; c.LastName = body.LastName; c.Email = body.Email; c.PhoneNumber = body.PhoneNumber;
                c.StoreboxUserId = body.StoreboxUserId; c.MarketId = body.MarketId; c.DefaultStoreId = body.DefaultStoreId; c.ZipCode = body.ZipCode;
                c.TermsAcceptDate = body.TermsAcceptDate ?? c.TermsAcceptDate;
                return Results.Json(c);
            });
            my.MapDelete("/v1/customer/remove", (HttpContext ctx) =>
            {
                var c = shop.CustomerOf(U(ctx));
                if (c == null)
                    return Results.NotFound();
                c.IsDeleted = true;
                c.IsDeletedDate = DateTime.Now;
                foreach (var list in shop.WishLists.Values.Where(w => w.CustomerId == c.CustomerId).ToList())
                    shop.WishLists.Remove(list.ListId.Value);
                return Results.Ok();
            });

            // Newsletter and interests, per signed-in user.
            my.MapGet("/v1/customer/newsletter/issubscriber/{market:int}", (HttpContext ctx, int market) =>
                U(ctx).Newsletter.Contains(market) ? Results.Ok() : Results.NotFound());
            my.MapGet("/v1/customer/newsletter/subscribe/{market:int}", (HttpContext ctx, int market) =>
            {
                if (shop.Market(market) == null)
                    return Results.NotFound();
                if (!U(ctx).Newsletter.Contains(market))
                    U(ctx).Newsletter.Add(market);
                return Results.Ok();
            });
            my.MapDelete("/v1/customer/newsletter/unsubscribe/{market:int}", (HttpContext ctx, int market) =>
            {
                U(ctx).Newsletter.Remove(market);
                return Results.Ok();
            });
            my.MapGet("/v1/customer/interest", (HttpContext ctx) =>
                Results.Json(U(ctx).Interests.Select(i => new { interestId = i }).ToList()));
            my.MapPost("/v1/customer/interest/save", (HttpContext ctx, List<int> ids) =>
            {
                if (ids == null || ids.Any(id => shop.Interests.All(i => i.Id != id)))
                    return Results.BadRequest();
                U(ctx).Interests = ids.Distinct().ToList();
                return Results.Ok();
            });

            MapReceipts(app, my, shop);
            MapStorebox(app, my, shop);
            MapOrdersAndLists(app, my, shop);
            MapCheckout(app, shop, identity);
        }

        static PriceResult Priced(Shop shop, ReceiptData r) =>
            shop.Price(r.Lines.Select(l => new LineIn { ArticleId = l.ArticleId, Quantity = l.Amount }), r.StoreId / 100, false);

        /// <summary>Receipts: the user's receipts, receipt PDFs and linking a paper receipt to the user.</summary>
        static void MapReceipts(WebApplication app, RouteGroupBuilder my, Shop shop)
        {
            my.MapGet("/v1/receipt/receipts", (HttpContext ctx) =>
            {
                var list = shop.Receipts.Where(r => r.Owner == U(ctx).Username).OrderByDescending(r => r.Date).Select(r =>
                {
                    var priced = Priced(shop, r);
                    return new
                    {
                        StoreName = shop.Store(r.StoreId)?.Name, PurchaseDate = r.Date, GrandTotal = (double)priced.Total,
                        GrandTotalFriendlyName = Shop.Money(priced.Total, priced.Market), Currency = priced.Market?.Currency, r.ReceiptId
                    };
                }).ToList();
                return Results.Json(new { TotalSize = list.Count, Receipts = list });
            });
            my.MapGet("/v1/receipt/{receiptId}", (HttpContext ctx, string receiptId) =>
            {
                var r = shop.Receipts.FirstOrDefault(x => x.ReceiptId == receiptId && x.Owner == U(ctx).Username);
                if (r == null)
                    return Results.NotFound();
                var priced = Priced(shop, r);
                var m = priced.Market;
                return Results.Json(new
                {
                    r.ReceiptId, MerchantId = r.StoreId.ToString(), PurchaseDateTime = r.Date,
                    GrandTotal = new { Value = priced.Total, Vat = priced.Total - Shop.ExVat(priced.Total, m), Currency = m?.Currency },
                    Merchant = new { Name = "Brasavia", City = shop.Store(r.StoreId)?.City },
                    ReceiptLines = priced.Lines.Select(l => new
                    {
                        Name = l.Article.Name.In(m?.Languages.FirstOrDefault()), ItemNumber = l.Article.ArticleId,
                        ItemPrice = new { Value = l.Unit, Currency = m?.Currency }, Amount = (decimal)l.Quantity,
                        TotalPrice = new { Value = l.Total, Vat = l.Total - Shop.ExVat(l.Total, m), Currency = m?.Currency }
                    }).ToList(),
                    Barcode = new { Type = "CODE128", Value = r.ReceiptId },
                    warrenties = priced.Lines.Where(l => l.Article.Warranty > 0).Select(l => new { l.Article.ArticleId, l.Article.Warranty, MarketId = m?.Id ?? 0 }).ToList()
                });
            });
            my.MapGet("/v1/storebox/receipt/pdfsession/{storeboxUserId}/{receiptId}", (HttpContext ctx, string storeboxUserId, string receiptId) =>
            {
                if (shop.CustomerOf(U(ctx))?.StoreboxUserId != storeboxUserId)
                    return Forbidden();
                if (!shop.Receipts.Any(x => x.ReceiptId == receiptId && x.Owner == U(ctx).Username))
                    return Results.NotFound();
                var key = NewKey();
                shop.Links[key] = "receipt|" + receiptId;
                return Results.Json(new { UrlToPdf = $"{Http.Base(ctx)}/my/v1/storebox/receipt/pdf/{key}" });
            });
            app.MapGet("/my/v1/storebox/receipt/pdf/{key}", (string key) =>
            {
                lock (shop.Gate)
                {
                    var r = shop.Links.TryGetValue(key, out var link) && link.StartsWith("receipt|")
                        ? shop.Receipts.FirstOrDefault(x => x.ReceiptId == link[8..]) : null;
                    if (r == null)
                        return Results.NotFound();
                    var priced = Priced(shop, r);
                    var lines = priced.Lines.Select(l => $"{l.Quantity} x {l.Article.Name.In(priced.Market?.Languages.FirstOrDefault())}  {Shop.Money(l.Total, priced.Market)}").ToList();
                    lines.Add($"Total: {Shop.Money(priced.Total, priced.Market)}");
                    lines.Add($"{shop.Store(r.StoreId)?.Name} {r.Date:yyyy-MM-dd HH:mm}");
                    return Http.Pdf("Receipt " + r.ReceiptId, lines);
                }
            });
            my.MapPost("/v1/receipt/link/{receiptId}/{totalPrice}", (HttpContext ctx, string receiptId, string totalPrice) =>
            {
                string result;
                var r = shop.Receipts.FirstOrDefault(x => Same(x.ReceiptId, receiptId));
                if (!Regex.IsMatch(receiptId.Trim(), "^[A-Za-z0-9-]{4,40}$"))
                    result = "receiptnumbernotvalid";
                else if (r == null)
                    result = "notfound";
                else if (r.Owner != null)
                    result = "isalreadyclaimed";
                else if (!decimal.TryParse(totalPrice, NumberStyles.Number, CultureInfo.InvariantCulture, out var total))
                    result = "uknownerror";
                else if (Math.Abs(Priced(shop, r).Total - total) >= 0.01m)
                    result = "notsameprice";
                else
                {
                    r.Owner = U(ctx).Username;
                    result = "ok";
                }
                return Results.Json(result);
            });
        }

        /// <summary>Storebox users and their payment cards (with the add-card frame page).</summary>
        static void MapStorebox(WebApplication app, RouteGroupBuilder my, Shop shop)
        {
            StoreboxAccount OwnAccount(HttpContext ctx, string id) => shop.CustomerOf(U(ctx))?.StoreboxUserId == id ? shop.Account(id) : null;

            my.MapGet("/v1/storebox/users/{id}/cards", (HttpContext ctx, string id) =>
                OwnAccount(ctx, id) is { } a ? Results.Json(a.Cards.Select(c => new { c.CardId, MaskedCardNumber = c.Masked }).ToList()) : Forbidden());
            my.MapGet("/v1/storebox/users/{id}/cards/delete/{cardId}", (HttpContext ctx, string id, string cardId) =>
            {
                if (OwnAccount(ctx, id) is not { } a)
                    return Forbidden();
                return a.Cards.RemoveAll(c => c.CardId == cardId) > 0 ? Results.Ok() : Results.NotFound();
            });
            my.MapGet("/v1/storebox/users/{id}/cards/addframeurl", (HttpContext ctx, string id, string callback) =>
            {
                if (OwnAccount(ctx, id) == null)
                    return Forbidden();
                if (string.IsNullOrEmpty(callback))
                    return Results.BadRequest();
                var key = NewKey();
                shop.Links[key] = $"card|{id}|{callback}";
                return Results.Json(new { UrlToFrame = $"{Http.Base(ctx)}/my/v1/storebox/addcard/{key}" });
            });
            app.MapGet("/my/v1/storebox/addcard/{key}", (HttpContext ctx, string key) =>
            {
                lock (shop.Gate)
                {
                    if (!shop.Links.TryGetValue(key, out var link) || !link.StartsWith("card|"))
                        return Results.NotFound();
                }
                return Http.Page("Add card", $"<form method=\"get\" action=\"{Http.Base(ctx)}/my/v1/storebox/addcard/{key}/save\">" +
                    "<input name=\"cardNumber\" inputmode=\"numeric\"><button type=\"submit\">Save</button></form>");
            });
            app.MapGet("/my/v1/storebox/addcard/{key}/save", (string key, string cardNumber) =>
            {
                var digits = new string((cardNumber ?? "").Where(char.IsDigit).ToArray());
                lock (shop.Gate)
                {
                    if (!shop.Links.TryGetValue(key, out var link) || !link.StartsWith("card|"))
                        return Results.NotFound();
                    if (digits.Length < 12 || digits.Length > 19 || !Luhn(digits))
                        return Results.BadRequest("not a card number");
                    var parts = link.Split('|', 3);
                    shop.Account(parts[1])?.Cards.Add(new CardData { CardId = "card-" + NewKey()[..8], Masked = digits[..6] + new string('X', digits.Length - 10) + digits[^4..] });
                    shop.Links.Remove(key);
                    return Results.Redirect(parts[2]);
                }
            });

            // Linking an existing Storebox account: a validation id, then a code sent to the account's email (the data file's Code).
            my.MapPost("/v1/storebox/users/link", (StoreboxUser body) =>
            {
                var mobile = body?.MobileNumber?.TrimStart('+');
                var account = shop.StoreboxAccounts.FirstOrDefault(a => Same(a.Email, body?.Email) || (!string.IsNullOrEmpty(mobile) && a.Mobile == mobile));
                if (account == null)
                    return Results.NotFound();
                var validationId = NewKey();
                shop.PendingLinks[validationId] = (null, account.UserId);
                return Results.Json(new { EmailValidationId = validationId, MobileNumberValidationId = (string)null });
            });
            my.MapPost("/v1/storebox/users/link/validate/code/save/{identityUserId}/{customerId}/{validationId}",
                (HttpContext ctx, string identityUserId, string customerId, string validationId) =>
                {
                    var c = shop.CustomerOf(U(ctx));
                    if (identityUserId != U(ctx).Username || c == null || !Guid.TryParse(customerId, out var id) || id != c.CustomerId)
                        return Forbidden();
                    if (!shop.PendingLinks.TryGetValue(validationId, out var pending))
                        return Results.NotFound();
                    shop.PendingLinks[validationId] = (identityUserId, pending.AccountId);
                    return Results.Json(new { UserId = (string)null });
                });
            my.MapGet("/v1/storebox/users/link/validate/code/identityuserid/{identityUserId}", (HttpContext ctx, string identityUserId) =>
            {
                if (identityUserId != U(ctx).Username)
                    return Forbidden();
                var pending = shop.PendingLinks.FirstOrDefault(p => p.Value.Username == identityUserId);
                return pending.Key == null ? Results.NotFound()
                    : Results.Json(new { EmailValidationId = pending.Key, MobileNumberValidationId = (string)null, OneTimePasswordId = (string)null });
            });
            my.MapGet("/v1/storebox/users/link/validate/{validationId}/{code}", (HttpContext ctx, string validationId, string code) =>
            {
                if (!shop.PendingLinks.TryGetValue(validationId, out var pending) || pending.Username != U(ctx).Username)
                    return Results.NotFound();
                var account = shop.Account(pending.AccountId);
                if (account?.Code != code?.Trim())
                    return Results.Json(new { UserId = "" });
                shop.PendingLinks.Remove(validationId);
                return Results.Json(new { account.UserId });
            });
            my.MapPost("/v1/storebox/users/create", (StoreboxUser body) =>
            {
                if (body?.Email?.Contains('@') != true)
                    return Results.BadRequest();
                if (shop.StoreboxAccounts.Any(a => Same(a.Email, body.Email)))
                    return Results.NoContent();
                var account = new StoreboxAccount
                {
                    UserId = "sb-" + NewKey()[..8], Email = body.Email.Trim(), Mobile = body.MobileNumber?.TrimStart('+'),
                    Code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString()
                };
                shop.StoreboxAccounts.Add(account);
                return Results.Json(new { account.UserId });
            });
        }

        static bool Luhn(string digits)
        {
            var sum = 0;
            for (var i = 0; i < digits.Length; i++)
            {
                var d = digits[digits.Length - 1 - i] - '0';
                if (i % 2 == 1)
                    d = d * 2 > 9 ? d * 2 - 9 : d * 2;
                sum += d;
            }
            return sum % 10 == 0;
        }

        static string ChangeToken(Order o) => Convert.ToHexString(SHA256.HashData(System.Text.Encoding.UTF8.GetBytes("change|" + o.Token)))[..16].ToLowerInvariant();

        static bool Owns(Order o, UserData user) => o.Username == user.Username || (o.Username == null && Same(o.Email, user.Email));

        /// <summary>Orders, the track-order page, and wish lists.</summary>
        static void MapOrdersAndLists(WebApplication app, RouteGroupBuilder my, Shop shop)
        {
            my.MapGet("/v1/order/orders", (HttpContext ctx) =>
                Results.Json(shop.Orders.Where(o => o.Status != "DRAFT" && Owns(o, U(ctx))).OrderByDescending(o => o.Created).Select(o => OrderJson(shop, o)).ToList()));
            my.MapGet("/v1/order/{token}", (HttpContext ctx, string token) =>
                shop.Orders.FirstOrDefault(o => o.Token == token && Owns(o, U(ctx))) is { } o ? Results.Json(OrderJson(shop, o)) : Results.NotFound());
            app.MapGet("/trackorder/{market:int}/{lang}/{token}", (int market, string lang, string token) =>
            {
                lock (shop.Gate)
                {
                    var o = shop.Orders.FirstOrDefault(x => x.Token == token && x.MarketId == market);
                    return o == null ? Results.NotFound() : Http.Page($"Order {o.Id}",
                        $"<p>{Http.Esc(o.Status)}</p><p>{Http.Esc(shop.Store(o.StoreId)?.Name)} {o.Ready:yyyy-MM-dd HH:mm}</p><p>{Http.Esc(Shop.Money(o.Prices.Total, o.Prices.Market))}</p>");
                }
            });

            // Changing the pickup person on the track-order site: a form, then the order keeps the name and phone sent.
            app.MapGet("/trackorder/{market:int}/{lang}/{token}/{change}/editpickupperson", (HttpContext ctx, int market, string lang, string token, string change) =>
                shop.Orders.FirstOrDefault(x => x.Token == token && x.MarketId == market && ChangeToken(x) == change) is not { } o ? Results.NotFound()
                    : Http.Page($"Order {o.Id}", $"<form method=\"get\" action=\"{Http.Base(ctx)}{ctx.Request.Path}/save\"><input name=\"name\"><input name=\"phone\"><button type=\"submit\">Save</button></form>"));
            app.MapGet("/trackorder/{market:int}/{lang}/{token}/{change}/editpickupperson/save", (int market, string token, string change, string name, string phone) =>
            {
                lock (shop.Gate)
                {
                    var o = shop.Orders.FirstOrDefault(x => x.Token == token && x.MarketId == market && ChangeToken(x) == change);
                    if (o == null)
                        return Results.NotFound();
                    if (string.IsNullOrWhiteSpace(name))
                        return Results.BadRequest("name missing");
                    (o.PickupName, o.PickupPhone) = (name.Trim(), string.IsNullOrWhiteSpace(phone) ? null : phone.Trim());
                    return Http.Page($"Order {o.Id}", $"<p>{Http.Esc(o.PickupName)}</p>");
                }
            });

            my.MapGet("/v1/wishlist/saved/customer", (HttpContext ctx) =>
            {
                var c = shop.CustomerOf(U(ctx));
                return c == null ? Results.NotFound() : Results.Json(shop.WishLists.Values.Where(w => w.CustomerId == c.CustomerId).OrderBy(w => w.Name).ToList());
            });
            my.MapGet("/v1/wishlist/saved/{listId:guid}", (HttpContext ctx, Guid listId) =>
            {
                var c = shop.CustomerOf(U(ctx));
                return shop.WishLists.TryGetValue(listId, out var list) && c != null && list.CustomerId == c.CustomerId ? Results.Json(list) : Results.NotFound();
            });
            my.MapPost("/v1/wishlist/{listId:guid}/remove", (HttpContext ctx, Guid listId) =>
            {
                var c = shop.CustomerOf(U(ctx));
                if (!shop.WishLists.TryGetValue(listId, out var list) || c == null || list.CustomerId != c.CustomerId)
                    return Results.NotFound();
                shop.WishLists.Remove(listId);
                return Results.Ok();
            });
            my.MapPost("/v1/wishlist/save", (HttpContext ctx, WishList body) =>
            {
                // An upsert by ListId: the stored list takes the sent name and items, for the user's customer.
                var c = shop.CustomerOf(U(ctx));
                if (c == null)
                    return Results.NotFound();
                if (body?.ListId == null || body.ListId == Guid.Empty || string.IsNullOrWhiteSpace(body.Name))
                    return Results.BadRequest();
                if (shop.WishLists.TryGetValue(body.ListId.Value, out var old) && old.CustomerId != c.CustomerId)
                    return Forbidden();
                var items = body.Items ?? new();
                if (items.Any(i => shop.Article(i?.ArticleId) == null))
                    return Results.BadRequest();
                var list = new WishList
                {
                    ListId = body.ListId, Code = body.Code, CustomerId = c.CustomerId, Name = body.Name.Trim(),
                    CreateDate = old?.CreateDate ?? (body.CreateDate == default ? DateTime.Now : body.CreateDate), ChangeDate = DateTime.Now,
                    Items = items.Where(i => i.Quantity > 0).Select(i => new WishListItem
                    {
                        ItemId = i.ItemId == Guid.Empty ? Guid.NewGuid() : i.ItemId, ParentItemId = i.ParentItemId, ListId = body.ListId,
                        ArticleId = i.ArticleId, Quantity = i.Quantity
                    }).ToList()
                };
                shop.WishLists[list.ListId.Value] = list;
                return Results.Json(list);
            });
        }

        static object OrderJson(Shop shop, Order o)
        {
            var culture = Culture(o.Language);
            var p = o.Prices;
            var m = p.Market;
            return new
            {
                o.Id, o.Token, DeliveryChangeToken = o.Status is "DELIVERED" or "CANCELLED" ? null : ChangeToken(o), o.MarketId, o.Status, CreatedDate = o.Created,
                CreatedDateFriendly = o.Created.ToString("d MMMM HH:mm", culture),
                Delivery = new
                {
                    o.StoreId, StoreName = shop.Store(o.StoreId)?.Name, o.DeliveryType, PreliminaryDeliveryDate = (DateTime?)o.Ready,
                    CustomerName = o.Name, CustomerPhone = o.Phone, CustomerEmail = o.Email, HasOtherPickupPerson = o.PickupName != null,
                    o.PickupName, o.PickupPhone, PickupEmail = (string)null,
                    PreliminaryPickupTime = o.Ready.ToString("HH:mm"), PreliminaryPickupDayAndDate = o.Ready.ToString("dddd d MMMM", culture)
                },
                Payment = new { PaymentParts = new[] { new { PaymentMethod = "CARD" } } }, PreferredLanguage = o.Language, StoreboxReceiptId = (string)null,
                CanCancel = o.Status == "NEW", HasArticleToBeAssembledByStorePersonnel = p.Lines.Any(l => l.Services.Count > 0),
                OrderTotals = new
                {
                    TotalAmountItems = p.Items, TotalAmountServices = p.Services, TotalDiscountedAmount = p.Discounted, TotalVAT = p.Total - Shop.ExVat(p.Total, m),
                    TotalToPayExVAT = Shop.ExVat(p.Total, m), TotalToPay = p.Total, TotalToPayExlServices = p.Total - p.Services
                },
                OrderLines = p.Lines.Select(l => new
                {
                    l.Article.ArticleId, Name = l.Article.Name.In(o.Language), l.Quantity, QuantityDelivered = o.Status == "DELIVERED" ? l.Quantity : 0,
                    QuantityUnit = "st", Price = l.Unit, TotalPrice = l.Total, BasePrice = l.Unit, DiscountAmount = l.Ordinary - l.Total,
                    IsMyBrasaviaDiscount = l.Discount?.Member == true, PartlyDeliverable = false, RelatedArticleId = (string)null,
                    SelectedServices = l.Services.Select(s => new
                    {
                        s.Service.ServiceId, Name = s.Service.Name.In(o.Language), s.Quantity, QuantityDelivered = 0, Price = s.Unit, TotalPrice = s.Unit * s.Quantity, PartlyDeliverable = false
                    }).ToList()
                }).ToList(),
                OrderHistory = o.History.Select(h => new
                {
                    Day = h.At.ToString("dddd", culture), DayDateMonth = h.At.ToString("ddd d MMM", culture), HourMinute = h.At.ToString("HH:mm"),
                    YearMonthDate = h.At.ToString("yyyy-MM-dd"), OrderId = o.Id, h.Status, ChangeDate = h.At
                }).ToList()
            };
        }

        /// <summary>Checkout and the pages of the payment step (confirmation, terms).</summary>
        static void MapCheckout(WebApplication app, Shop shop, Identity identity)
        {
            var checkout = app.MapGroup("/checkout");
            checkout.MapGet("/v2/checkout/config/{market:int}/{lang}", (HttpContext ctx, int market, string lang) =>
            {
                var m = shop.Market(market);
                var b = Http.Base(ctx);
                return m == null ? Results.NotFound() : Results.Json(new
                {
                    RequiresZipCode = false, TrackOrderUrl = $"{b}/trackorder/{market}/{lang}/", MyOrderDetailsUrl = $"{b}/trackorder/{market}/{lang}/",
                    DeliveryTermsUrl = $"{b}/checkout/terms", PhoneCountryCode = m.PhonePrefix, CurrencyCode = m.Currency, MarketShortName = m.ShortName
                });
            });
            checkout.MapPost("/v2/checkout/delivery", (CheckoutRequest body) =>
            {
                var store = shop.Store(body?.StoreId ?? 0);
                return store == null || store.MarketId != body.MarketId ? Results.BadRequest() : Results.Json(Delivery(shop, store, body));
            });
            checkout.MapPost("/v2/checkout/validate/cart", (CheckoutRequest body) =>
            {
                var store = shop.Store(body?.StoreId ?? 0);
                if (store == null || store.MarketId != body.MarketId)
                    return Results.BadRequest();
                var errors = new List<object>();
                var valid = new List<object>();
                foreach (var line in body.OrderLines ?? new())
                {
                    var a = shop.Article(line?.ArticleId);
                    var stock = a == null ? 0 : Shop.StockOf(a, store.StoreId);
                    var item = new { line.ArticleId, line.Quantity, SelectedServices = (line.SelectedServices ?? new()).Select(s => new { s.ServiceId, s.Quantity }).ToList() };
                    var (error, intel) =
                        a == null && shop.Articles.Any(x => x.Services.Any(s => s.ServiceId == line.ArticleId)) ? ("IS_SERVICE_PACKAGE", null)
                        : a == null || !a.Prices.ContainsKey(store.MarketId) ? ("ARTICLE_NOT_FOUND", null)
                        : stock <= 0 ? ("HAS_ZERO_STOCK_QUANTITY", null)
                        : a.MaxQuantity > 0 && line.Quantity > a.MaxQuantity ? ("ALLOWED_STOCK_QUANTITY_EXCEEDED", new Dictionary<string, string> { ["MaxQuantity"] = a.MaxQuantity.ToString() })
                        : line.Quantity > stock ? ("STORE_STOCK_QUANTITY_EXCEEDED", new Dictionary<string, string> { ["AvailableQuantity"] = stock.ToString() })
                        : ((string)null, (Dictionary<string, string>)null);
                    if (error == null)
                        valid.Add(item);
                    else
                        errors.Add(new { line.ArticleId, Error = error, Intel = intel ?? new Dictionary<string, string>(), Item = item });
                }
                return Results.Json(new { ValidationErrors = errors, ValidOrderLines = valid });
            });
            checkout.MapPost("/v2/checkout/new", async (HttpContext ctx) =>
            {
                var user = identity.UserOf(ctx);
                if (user == null && Identity.SendsBearer(ctx))
                    return Identity.Unauthorized(ctx);
                var data = (await ctx.Request.ReadFromJsonAsync<NewCheckoutRequest>())?.OrderData;
                var store = shop.Store(data?.Delivery?.DispatchingStoreId ?? 0);
                if (store == null || !store.HasPayAndCollect || data.CheckoutOrderLines == null)
                    return Results.BadRequest();
                Order order;
                lock (shop.Gate)
                {
                    var customer = user == null ? null : shop.CustomerOf(user);
                    var priced = shop.Price(data.CheckoutOrderLines, store.MarketId, customer != null);
                    if (priced.Lines.Count == 0)
                        return Results.BadRequest();
                    var now = DateTime.Now;
                    order = new Order
                    {
                        Id = (100001 + shop.Orders.Count).ToString(), Token = Guid.NewGuid().ToString("N"), Status = "DRAFT",
                        Language = data.LanguageId ?? priced.Market.Languages.First(), Username = user?.Username,
                        Name = customer != null ? $"{customer.FirstName} {customer.LastName}" : user?.Name,
                        Email = data.CustomerEmail ?? customer?.Email ?? user?.Email, Phone = data.CustomerPhoneNumber ?? customer?.PhoneNumber,
                        DeliveryType = data.Delivery.SelectedDeliveryOption?.Identifier ?? "BRASAVIA_STORE", MarketId = store.MarketId, StoreId = store.StoreId,
                        Created = now, Ready = shop.ReadyTime(store, now, priced), Prices = priced
                    };
                    // Another person picks up the order when the option's module carries a name.
                    var pickup = data.Delivery.SelectedDeliveryOption?.DeliverySpecificModules?.FirstOrDefault(x => x.Module == "MODULE_OTHER_PICKUP_PERSON")?.Data;
                    if (pickup != null && pickup.TryGetValue("MODULE_DATA_FIRSTNAME", out var first))
                        (order.PickupName, order.PickupPhone) = ($"{first} {pickup.GetValueOrDefault("MODULE_DATA_LASTNAME")}", pickup.GetValueOrDefault("MODULE_DATA_TELEPHONE"));
                    order.History.Add(("DRAFT", now));
                    shop.Orders.Add(order);
                }
                var b = Http.Base(ctx);
                var confirmation = $"{b}/checkout/confirmation/{order.Token}";
                var rows = order.Prices.Lines.Select(l => $"<li>{l.Quantity} x {Http.Esc(l.Article.Name.In(order.Language))}: {Http.Esc(Shop.Money(l.Total + l.ServicesTotal, order.Prices.Market))}</li>");
                var html = $"<div><h2>Order {order.Id}</h2><ul>{string.Concat(rows)}</ul><p>Total: {Http.Esc(Shop.Money(order.Prices.Total, order.Prices.Market))}</p>"
                    + $"<p><a id=\"pay\" href=\"{confirmation}\">Pay</a></p><p><a href=\"{b}/checkout/terms\">Terms</a></p></div>";
                return Results.Json(new
                {
                    NewCheckoutData = new
                    {
                        OrderId = order.Id, order.Token, CheckoutHtml = html, Iframe = (string)null, Script = (string)null, PaymentProvider = "stand-in",
                        CheckoutWebAppBaseUrl = $"{b}/checkout/", CheckoutWebApiBaseUrl = $"{b}/checkout/", MerchantConfirmationUrl = confirmation,
                        HtmlUrls = new Dictionary<string, string> { ["terms"] = $"{b}/checkout/terms" }
                    }
                });
            });
            checkout.MapPost("/v2/checkout/finalize", (HttpContext ctx, FinalizeRequest body) =>
            {
                lock (shop.Gate)
                {
                    var order = shop.Orders.FirstOrDefault(o => o.Token == body?.Token);
                    if (order == null)
                        return Results.NotFound();
                    var already = order.Status != "DRAFT";
                    if (!already)
                    {
                        order.Status = "NEW";
                        order.History.Add(("NEW", DateTime.Now));
                    }
                    var track = $"{Http.Base(ctx)}/trackorder/{order.MarketId}/{order.Language}/{order.Token}";
                    return Results.Json(new
                    {
                        OrderId = order.Id, order.MarketId, LanguageId = order.Language, order.DeliveryType, TrackOrderUrl = track, MyOrderDetailsUrl = track,
                        DeliveryTermsUrl = $"{Http.Base(ctx)}/checkout/terms", IsAlreadyFinalized = already
                    });
                }
            });
            checkout.MapGet("/v2/checkout/cartlimitationtext/{storeId:int}/{lang}", (HttpContext ctx, int storeId, string lang) =>
            {
                var store = shop.Store(storeId);
                if (store == null)
                    return Results.NotFound();
                var texts = new List<object>();
                if (!store.HasPayAndCollect)
                    texts.Add(new { Identifier = "PAY_AND_COLLECT", Text = $"{store.Name}: pay and collect is not offered.", ReadMoreUrl = $"{Http.Base(ctx)}/checkout/terms" });
                if (shop.HoursOn(store, DateTime.Today) == null)
                    texts.Add(new { Identifier = "CLOSED_TODAY", Text = $"{store.Name} is closed today.", ReadMoreUrl = $"{Http.Base(ctx)}/web/store/{store.StoreId}" });
                return Results.Json(texts);
            });
            checkout.MapGet("/confirmation/{token}", (string token) =>
            {
                lock (shop.Gate)
                    return shop.Orders.FirstOrDefault(o => o.Token == token) is { } o ? Http.Page($"Order {o.Id}", "<p>Thank you for your order.</p>") : Results.NotFound();
            });
            checkout.MapGet("/terms", () => Http.Page("Terms", "<p>Orders are picked up in the chosen store and paid in advance.</p>"));
        }

        /// <summary>Pick-up options for a store, from its flags, opening hours and the order's weight.</summary>
        static object Delivery(Shop shop, StoreData store, CheckoutRequest body)
        {
            var lang = body.LanguageCode;
            var culture = Culture(lang);
            var priced = shop.Price(body.OrderLines, store.MarketId, false);
            var weight = priced.Lines.Sum(l => l.Article.Weight * l.Quantity);
            var now = DateTime.Now;
            var ready = shop.ReadyTime(store, now, priced);
            var today = shop.HoursOn(store, now.Date);
            var closingSoon = today is { } h && now.TimeOfDay < h.Close && h.Close - now.TimeOfDay < TimeSpan.FromHours(1);
            string Text(string sv, string nb, string en) => lang == "sv" ? sv : lang == "nb" ? nb : en;
            object Option(string id, string name, decimal maxWeight, List<string> heavy)
            {
                var violations = new List<string>();
                if (weight > maxWeight)
                    violations.Add("EXCEED_MAX_WEIGHT_FOR_ORDER");
                if (heavy.Count > 0)
                    violations.Add("ITEM_EXCEED_MAX_WEIGHT_FOR_DRIVE_IN");
                return new
                {
                    Identifier = id, Key = $"{id}_{store.StoreId}", Provider = "STORE", DeliveryType = id,
                    Modules = new[] { "MODULE_OTHER_PICKUP_PERSON", "MODULE_OTHER_INFORMATION" }, DeliverySpecificModules = new[] { new { Module = "MODULE_OTHER_PICKUP_PERSON", DataKeys = new Dictionary<string, string>(), Data = (Dictionary<string, string>)null } },
                    DisplayName = name, Description = $"{store.Name}, {store.Address}", PriceWithVAT = 0m, PriceWithoutVAT = 0m, Vat = 0m,
                    CutOffTime = today is { } t ? (t.Close - TimeSpan.FromMinutes(30)).ToString(@"hh\:mm") : null,
                    ExpectedDeliveryDate = (DateTime?)ready, FriendlyExpectedDeliveryDate = ready.ToString("dddd d MMMM", culture),
                    FriendlyExpectedDeliveryTime = ready.ToString("HH:mm"), HasPickupPoint = false, MaxWeight = maxWeight, PickupPoints = Array.Empty<object>(),
                    Violations = violations, ViolatingArticles = heavy.Select(a => new { ArticleId = a, Violations = new[] { "ITEM_EXCEED_MAX_WEIGHT_FOR_DRIVE_IN" } }).ToList(),
                    Warnings = closingSoon ? new[] { "IS_CLOSING_SOON" } : Array.Empty<string>(), ValidateOnSelection = false, RefetchOnCartChange = true,
                    Limitation = new { Blocked = violations.Count > 0, Cost = (decimal?)null }
                };
            }
            var options = new List<object>();
            if (store.HasPayAndCollect)
                options.Add(Option("BRASAVIA_STORE", Text("Hämta i butik", "Hent i butikk", "Pick up in store"), 1000m, new List<string>()));
            if (store.HasPayAndCollectDriveIn)
                options.Add(Option("BRASAVIA_DRIVE_IN", "Drive-in", 300m, priced.Lines.Where(l => l.Article.Weight > 25m).Select(l => l.Article.ArticleId).ToList()));
            return new
            {
                DeliveryGroups = new[] { new { Identifier = "PAY_AND_COLLECT", IsEnabled = options.Count > 0, IsComingSoon = false, DeliveryOptions = options } },
                OrderTotalWeightInKG = (double)weight
            };
        }
    }
}
