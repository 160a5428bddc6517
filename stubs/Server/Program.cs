// Stands in for the back-end server that the app's services call over HTTP (not reachable here).
// Serves data.json (loaded at start; changes are kept in memory) on 127.0.0.1 at the port in the
// "Port" setting (appsettings.json, `--Port 5080` or the PORT environment variable).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

// The content root is the build folder, so appsettings.json and data.json are found there whatever
// the working directory is.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var settings = builder.Configuration;
// A missing Port setting reads as 0, and Kestrel then listens on a free port the system picks.
builder.WebHost.UseUrls($"http://127.0.0.1:{settings.GetValue<int>("Port")}");
// A null naming policy keeps property names as written (CusId, not cusId) in JSON the endpoints
// write and read.
builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject();
var customers = data["Customers"].AsArray();
var grants = new List<Grant>();
// Codes are never removed here, so one code can be checked any number of times until it expires.
var codes = new Dictionary<Guid, (string Code, DateTime Expires)>();
var gate = new SemaphoreSlim(1);

// One request at a time, so the in-memory data is never read while it changes.
var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
{
    await gate.WaitAsync();
    try { return await next(context); }
    finally { gate.Release(); }
});

// Routes below this group need "Authorization: Bearer <token>" with an unexpired bearer token.
var secured = api.MapGroup("").AddEndpointFilter(async (context, next) =>
{
    var header = context.HttpContext.Request.Headers.Authorization.ToString();
    // The header must match exactly, "Bearer " with a capital B and one space; an expired bearer
    // token fails even while its refresh token is still valid.
    var grant = grants.FirstOrDefault(g => header == "Bearer " + g.BearerToken && g.BearerExpires > DateTime.UtcNow);
    if (grant == null)
    {
        return Results.Unauthorized();
    }

    // Me and Own read this item, so they work only in routes of the secured group.
    context.HttpContext.Items["CusId"] = grant.CusId;
    return await next(context);
});

#region Catalogues and settings

api.MapGet("/settings", () => data["Settings"]);
api.MapGet("/date-types", () => data["DateTypes"]);
api.MapGet("/authentication-types", () => data["AuthenticationTypes"]);
api.MapGet("/categories", (int? page, int? pageSize) => Paged("Categories", page, pageSize, c => true));
// A missing or 0 type lists every service; otherwise only services whose CategoryId equals it.
api.MapGet("/services", (int? page, int? pageSize, int? type) =>
    Paged("Services", page, pageSize, s => (type ?? 0) == 0 || (int)s["CategoryId"] == type));
// A missing or empty srid lists every showroom.
api.MapGet("/showrooms", (int? page, int? pageSize, Guid? srid) =>
    Paged("Showrooms", page, pageSize, s => (srid ?? Guid.Empty) == Guid.Empty || s["SRID"].GetValue<Guid>() == srid));
api.MapGet("/promotions", (int? page, int? pageSize, int? type) =>
    Paged("Promotions", page, pageSize, p => (type ?? 0) == 0 || (int)p["Type"] == type));

#endregion

#region Customers and verification codes

api.MapGet("/customers", (string account) =>
    FindCustomer(account) is JsonObject customer ? Results.Ok(WithoutPassword(customer)) : Results.NotFound());

api.MapPost("/customers", (User user) =>
{
    if (string.IsNullOrWhiteSpace(user.Mobile) || string.IsNullOrWhiteSpace(user.Password))
    {
        return Results.BadRequest();
    }

    // FindCustomer gives null for a blank account, so a customer without an email never conflicts
    // on it.
    if (FindCustomer(user.Mobile) != null || FindCustomer(user.Email) != null)
    {
        return Results.Conflict();
    }

    var customer = new JsonObject
    {
        ["CusId"] = Guid.NewGuid(),
        ["CusCode"] = $"KH{customers.Count + 1:D6}",
        ["CusName"] = user.CusName,
        ["Mobile"] = user.Mobile,
        ["Email"] = user.Email,
        ["Password"] = user.Password,
        ["Address"] = user.Address,
        ["Sex"] = user.Sex,
        ["CardName"] = "Member",
        ["Amount"] = 0,
        ["Coin"] = 0
    };
    customers.Add(customer);
    return Results.Ok(WithoutPassword(customer));
});

api.MapPost("/codes", (CodeRequest request) =>
{
    if (string.IsNullOrWhiteSpace(request.SendVia))
    {
        return Results.BadRequest();
    }

    var keyId = Guid.NewGuid();
    // GetInt32 gives 0 to 999999, and D6 pads it to six digits: 4217 becomes "004217".
    var code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
    codes[keyId] = (code, DateTime.UtcNow + settings.GetValue<TimeSpan>("CodeLifetime"));
    // Where an SMS gateway would send it.
    Console.WriteLine($"Verification code for {request.SendVia} (type {request.MethodType}): {code}");
    return Results.Ok(new { KeyID = keyId });
});

api.MapGet("/codes/check", (Guid keyId, string code) =>
    new { IsValid = codes.TryGetValue(keyId, out var sent) && sent.Code == code && sent.Expires > DateTime.UtcNow });

#endregion

#region Sign-in

api.MapPost("/auth/token", (SignIn request) =>
{
    var customer = FindCustomer(request.UserName);
    if (customer == null || (string)customer["Password"] != request.Password)
    {
        return Results.Unauthorized();
    }

    // The grant has no bearer token until Issue gives it one below.
    var grant = new Grant
    {
        CusId = customer["CusId"].GetValue<Guid>(),
        UserName = request.UserName,
        RefreshToken = NewToken(),
        RefreshExpires = DateTime.UtcNow + settings.GetValue<TimeSpan>("RefreshTokenLifetime")
    };
    grants.Add(grant);
    return Issue(grant);
});

api.MapPost("/auth/refresh", (TokenRequest request) =>
    grants.FirstOrDefault(g => g.RefreshToken == request.RefreshToken && g.RefreshExpires > DateTime.UtcNow) is Grant grant
        ? Issue(grant)
        : Results.Unauthorized());

// Where a mail or SMS gateway would send the reset message.
api.MapPost("/auth/password-reset", (PasswordReset request) =>
{
    if (FindCustomer(request.UserName) is not JsonObject customer)
    {
        return Results.NotFound();
    }

    // A customer without an email is sent to the mobile instead.
    Console.WriteLine($"Password reset message for {request.UserName}: sent to {(string)customer["Email"] ?? (string)customer["Mobile"]}");
    return Results.NoContent();
});

api.MapPost("/auth/logout", (TokenRequest request) =>
{
    // Removing the grant also ends its bearer token at once, since the secured filter looks tokens
    // up in grants.
    grants.RemoveAll(g => g.RefreshToken == request.RefreshToken);
    return Results.NoContent();
});

#endregion

#region The signed-in customer's data

secured.MapPut("/customers/{cusId:guid}", (Guid cusId, User user, HttpContext context) =>
{
    var customer = Me(context);
    // The id in the path must be the signed-in customer's own; any other gets 403.
    if (customer["CusId"].GetValue<Guid>() != cusId)
    {
        return Results.StatusCode(403);
    }

    // Every field is overwritten, so one left out of the body becomes null; the password is never
    // touched here.
    customer["CusName"] = user.CusName;
    customer["Address"] = user.Address;
    customer["Sex"] = user.Sex;
    customer["Email"] = user.Email;
    customer["Mobile"] = user.Mobile;
    return Results.Ok(WithoutPassword(customer));
});

secured.MapPost("/account/password", (ChangePassword request, HttpContext context) =>
{
    var customer = Me(context);
    if ((string)customer["Password"] != request.OriginalPassword || string.IsNullOrWhiteSpace(request.NewPassword))
    {
        return Results.BadRequest();
    }

    customer["Password"] = request.NewPassword;
    return Results.Ok(new { Mobile = (string)customer["Mobile"] });
});

secured.MapGet("/cards", (int? page, int? pageSize, Guid cusId, HttpContext context) =>
    Own(context, cusId) ?? Paged("Cards", page, pageSize, c => c["CusId"].GetValue<Guid>() == cusId));
secured.MapGet("/products", (int? page, int? pageSize, Guid cusId, HttpContext context) =>
    Own(context, cusId) ?? Paged("Products", page, pageSize, p => p["CusId"].GetValue<Guid>() == cusId));
secured.MapGet("/orders", (int? page, int? pageSize, Guid cusId, DateTime? tuNgay, DateTime? denNgay, HttpContext context) =>
    Own(context, cusId) ?? Paged("Orders", page, pageSize, o =>
    {
        // Days are compared without the time, and both tuNgay and denNgay are inclusive.
        var date = o["CreatedDate"].GetValue<DateTime>().Date;
        return o["CusId"].GetValue<Guid>() == cusId && (tuNgay == null || date >= tuNgay.Value.Date) && (denNgay == null || date <= denNgay.Value.Date);
    }));

#endregion

app.Run();

// A page of the list's items that pass the filter (16 a page unless asked otherwise), with its pagination.
IResult Paged(string list, int? page, int? pageSize, Func<JsonNode, bool> filter)
{
    var items = data[list].AsArray().Where(filter).ToList();
    // A missing or non-positive pageSize gives 16, and a page below 1 gives 1. With 18 items: page
    // 2 holds 2 items and NumberOfPages is (18 + 15) / 16 = 2.
    int size = pageSize > 0 ? pageSize.Value : 16, number = Math.Max(page ?? 1, 1);
    return Results.Ok(new
    {
        Items = items.Skip((number - 1) * size).Take(size),
        Pagination = new { Page = number, PageSize = size, TotalItemCount = items.Count, NumberOfPages = (items.Count + size - 1) / size }
    });
}

// The mobile must match exactly, the email in any case; a blank account gives null.
JsonObject FindCustomer(string account) =>
    string.IsNullOrWhiteSpace(account)
        ? null
        : customers.OfType<JsonObject>().FirstOrDefault(c => (string)c["Mobile"] == account ||
                                                          string.Equals((string)c["Email"], account, StringComparison.OrdinalIgnoreCase));

JsonObject WithoutPassword(JsonObject customer)
{
    // A deep copy, so removing Password leaves the stored customer unchanged.
    var copy = customer.DeepClone().AsObject();
    copy.Remove("Password");
    return copy;
}

JsonObject Me(HttpContext context) =>
    customers.OfType<JsonObject>().First(c => c["CusId"].GetValue<Guid>() == (Guid)context.Items["CusId"]);

// Null when the asked customer is the signed-in one, otherwise 403.
IResult Own(HttpContext context, Guid cusId) => (Guid)context.Items["CusId"] == cusId ? null : Results.StatusCode(403);

// 24 random bytes give 48 uppercase hex characters.
string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24));

// Gives the grant a new bearer token and answers with both tokens.
IResult Issue(Grant grant)
{
    grant.BearerToken = NewToken();
    grant.BearerExpires = DateTime.UtcNow + settings.GetValue<TimeSpan>("BearerTokenLifetime");
    return Results.Ok(new { grant.BearerToken, grant.RefreshToken, grant.UserName, grant.CusId });
}

class Grant
{
    public Guid CusId;
    public string UserName;
    public string BearerToken;
    public DateTime BearerExpires;
    public string RefreshToken;
    public DateTime RefreshExpires;
}

record User(string CusName, string Address, string Sex, string Email, string Mobile, string Password);
record ChangePassword(string Mobile, string OriginalPassword, string NewPassword);
record CodeRequest(string SendVia, int MethodType);
record SignIn(string UserName, string Password);
record TokenRequest(string RefreshToken);
record PasswordReset(string UserName);
