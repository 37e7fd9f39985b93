// Stand-in for the Captin server (not in this repository): the HTML form flows (forgot password, reset password, register) with an antiforgery token and the result cookies that CaptinClient reads.
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using ZaltaTo.Captin.Infrastructure.Data;
using ZaltaTo.Captin.Models.Agency;

namespace CaptinServer
{
    /// <summary>
    /// GET route: a page whose form holds <c>name="__RequestVerificationToken" type="hidden" value="..."</c> and a cookie
    /// <c>.AspNetCore.Antiforgery.Captin</c>; the token is an HMAC of the cookie. POST route + "/": checks the pair, does
    /// the work and sets the result cookie (IsTemporaryPasswordSuccess, isPasswordResetSuccess, isUserAdded / EmailExist).
    /// </summary>
    public static class FormFlows
    {
        private const string CookieName = ".AspNetCore.Antiforgery.Captin";
        private static readonly byte[] Secret = RandomNumberGenerator.GetBytes(32);

        public static void Map(WebApplication app)
        {
            Flow(app, "ForgetPassword", "Forgot password", "<input name=\"Input.Email\" /><input name=\"Input.EmailTitle\" />", SendTemporaryPassword);
            Flow(app, "ResetPassword", "Reset password", "<input name=\"Input.Email\" /><input name=\"Input.Password\" type=\"password\" />", ResetPassword);
            Flow(app, "RegisterNewUser", "Register", "<input name=\"Input.Email\" /><input name=\"Input.Password\" type=\"password\" /><input name=\"Input.PhoneNumber\" />", Register);
        }

        private static void Flow(WebApplication app, string key, string title, string fields, Func<Store, IFormCollection, HttpResponse, string> post)
        {
            var route = CaptinServerApp.Route(key);
            app.MapGet(route, (HttpContext http) =>
            {
                var cookie = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                http.Response.Cookies.Append(CookieName, cookie, new CookieOptions { Path = "/", HttpOnly = true });
                var html = "<!DOCTYPE html><html><head><title>" + title + "</title></head><body><h1>" + title + "</h1>"
                    + "<form method=\"post\" action=\"" + route + "/\">" + fields
                    + "<input name=\"__RequestVerificationToken\" type=\"hidden\" value=\"" + TokenFor(cookie) + "\" />"
                    + "<button type=\"submit\">Submit</button></form></body></html>";
                return Results.Content(html, "text/html; charset=utf-8");
            });
            app.MapPost(route, async (HttpContext http) =>
            {
                var form = await http.Request.ReadFormAsync();
                var cookie = http.Request.Cookies[CookieName];
                if (string.IsNullOrEmpty(cookie) || form["__RequestVerificationToken"] != TokenFor(cookie))
                {
                    return Results.Content("<html><body>The antiforgery token is missing or not valid.</body></html>", "text/html", Encoding.UTF8, 400);
                }
                var store = http.RequestServices.GetRequiredService<Store>();
                string message;
                lock (store)
                {
                    message = post(store, form, http.Response);
                }
                return Results.Content("<!DOCTYPE html><html><body><p>" + WebUtility.HtmlEncode(message) + "</p></body></html>", "text/html; charset=utf-8");
            });
        }

        private static string TokenFor(string cookie) => Convert.ToHexString(HMACSHA256.HashData(Secret, Encoding.UTF8.GetBytes(cookie)));

        private static void Result(HttpResponse response, string name, bool value) =>
            response.Cookies.Append(name, value ? "true" : "false", new CookieOptions { Path = "/" });

        /// <summary>Sets a new temporary password and "e-mails" it by printing it.</summary>
        private static string SendTemporaryPassword(Store store, IFormCollection form, HttpResponse response)
        {
            var officer = store.OfficerByEmail(form["Input.Email"]);
            if (officer == null || !bool.TryParse(form["Input.IsSendTemporaryPassword"], out var send) || !send)
            {
                Result(response, "IsTemporaryPasswordSuccess", false);
                return "No officer with that e-mail address.";
            }
            var password = "Tmp" + RandomNumberGenerator.GetInt32(100000, 999999) + "!";
            officer.Password = password;
            officer.Agent.IsTemporaryPassword = true;
            Console.WriteLine("[mail] to " + officer.Agent.Email + ": " + (string.IsNullOrEmpty(form["Input.EmailTitle"]) ? "Temporary Password" : form["Input.EmailTitle"].ToString())
                + ": temporary password " + password);
            Result(response, "IsTemporaryPasswordSuccess", true);
            return "A temporary password has been sent.";
        }

        /// <summary>Replaces the password of an officer who logged in with a temporary one.</summary>
        private static string ResetPassword(Store store, IFormCollection form, HttpResponse response)
        {
            var officer = store.OfficerByEmail(form["Input.Email"]);
            string password = form["Input.Password"];
            if (officer == null || !officer.Agent.IsTemporaryPassword || string.IsNullOrEmpty(password) || password.Length < 6)
            {
                Result(response, "isPasswordResetSuccess", false);
                return "The password could not be reset.";
            }
            officer.Password = password;
            Result(response, "isPasswordResetSuccess", true);
            return "Your password has been reset.";
        }

        /// <summary>Adds a Field Officer of the first agency.</summary>
        private static string Register(Store store, IFormCollection form, HttpResponse response)
        {
            string email = form["Input.Email"];
            string password = form["Input.Password"];
            if (store.OfficerByEmail(email) != null)
            {
                Result(response, "EmailExist", true);
                return "The e-mail address is already registered.";
            }
            if (string.IsNullOrWhiteSpace(email) || !email.Contains('@') || string.IsNullOrEmpty(password))
            {
                Result(response, "isUserAdded", false);
                return "E-mail and password are required.";
            }
            var agency = store.Agencies.First();
            var agent = new Agent
            {
                Id = Guid.NewGuid(),
                Email = email.Trim(),
                FirstName = email.Split('@')[0],
                LastName = "",
                CellPhone = form["Input.PhoneNumber"],
                AgencyID = agency.Id,
                Agency = agency,
                CreatedDateTime = DateTime.UtcNow,
            };
            store.Officers[agent.Id] = new Officer { Agent = agent, Password = password, Roles = { CaptinConstants.DefaultRoles[CaptinConstants.FieldOfficer] } };
            store.RefreshRoles(agent.Id);
            Console.WriteLine("[mail] to " + agent.Email + ": welcome to " + agency.Name);
            Result(response, "isUserAdded", true);
            return "The officer has been registered.";
        }
    }
}
