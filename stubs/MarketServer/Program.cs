// Stands in for the marketplace's web server, which can't be had. It answers the API the
// components call (api/...) on in-memory data seeded from data.json, signs every request in as
// the user the SignedInUser setting names (empty: nobody), stores uploads in a temp folder, and
// hosts the example client on the same origin. Bind it with --urls http://127.0.0.1:PORT.
using System.Security.Claims;
using System.Text.Json;
using MarketServer;
using Microsoft.AspNetCore.StaticFiles;
using NFTMarket.Customer.Web.Shared.Models.Api;
using NFTMarket.Customer.Web.Shared.Models.Api.Buying;
using NFTMarket.Customer.Web.Shared.Models.Api.Nfts;
using NFTMarket.Customer.Web.Shared.Models.Create;

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
// Serves the referenced client's files (_framework, _content) from the build output in any environment.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddSingleton(new MarketStore(Path.Combine(AppContext.BaseDirectory, "data.json")));

WebApplication app = builder.Build();
MarketStore store = app.Services.GetRequiredService<MarketStore>();
string uploadFolder = Path.Combine(Path.GetTempPath(), "marketserver-uploads");

// Sign-in stand-in: every request comes as the user the setting names, read on each request.
app.Use((context, next) =>
{
    if (store.FindUser(app.Configuration["SignedInUser"]) is User user)
    {
        context.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, user.UserName)], "SignedInUser"));
    }
    return next(context);
});

app.UseBlazorFrameworkFiles();
app.UseStaticFiles();

User? SignedIn(HttpContext context) => store.FindUser(context.User.Identity?.Name);

// Answers 401 when nobody is signed in.
IResult AsUser<T>(HttpContext context, Func<User, T> action)
    => SignedIn(context) is User user ? Results.Ok(action(user)) : Results.Unauthorized();

app.MapGet("api/auth/me", (HttpContext context)
    => SignedIn(context) is User user ? Results.Ok(new { user.UserName, user.DisplayName }) : Results.NoContent());
app.MapGet("api/settings/mainsite", ()
    => new SingleResultModel { IsSuccess = true, Single = app.Configuration["MainSiteUrl"] ?? "" });
app.MapGet("api/profile/wallets", (HttpContext context) => AsUser(context, store.Wallets));
app.MapGet("api/search/all/{text}", (string text) => store.Search(text));

app.MapPost("api/nftitems", (NftItemGridSearchModel search, string? sort, int? count, HttpContext context)
    => store.NftGrid(search, sort, count ?? 0, SignedIn(context)?.UserName));
app.MapPost("api/nftcollections", (NftCollectionGridSearchModel search, string? sort, int? count, HttpContext context)
    => store.CollectionGrid(search, sort, count ?? 0, SignedIn(context)?.UserName));
app.MapPost("api/nftitems/addfav", (string id, HttpContext context)
    => AsUser(context, user => new ActionResultModel { IsSuccess = store.ToggleNftFavorite(id, user.UserName) }));
app.MapPost("api/nftcollections/addfav", (string id, HttpContext context)
    => AsUser(context, user => new ActionResultModel { IsSuccess = store.ToggleCollectionFavorite(id, user.UserName) }));
app.MapGet("api/nftitems/minidetail/{guid}", (string guid)
    => store.MiniDetail(guid) is { } detail ? Results.Ok(detail) : Results.NotFound());

app.MapPost("api/purchase/canbuy", (CanBuyCheckRequestModel model, HttpContext context) => store.CanBuy(model, SignedIn(context)));
app.MapGet("api/purchase/bcchains/{listingGuid}", (string listingGuid) => store.BuyersChoiceChains(listingGuid));
app.MapPost("api/purchase/getminthash", (CanBuyCheckRequestModel model, HttpContext context)
    => AsUser(context, user => store.GetMintHash(model, user)));
app.MapPost("api/purchase/savemint", (NftMintedResultModel model, HttpContext context)
    => AsUser(context, user => store.SaveMint(model, user, isStellar: false)));
app.MapPost("api/purchase/savestellarbc", (NftMintedResultModel model, HttpContext context)
    => AsUser(context, user => store.SaveMint(model, user, isStellar: true)));
app.MapPost("api/purchase/getbuyhash", (CanBuyCheckRequestModel model, HttpContext context)
    => AsUser(context, user => store.GetBuyHash(model, user)));
app.MapPost("api/purchase/completebuy", (CompletePurchaseModel model, HttpContext context)
    => AsUser(context, user => store.CompleteBuy(model, user)));

// The uploader posts the file as "UploadFiles" and reads the saved file from the FileUploaded
// header: base64 of TempFileModel's JSON, PascalCase.
app.MapPost("api/uploader/savetemp", async (HttpContext context) =>
{
    IFormFile? file = (await context.Request.ReadFormAsync()).Files["UploadFiles"];
    if (file == null)
    {
        return Results.BadRequest();
    }

    Directory.CreateDirectory(uploadFolder);
    string blob = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName);
    await using (FileStream stream = File.Create(Path.Combine(uploadFolder, blob)))
    {
        await file.CopyToAsync(stream);
    }

    TempFileModel saved = new() { Url = $"/api/uploader/temp/{blob}", Blob = blob };
    context.Response.Headers["FileUploaded"] = Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(saved));
    return Results.Ok();
});
app.MapGet("api/uploader/temp/{blob}", (string blob) =>
{
    string path = Path.Combine(uploadFolder, Path.GetFileName(blob));
    if (!File.Exists(path))
    {
        return Results.NotFound();
    }
    return Results.File(path, new FileExtensionContentTypeProvider().TryGetContentType(path, out string? type) ? type : "application/octet-stream");
});

app.MapFallbackToFile("index.html");

app.Run();

public partial class Program { }
