/*
 * Refit declarations of sign-in, sign-up and password recovery. Each pairs a first call with a
 * confirmation that takes the same model type, whose code field carries the entered code. Recovery
 * adds a final password update.
 */
using System.Threading.Tasks;
using CyraVex.Models.Models.V2;
using CyraVex.Models.V2;
using Refit;

namespace CyraVex.API.Interfaces.Endpoints
{
    public interface IAuthorizationAPI
    {
        [Post(ApiConstants.AuthorizationUri)]
        Task<AuthModel> Authorize([Body] LoginModel model);

        [Post(ApiConstants.AuthorizationConfirmationUri)]
        Task<AuthModel> ConfirmAuthorize([Body] LoginModel model);

        /// <summary>
        /// Signs in with an outside identity service's token instead of email and password.
        /// </summary>
        [Post(ApiConstants.AuthorizationServiceUri)]
        Task<AuthModel> ServiceAuthorize([Body] ServiceAuthRequestModel model);

        [Post(ApiConstants.RegistrationUri)]
        Task<AuthModel> SignUp([Body] RegisterModel model);

        [Post(ApiConstants.RegistrationConfirmationUri)]
        Task<AuthModel> ConfirmSignUp([Body] RegisterModel model);

        [Post(ApiConstants.RecoveryPasswordUri)]
        Task<RecoveryPassResponceModel> RecoveryPassMailRequest([Body] RecoveryPassRequestModel model);

        [Post(ApiConstants.RecoveryPasswordConfirmationUri)]
        Task<RecoveryPassResponceModel> RecoveryPassMailConfirm([Body] RecoveryPassRequestModel model);

        /// <summary>
        /// Unlike the two recovery steps before it, this step answers with an AuthModel.
        /// </summary>
        [Post(ApiConstants.RecoveryPasswordUpdateUri)]
        Task<AuthModel> RecoveryPassUpdatePass([Body] RecoveryPassRequestModel model);
    }
}
