// Stand-in of the shop's servers and sign-in service, so that the app can run on this machine.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080   (data file: data.json beside this file;
// another one with --DataFile=path; the user that the sign-in page signs in without a login_hint: --SignInUser=name).
//
// Path layout. With BRASAVIA_API_URL=http://127.0.0.1:5080 the app asks {BRASAVIA_API_URL}/{key}/{path}, {key} being the
// live host key of BrasaviaApiHelper and {path} what the service appends (all paths case-insensitive):
//   /stores            v1/stores/{market}/{lang} · v1/stores/store/{storeId}/{lang}
//   /mobileappcontent  v1/Store/store/{market}/{lang}/{storeId} · v1/Content/usercontent/{market}/{lang} · v1/content/limitations/{market}/{lang}
//                      v1/Product/product/{productId}/{lang}/{market} · v1/Product/incategory/{categoryId}/{lang}/{market}?offset&numberOfRows&StoreId&filter
//                      v1/Product/productimages/{productId}/{market} · v1/campaign/clearance/{market}/{lang}
//   /categories        v1/Category/tree/{lang}/{market}/true
//   /find              v3/app/typeahead/{storeId}/{lang}/{query}?cats&isNew&isTested&isReducedPrice&isMyBrasaviaDiscount&skip&take&sortby&sortdir&isInStock&clearanceIds
//                      v1/web/products/{storeId}/{lang}/{productId}
//   /articles          v1/Article/{articleId}/{lang}/{market} · POST v2/Article/articles/{lang}/{market}
//   /docs              v2/documents/list/app/article/{lang}/{market}/{articleId} · v2/documents/file/{lang}/{guid}
//   /stock             POST v1/stock/products[/{storeId}] · POST v1/stock[/{storeId}]
//   /shelflocation     POST v1/ShelfLocation/products/{storeId} · POST v1/ShelfLocation/{storeId} · POST v2/ShelfLocation/{storeId}
//   /price             POST v1/price/shoppinglist/{lang}/{market} · POST v2/price/shoppinglist/{lang}/{market}
//   /pdf               POST v1/shoppinglist/pdf
//   /productimages     v1/Image/app/imagebyfilename/{file} · v1/Image/app/{product|article|energy}/{size}/{id}/{market}
//                      v1/Image/barcode/code128/{content} · v1/image/barcode/qr/{content}  (PNG, ?width&height)
//   /lorderen2         Manufacturers[/{id}/ModelSeries[/{id}/Variants]] · VehicleInformation/{LicensePlate|Variant}/{id}
//                      Categories/{LicensePlate|Variant}/{id} · Mapping/{LicensePlate|Variant}/{id}/{articleId}   (?market&language)
//   /my                v1/customer/* · v1/restockalert/create · v1/receipt/* · v1/storebox/* · v1/order/* · v1/wishlist/*
//   /checkout          v2/checkout/config|delivery|validate/cart|new|finalize|cartlimitationtext/...
//   /id                sign-in (OpenID Connect), authority {BRASAVIA_API_URL}/id: .well-known/openid-configuration,
//                      .well-known/jwks, connect/authorize, connect/token, connect/userinfo, connect/endsession
// The hosts written in the app's code go to the same server under these keys:
//   /webcheckout       init/{market}/{lang}?store&cart&source&backUrl        (checkout.shop-{se,no,fi,dk}: the market is in the path)
//   /trackorder        {market}/{lang}/{token}                              (trackorder.Brasavia.{se,no,fi,dk})
//   /web               redirect/{productrelative|articlerelative}/{market}/{lang}/{id}, dist/css/..., static/storebox/{lang}.json
//                      (www.brasavia.{se,no,fi,dk}, www.webshop.example and webshop.example)
//   /productimages     also for productimages.example (LorderenService's v1/Image/app/Product/{size}/{id}/{market})
// Bearer tokens are those that /id hands out; [B] routes answer 401 without a valid one. URLs inside answers (images,
// PDFs, frames, checkout pages) point back at this server.
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace Brasavia.Stub.Server
{
    public static class StubServer
    {
        /// <summary>Builds the server (tests: Create(new[] { "--urls", "http://127.0.0.1:0" }), then StartAsync).</summary>
        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o =>
            {
                o.SerializerOptions.PropertyNamingPolicy = null;
                o.SerializerOptions.IncludeFields = true;
            });
            var dataFile = builder.Configuration["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            var shop = Shop.Load(dataFile);
            shop.SignInUser = builder.Configuration["SignInUser"] ?? shop.SignInUser;
            var identity = new Identity(shop);
            builder.Services.AddSingleton(shop);
            builder.Services.AddSingleton(identity);

            var app = builder.Build();
            identity.Map(app);
            CatalogApi.Map(app, shop, identity);
            AccountApi.Map(app, shop, identity);
            return app;
        }
    }

    /// <summary>Small helpers shared by the routes: the server's own address, images, PDFs, pages and request bodies.</summary>
    public static class Http
    {
        public static string Base(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}{ctx.Request.PathBase}";

        public static IResult Page(string title, string body) =>
            Results.Content($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{Esc(title)}</title></head><body><h1>{Esc(title)}</h1>{body}</body></html>",
                "text/html; charset=utf-8");

        public static string Esc(string text) =>
            (text ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");

        /// <summary>Reads a body that is a JSON string of comma-joined ids ("1,2"), or a JSON array of ids, or plain text.</summary>
        public static async Task<List<string>> ReadIds(HttpRequest request)
        {
            var text = (await new StreamReader(request.Body).ReadToEndAsync()).Trim();
            if (text.StartsWith('"'))
                text = System.Text.Json.JsonSerializer.Deserialize<string>(text);
            else if (text.StartsWith('['))
                text = string.Join(",", System.Text.Json.JsonSerializer.Deserialize<List<System.Text.Json.JsonElement>>(text).Select(e => e.ToString()));
            return text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct().ToList();
        }

        /// <summary>A PNG image whose pixels come from the given function (grey levels 0-255).</summary>
        public static IResult Png(int width, int height, Func<int, int, byte> pixel)
        {
            width = Math.Clamp(width, 1, 1200);
            height = Math.Clamp(height, 1, 1200);
            var raw = new MemoryStream();
            for (var y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                for (var x = 0; x < width; x++)
                    raw.WriteByte(pixel(x, y));
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true))
                raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8; // 8 bits, grey scale, no interlace
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return Results.Bytes(png.ToArray(), "image/png");
        }

        /// <summary>A plain image named by some text: a grey tone and stripes made from the text's hash.</summary>
        public static IResult Picture(string name, int width, int height)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(name ?? ""));
            return Png(width, height, (x, y) => (byte)(((x + y) / 16 % 2 == 0) ? 96 + hash[0] / 2 : 96 + hash[1] / 2));
        }

        /// <summary>A barcode-like image: one bar per bit of the content's bytes, so the same content gives the same bytes.</summary>
        public static IResult Bars(string content, int width, int height, bool square)
        {
            var bits = Encoding.UTF8.GetBytes(content ?? "").SelectMany(b => Enumerable.Range(0, 8).Select(i => (b >> (7 - i) & 1) == 1)).ToArray();
            if (bits.Length == 0)
                bits = new[] { false };
            var size = (int)Math.Ceiling(Math.Sqrt(bits.Length));
            return Png(width, height, (x, y) =>
            {
                var i = square ? (y * size / Math.Max(height, 1)) * size + x * size / Math.Max(width, 1) : x * bits.Length / Math.Max(width, 1);
                return i < bits.Length && bits[i] ? (byte)0 : (byte)255;
            });
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteInt(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(data);
            var crc = new byte[4];
            WriteInt(crc, 0, (int)Crc32(head.Skip(4).Concat(data)));
            s.Write(crc);
        }

        static void WriteInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static uint Crc32(IEnumerable<byte> bytes)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in bytes)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }

        /// <summary>A one-page PDF with a title and lines of text (Helvetica, Latin-1).</summary>
        public static IResult Pdf(string title, IEnumerable<string> lines)
        {
            var text = new StringBuilder("BT /F1 16 Tf 50 800 Td (" + PdfText(title) + ") Tj /F1 11 Tf");
            foreach (var line in lines.Take(60))
                text.Append(" 0 -18 Td (" + PdfText(line) + ") Tj");
            text.Append(" ET");
            var latin1 = Encoding.Latin1;
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                $"<< /Length {latin1.GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Results.Bytes(latin1.GetBytes(pdf.ToString()), "application/pdf");
        }

        static string PdfText(string s) =>
            new string((s ?? "").Select(c => c > 255 ? '?' : c).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
    }

    public static class Program
    {
        public static void Main(string[] args) => StubServer.Create(args).Run();
    }
}
