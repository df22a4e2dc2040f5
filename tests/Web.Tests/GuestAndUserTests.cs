/*
 * Checks the guest and user endpoints. Email login returns an access token and a refresh token. A
 * refresh token yields a new access token that GetProfile accepts, and the profile needs a token.
 * A user can change their own profile and password. The password test changes the admin account
 * that the shared ApiFactory gives every test in the api collection, so it sets the password back
 * at its end.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Xunit;

namespace Web.Tests;

[Collection("api")]
public class GuestAndUserTests(ApiFactory api)
{
    [Fact]
    public async Task Login_gives_a_token_pair_and_a_wrong_password_gives_code_102()
    {
        var client = api.CreateClient();

        var ok = await client.PostAsJsonAsync("/api/Guest/LoginEmail", new { email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword });
        var tokens = await ok.Content.ReadFromJsonAsync<JsonElement>();
        Assert.False(string.IsNullOrEmpty(tokens.GetProperty("accessToken").GetString()));
        Assert.False(string.IsNullOrEmpty(tokens.GetProperty("refreshToken").GetString()));

        // The same email with a wrong password must not log in, and the reply carries code 102.
        var wrong = await client.PostAsJsonAsync("/api/Guest/LoginEmail", new { email = ApiFactory.AdminEmail, password = "wrong" });
        Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
        Assert.Equal(102, (await wrong.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("code").GetInt32());
    }

    [Fact]
    public async Task Refresh_token_gives_an_access_token_the_api_accepts_and_an_unknown_one_is_refused()
    {
        var client = api.CreateClient();
        var login = await client.PostAsJsonAsync("/api/Guest/LoginEmail", new { email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword });
        var refreshToken = (await login.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("refreshToken").GetString();

        // The refresh token is escaped because it travels in the query string. The reply body is
        // the bare token string.
        var accessToken = await client.GetFromJsonAsync<string>("/api/Guest/UpdateAccessToken?refreshToken=" + Uri.EscapeDataString(refreshToken!));
        // Putting the new token on this client means GetProfile is authorised by the refreshed
        // token alone.
        client.DefaultRequestHeaders.Authorization = new("Bearer", accessToken);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/api/User/GetProfile")).StatusCode);

        // This client still sends a valid Bearer header, yet an unknown refresh token must be
        // refused with 401.
        var unknown = await client.GetAsync("/api/Guest/UpdateAccessToken?refreshToken=unknown");
        Assert.Equal(HttpStatusCode.Unauthorized, unknown.StatusCode);
    }

    [Fact]
    public async Task Profile_needs_a_token_and_shows_the_caller()
    {
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.CreateClient().GetAsync("/api/User/GetProfile")).StatusCode);

        var profile = await (await api.Admin()).GetFromJsonAsync<JsonElement>("/api/User/GetProfile");
        Assert.Equal(ApiFactory.AdminEmail, profile.GetProperty("email").GetString());
        Assert.True(profile.GetProperty("id").GetInt32() > 0);
    }

    [Fact]
    public async Task Update_changes_the_profile_and_the_password()
    {
        var client = await api.Admin();
        // id is 0, yet the change lands on the caller's own profile, as the GetProfile below
        // shows.
        var update = await client.PutAsJsonAsync("/api/User/Update", new { id = 0, firstName = "Ann", lastName = "Lee", email = ApiFactory.AdminEmail, phoneNumber = "555", newPassword = "second-pass" });
        Assert.Equal(HttpStatusCode.OK, update.StatusCode);

        var profile = await client.GetFromJsonAsync<JsonElement>("/api/User/GetProfile");
        Assert.Equal("Ann", profile.GetProperty("firstName").GetString());
        Assert.Equal("555", profile.GetProperty("phoneNumber").GetString());
        // A fresh client logs in with the old password, which must now fail with 400.
        var old = await api.CreateClient().PostAsJsonAsync("/api/Guest/LoginEmail", new { email = ApiFactory.AdminEmail, password = ApiFactory.AdminPassword });
        Assert.Equal(HttpStatusCode.BadRequest, old.StatusCode);

        var again = await api.LoginAs(ApiFactory.AdminEmail, "second-pass");
        // Restores the admin password so later tests that log in with AdminPassword keep working.
        // If an assertion above fails, this line is never reached.
        await again.PutAsJsonAsync("/api/User/Update", new { id = 0, email = ApiFactory.AdminEmail, newPassword = ApiFactory.AdminPassword });
    }
}
