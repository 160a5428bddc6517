#region Using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PrilaVik.Mobile.API.Data.Entities;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Models.Parameters;
using PrilaVik.Mobile.API.Services.Interfaces;

#endregion

namespace PrilaVik.Mobile.API.Services
{
    /// <summary>
    /// The server's catalogues, customers, verification codes and the signed-in customer's
    /// vouchers, products and orders. A refused bearer token is refreshed once and the request
    /// sent again. Failures are sent to tracking and come back as null (Guid.Empty for a code's
    /// key); what is not found is null without tracking.
    /// </summary>
    public class BrilanixService : ServiceBase, IBrilanixService
    {
        private readonly IAccessTokenService accessTokenService;

        public BrilanixService(IClientService clientService,
                               INetworkService networkService,
                               ITrackingService trackingService,
                               ICacheService cacheService,
                               IAccessTokenService accessTokenService) : base(clientService, networkService, trackingService, cacheService)
        {
            this.accessTokenService = accessTokenService;
        }

        #region Customers and verification codes

        /// <summary>
        /// Looks the customer up by mobile number or e-mail address.
        /// </summary>
        public Task<CustomerDto> GetCustomer(CustomerByMobileQueryParameters parameters) => Get<CustomerDto>("api/customers", parameters);

        public Task<UserDto> Register(UserDto user) => Send<UserDto>(HttpMethod.Post, "api/customers", user);

        public Task<UserDto> SaveUser(UserDto user) => Send<UserDto>(HttpMethod.Put, $"api/customers/{user.CusId}", user);

        public Task<ChangePasswordDto> ChangePassword(ChangePasswordDto password) => Send<ChangePasswordDto>(HttpMethod.Post, "api/account/password", password);

        /// <summary>
        /// Has a code sent to sendVia (a mobile number) and returns the key to check it with.
        /// </summary>
        public async Task<Guid> GetVerifyCode(string sendVia, int methodType)
        {
            var result = await Send<JObject>(HttpMethod.Post, "api/codes", new { SendVia = sendVia, MethodType = methodType });
            return (Guid?)result?["KeyID"] ?? Guid.Empty;
        }

        public Task<CheckValidRandomCodeResult> GetCheckValidRandomCode(CheckValidRandomCodeQueryParameters parameters) => Get<CheckValidRandomCodeResult>("api/codes/check", parameters);

        #endregion

        #region Catalogues

        public Task<List<CatalogTypeDto>> GetDateTypes() => Get<List<CatalogTypeDto>>("api/date-types");

        public Task<List<CatalogTypeDto>> GetAuthenticationTypes() => Get<List<CatalogTypeDto>>("api/authentication-types");

        public Task<GetCategoryResult> GetCategoryCollection(BaseQueryParameters parameters) => Get<GetCategoryResult>("api/categories", parameters);

        /// <summary>
        /// Type is the category id; 0 gives every service.
        /// </summary>
        public Task<GetServiceResult> GetServiceCollection(ServiceQueryParameters parameters) => Get<GetServiceResult>("api/services", parameters);

        /// <summary>
        /// SRID picks one showroom; Guid.Empty gives them all.
        /// </summary>
        public Task<GetShowroomResult> GetShowroomCollection(ShowroomQueryParameters parameters) => Get<GetShowroomResult>("api/showrooms", parameters);

        /// <summary>
        /// Type picks the kind of promotion; 0 gives them all.
        /// </summary>
        public Task<GetPromotionResult> GetPromotionCollection(PromotionQueryParameters parameters) => Get<GetPromotionResult>("api/promotions", parameters);

        #endregion

        #region The signed-in customer's data

        public Task<GetCardResult> GetCardCollection(CardQueryParameters parameters) => Get<GetCardResult>("api/cards", parameters);

        public Task<GetProductResult> GetProductCollection(ProductQueryParameters parameters) => Get<GetProductResult>("api/products", parameters);

        /// <summary>
        /// TuNgay and DenNgay bound the order dates (whole days); null leaves that side open.
        /// </summary>
        public Task<GetOrderResult> GetOrderCollection(OrderQueryParameters parameters) => Get<GetOrderResult>("api/orders", parameters);

        #endregion

        #region Requests

        /// <summary>
        /// Sends the parameters' set properties as the query string.
        /// </summary>
        private Task<T> Get<T>(string path, object parameters = null) where T : class
        {
            var query = parameters?.GetType().GetProperties()
                                  .Select(p => new { p.Name, Value = p.GetValue(parameters) })
                                  .Where(p => p.Value != null)
                                  .Select(p => p.Name + "=" + Uri.EscapeDataString(p.Value is DateTime date
                                                                                       ? date.ToString("s", CultureInfo.InvariantCulture)
                                                                                       : Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            return Send<T>(HttpMethod.Get, query == null ? path : path + "?" + string.Join("&", query));
        }

        private async Task<T> Send<T>(HttpMethod method, string path, object content = null) where T : class
        {
            try
            {
                var response = await this.Client.SendAsync(method, path, content);
                if (response.StatusCode == HttpStatusCode.Unauthorized && await this.accessTokenService.RefreshAsync())
                {
                    response = await this.Client.SendAsync(method, path, content);
                }

                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    return null;
                }

                response.EnsureSuccessStatusCode();
                return this.DeserializeModel<T>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                this.TrackingService.TrackException(ex);
                return null;
            }
        }

        #endregion
    }
}
