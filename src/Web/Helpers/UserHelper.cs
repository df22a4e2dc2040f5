/*
 * Builds a signed token that identifies a user, reads the user id back from claims, and composes
 * HTML e-mail bodies for password resets, payment reminders and expense updates. The token stores
 * the user id in a claim named "Id", and GetUserIdFromClaims looks for that same name, so the two
 * must change together.
 */
using BLL.Services;

using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;

using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Web.Helpers;

internal class UserHelper
{
    internal string GenerateAuthotizationToken(int userId, string secretKey)
    {
        var tokenHandler = new JwtSecurityTokenHandler();
        // The secret string's ASCII bytes become the HMAC-SHA256 key, so the token verifies only
        // against a key built from the same string; non-ASCII characters are replaced during
        // encoding.
        var key = Encoding.ASCII.GetBytes(secretKey);
        var tokenDescriptor = new SecurityTokenDescriptor
        {
            Subject = new ClaimsIdentity(new Claim[]
            {
                 new Claim("Id", userId.ToString()),
            }),
            Expires = DateTime.UtcNow.AddYears(1),
            SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256Signature)
        };

        // CreateToken builds the signed token object, and WriteToken turns it into the compact
        // string that is returned.
        var token = tokenHandler.CreateToken(tokenDescriptor);
        var tokenString = tokenHandler.WriteToken(token);
        return tokenString;
    }

    internal int GetUserIdFromClaims(ClaimsPrincipal user)
    {
        // Throws if the principal has no "Id" claim or if its value is not an integer; for
        // example, a claim value of "42" returns 42.
        return Convert.ToInt32(user.Claims.ToList().FirstOrDefault(s => s.Type == "Id")!.Value);
    }

    internal string GetMessageForResetPassword(string newPassword)
    {
        // The body is HTML, and the new password is inserted as-is into the fixed text.
        var text = "Hello,<br/><br/>" +
                  "Your password has been successfully reset. Your new password is - " 
                  + newPassword 
                  + "<p>If you believe that an unauthorized person has accessed your account, you should contact support.</p>" +
                  " --<br/>Sincerely,<br/> HMGT!";

        return text;
    }
    internal string GetMessageForNotifyBefore7days(decimal? value, DateTime deadline, string firstName, string lastName )
    {
        // The deadline uses the current culture's short date format, and a null amount prints as
        // nothing before "PLN".
        var date = deadline.ToShortDateString();
        var text = $"Drogi {firstName} {lastName}," +
        $"<p>Mamy nadzieję, że ten email zastaje Cię w dobrym zdrowiu. To przyjazne przypomnienie, że zbliża się " +
        $"termin płatności za apartament. Kwota do zapłaty wynosi {value} PLN, a termin płatności upływa {date}. " +
        $"Uprzejmie prosimy o dokonanie płatności do tego terminu, aby uniknąć dodatkowych opłat lub przerwy w usługach. " +
        $"Jeśli płatność została już dokonana, prosimy zignorować to przypomnienie.</p> " +
        $"<p>Jeśli masz jakiekolwiek pytania lub potrzebujesz pomocy, prosimy o kontakt pod [Twoje dane kontaktowe].</p>" +
        $"<p>Dziękujemy za szybką reakcję na tę sprawę.</p>" +
        $"<p>Z poważaniem,</p> <p>HMGT</p>";

        return text;
    }
    internal string GetMessageForNotifyBefore3days(string value, DateTime deadline, string firstName, string lastName)
    {
        return "Notify before 3 days";
    }
    internal string GetMessageForNotifyBefore1day(string value, DateTime deadline, string firstName, string lastName)
    {
        return "Notify before 1 day";
    }
    internal string GetMessageForUpdateExpenses(decimal value, ExpensesType type, string firstName, string lastName)
    {
        string data = null;
        switch (type)
        {
            case ExpensesType.Administration:
                data = "";
                break;
            case ExpensesType.Battery:
                data = "";
                break;
            case ExpensesType.Cleaning:
                data = "";
                break;

            case ExpensesType.Water_Sewage:
                data = "";
                break;
            case ExpensesType.Fees:
                data = "";
                break;
            case ExpensesType.Rent:
                data = "";
                break;
            case ExpensesType.Unknown:
                data = "";
                break;
        }
        // A type outside the listed cases leaves data null, which the interpolation prints as
        // empty text.
        var text = $"Drogi {firstName} {lastName}, <br/> {data}: {value} pln";

        return text;
    }
}
