/*
 * Handles the unauthenticated account flows: login by email, renewal of an access token from a
 * refresh token, and password reset by email. Login checks the credentials through ILoginService,
 * asks ITokenService for an access and refresh token pair, and records the refresh token with its
 * lifetime for the user before returning the pair. Renewal looks the user up by refresh token and
 * issues only a new access token. Reset obtains a new password from the login service and mails it
 * through IEmailService.
 */
using AutoMapper;
using BLL.DTO.Users;
using BLL.Interfaces;
using Common.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Web.Helpers;
using Web.Interfaces;
using Web.Models.API.Guest;

namespace Web.Controllers.API
{
    /// <summary>
    /// AllowAnonymous at class level lets callers without a token reach every action in this
    /// controller.
    /// </summary>
    [AllowAnonymous]
    [ApiController]
    [Route("api/[controller]")]
    public class GuestController : ControllerBase
    {
        private readonly ILoginService _loginService;
        private readonly ITokenService _tokenService;
        private readonly IEmailService _emailService;
        private readonly IMapper _mapper;
        private readonly ErrorHelper _errorHelper = new ErrorHelper();
        private readonly UserHelper _userHelper = new UserHelper();

        public GuestController(ILoginService loginService, ITokenService tokenService, IEmailService emailService, IMapper mapper)
        {
            _loginService = loginService;
            _tokenService = tokenService;
            _emailService = emailService;
            _mapper = mapper;
        }

        [HttpPost]
        [Route("LoginEmail")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(TokenVM), 200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> LoginEmail(LoginEmailVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var userDTO = await _loginService.Login(item.Email, item.Password);
            // A null result means the credentials were not accepted, and it returns the same
            // WrongData body as malformed input, so the response does not tell the two cases
            // apart.
            if (userDTO == null)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            var tokens = _tokenService.GeneratePairTokens(userDTO.Id, userDTO.Role);
            var refreshTokenLifetime = _tokenService.GetRefreshTokenLifeTimeInMinutes();
            // The refresh token and its lifetime in minutes are saved against the user before the
            // pair is returned, so the refresh token the client receives is the one recorded for
            // that user.
            await _loginService.UpdateRefreshToken(userDTO.Id, tokens.RefreshToken, refreshTokenLifetime);

            return Ok(tokens);
        }

        [HttpGet]
        [Route("UpdateAccessToken")]
        [Produces("application/json")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(401)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> UpdateAccessToken(string refreshToken)
        {
            // The refresh token arrives as a query-string parameter of a GET. A null user means it
            // was not accepted, and the caller then gets a 401 with no body.
            IUser user = await  _loginService.VerifyRefreshToken(refreshToken);
            if (user == null)
            {
                return Unauthorized();
            }

            // Only the access token string is returned and nothing is saved here, so the refresh
            // token recorded at login is not replaced by this call.
            var accessToken = _tokenService.GetAccessTokenByRefresh(refreshToken, user.Id, user.Role);
            return Ok(accessToken);
        }

        [HttpPost]
        [Route("ResetPassword")]
        [Produces("application/json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(typeof(ErrorModel), 400)]
        [ProducesResponseType(typeof(string), 500)]
        public async Task<IActionResult> ResetPassword(ResetPasswordVM item)
        {
            if (!ModelState.IsValid)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            string newPassword = await _loginService.ResetPassword(item.Email);
            // A null result from the service returns the generic WrongData 400, and no email is
            // sent in that case.
            if(newPassword == null)
            {
                return BadRequest(_errorHelper.WrongData);
            }

            // The new password goes only into the email message, which UserHelper builds and which
            // is sent to the address given in the request. The HTTP response itself is an empty
            // 200 and never contains the password.
            string message = _userHelper.GetMessageForResetPassword(newPassword);
            await _emailService.SendEmailAsync(item.Email, "New password", message);

            return Ok();
        }
    }
}
