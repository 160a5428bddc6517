using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrilaVik.Mobile.API.Data.Entities;
using PrilaVik.Mobile.API.Models;
using PrilaVik.Mobile.API.Models.Parameters;

namespace PrilaVik.Mobile.API.Services.Interfaces
{
    /// <summary>
    /// The back end's data: catalogues, customers, verification codes and the paged collections.
    /// A call that fails returns null (Guid.Empty for GetVerifyCode).
    /// </summary>
    public interface IBrilanixService
    {
        /// <summary>
        /// Returns null when no customer matches.
        /// </summary>
        Task<CustomerDto> GetCustomer(CustomerByMobileQueryParameters parameters);

        Task<ChangePasswordDto> ChangePassword(ChangePasswordDto password);

        Task<List<CatalogTypeDto>> GetDateTypes();

        Task<List<CatalogTypeDto>> GetAuthenticationTypes();

        Task<GetCardResult> GetCardCollection(CardQueryParameters parameters);

        Task<GetCategoryResult> GetCategoryCollection(BaseQueryParameters parameters);

        Task<GetOrderResult> GetOrderCollection(OrderQueryParameters parameters);

        Task<GetProductResult> GetProductCollection(ProductQueryParameters parameters);

        Task<GetPromotionResult> GetPromotionCollection(PromotionQueryParameters parameters);

        Task<GetServiceResult> GetServiceCollection(ServiceQueryParameters parameters);

        Task<GetShowroomResult> GetShowroomCollection(ShowroomQueryParameters parameters);

        /// <summary>
        /// Sends a verification code to sendVia (a mobile number) for the SMSType methodType and
        /// returns the key to check it under.
        /// </summary>
        Task<Guid> GetVerifyCode(string sendVia, int methodType);

        Task<CheckValidRandomCodeResult> GetCheckValidRandomCode(CheckValidRandomCodeQueryParameters parameters);

        Task<UserDto> Register(UserDto user);

        Task<UserDto> SaveUser(UserDto user);
    }
}
