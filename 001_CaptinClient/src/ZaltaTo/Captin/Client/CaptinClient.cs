/*
 * Wraps a web API for agencies, agents, briefs, welfare checks, accounts and team locations in
 * async methods. Most methods put their arguments in a string dictionary, join the connection
 * manager's BaseURL to a resource path with MainSiteUrl, and append the query with
 * GetQueryStringUrl. They then pass the URL, auth token and cancellation token to the shared
 * httpRepository and return its ApiResult. The three account form methods use HttpWebRequest
 * directly: they GET a page to capture an antiforgery cookie and hidden token, POST form-encoded
 * fields with both, and read the outcome from response cookies.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZaltaTo.Captin.Client.Extensions;
using ZaltaTo.Captin.Client.Services;
using ZaltaTo.Captin.Client.Services.Interface;
using ZaltaTo.Captin.Client.Services.Response;
using ZaltaTo.Captin.Infrastructure;
using ZaltaTo.Captin.Infrastructure.Data;
using ZaltaTo.Captin.Models;
using ZaltaTo.Captin.Models.Agency;
using ZaltaTo.Captin.Models.Brief;
using ZaltaTo.Captin.Models.Resources;
using ZaltaTo.Captin.Models.Team;
using Xamarin.Forms.Internals;
using Models.Lead;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZaltaTo.Captin.Models.ActivityLog;
using ZaltaTo.Captin.Models.OfficerWelfareCheck;

namespace ZaltaTo.Captin.Client
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class CaptinClient : BaseRepository, ICaptinClient, IHubClient
    {
        /// <summary>
        /// captin group connection object
        /// </summary>
        public ICaptinConnectionManager connectionManager;

        /// <summary>
        /// login user name
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// connection manager
        /// </summary>
        public ICaptinConnectionManager ConnectionManager
        {
            get
            {
                return this.connectionManager;
            }

            set
            {
                this.connectionManager = value;
            }
        }

        /// <summary>
        /// Http repository for custom call
        /// </summary>
        private IHttpRepository httpRepository;

        /// <summary>
        /// agency groups
        /// </summary>
        private List<string> Groups = new List<string>();

        /// <summary>
        /// system messages
        /// </summary>
        private List<string> systemMessages = new List<string>();

        /// <summary>
        /// User Name Id map
        /// </summary>
        private Dictionary<string, string> UsernameIDMap = new Dictionary<string, string>();


        /// <summary>
        /// Initializes a new instance of the CaptinClient type.
        /// </summary>
        public CaptinClient(ICaptinConnectionManager manager, IHttpRepository httpRepository)
        {
            // Stores the manager first; the next line writes to it, so a null manager fails here
            // with a NullReferenceException.
            this.connectionManager = manager;
            // Hands the same repository to the manager, so the manager and this client share one
            // repository instance.
            this.connectionManager.HttpRepository = httpRepository;
            this.httpRepository = httpRepository;
        }

        /// <summary>
        /// Joins the base URL and resource, then appends the query; this is the two-step pattern
        /// the service methods below write out inline.
        /// </summary>
        private string BuildUrlWithQueryParameters(string baseUrl, string resource, Dictionary<string, string> queryParams)
        {
            var strUrl = MainSiteUrl(baseUrl, resource);
            return GetQueryStringUrl(queryParams, strUrl);
        }

        /// <summary>
        /// Awaits the supplied call and returns its result; the bare throw rethrows any exception
        /// with its original stack trace, so callers see the same failure as without this wrapper.
        /// </summary>
        private async Task<ApiResult<T>> ExecuteApiCall<T>(Func<Task<ApiResult<T>>> apiCall)
        {
            try
            {
                return await apiCall();
            }
            catch (Exception ex)
            {
                var innerException = ex.InnerException;
                throw;
            }
        }

        #region Global Call
        /// <summary>
        /// Delegates authentication to the connection manager and records the username only after
        /// that call completes, so a login that throws leaves Username unchanged.
        /// </summary>
        public virtual async Task<UserInfo> LoginAsync(string username, string password, bool isSimulationServer = true)
        {
            UserInfo result = await this.connectionManager.LoginAsync(username, password);
            this.Username = username;

            return result;
        }

        /// <summary>
        /// Logouts the async.
        /// </summary>
        /// <returns>The async.</returns>
        public virtual async Task LogoutAsync()
        {
        }

        #endregion

        #region GetAgency Manager

        /// <summary>
        /// Fetches one agency by id; the Guid is sent in its default hyphenated text form as the
        /// agencyId query value.
        /// </summary>
        public async Task<ApiResult<Agency>> GetAgencyDetails(Guid agencyId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agencyId", agencyId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetAgency);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<Agency>(strUrl, authToken, token);
        }

        #endregion
        #region Agency Agent Service Methods
        /// <summary>
        /// Resolves an agent's id from an email address. The endpoint depends on the token: a null
        /// or empty authToken selects GetAgentWithoutToken, and any other value selects GetAgent;
        /// the token is still passed to the repository either way.
        /// </summary>
        public async Task<ApiResult<Guid>> GetAgentId(string agentEmailId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agentEmailId", agentEmailId }
            };

            var apiUrl = !string.IsNullOrEmpty(authToken) ? APIUrlResource.GetAgent : APIUrlResource.GetAgentWithoutToken;
            var strUrl = MainSiteUrl(connectionManager.BaseURL, apiUrl);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<Guid>(strUrl, authToken, token);
        }

        /// <summary>
        /// Returns the profile for one agent, whose id is sent under the query key agentId.
        /// </summary>
        public async Task<ApiResult<Agent>> GetAgentProfileDetails(Guid agentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agentId", agentId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetAgentProfile);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<Agent>(strUrl, authToken, token);
        }

        /// <summary>
        /// Asks the server whether the officer is an app-level admin; unlike the agency and
        /// incident checks below, only the officer id is sent.
        /// </summary>
        public async Task<ApiResult<bool>> CheckAgentasAppAdmin(Guid officerId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "officerId", officerId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckAppAdmin);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<bool>(strUrl, authToken, token);
        }

        /// <summary>
        /// The role checks from here on share one shape: agencyId and officerId, plus incidentId
        /// for the incident-scoped roles, go into the query of a GET whose boolean answer comes
        /// back wrapped in ApiResult; only the resource path differs.
        /// </summary>
        public async Task<ApiResult<bool>> CheckAgentasAgnecyAdmin(Guid agencyId, Guid officerId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agencyId", agencyId.ToString() },
                { "officerId", officerId.ToString() }

            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckAgentasAgencyAdmin);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<bool>(strUrl, authToken, token);
        }

        public async Task<ApiResult<bool>> CheckAgentasCallCenterAdmin(Guid agencyId, Guid officerId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agencyId", agencyId.ToString() },
                { "officerId", officerId.ToString() }

            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckAgentasCallCenterAdmin);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<bool>(strUrl, authToken, token);
        }

        /// <summary>
        /// Incident-scoped check: the answer depends on the incident as well as the agency and
        /// officer, so all three ids are sent.
        /// </summary>
        public async Task<ApiResult<bool>> CheckAgentasIC(Guid agencyId, Guid officerId, Guid incidentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agencyId", agencyId.ToString() },
                { "officerId", officerId.ToString() },
                { "incidentId", incidentId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckAgentasIC);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<bool>(strUrl, authToken, token);
        }

        public async Task<ApiResult<bool>> CheckAgentasILC(Guid agencyId, Guid officerId, Guid incidentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agencyId", agencyId.ToString() },
                { "officerId", officerId.ToString() },
                { "incidentId", incidentId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckAgentasILC);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<bool>(strUrl, authToken, token);
        }

        public async Task<ApiResult<bool>> CheckAgentasFieldOfficer(Guid agencyId, Guid officerId, Guid incidentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agencyId", agencyId.ToString() },
                { "officerId", officerId.ToString() },
                { "incidentId", incidentId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckAgentasFieldOfficer);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<bool>(strUrl, authToken, token);
        }

        /// <summary>
        /// Tipline operator is checked at agency level here, so no incident id is sent.
        /// </summary>
        public async Task<ApiResult<bool>> CheckAgentasTiplineOperator(Guid agencyId, Guid officerId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agencyId", agencyId.ToString() },
                { "officerId", officerId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckAgentAsTiplineOperator);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<bool>(strUrl, authToken, token);
        }

        /// <summary>
        /// The agent's id is sent under the key officerId, matching the role checks, while the
        /// neighbouring permission and status calls use agentId; the response is deserialised as a
        /// BitString.
        /// </summary>
        public async Task<ApiResult<BitString>> GetAgentEffectivePermissionsAsync(Guid agentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "officerId", agentId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetAgentEffectivePermissions);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<BitString>(strUrl, authToken, token);
        }

        /// <summary>
        /// Returns the permissions as a string, with the id sent under the key agentId, from a
        /// different endpoint than the BitString form above.
        /// </summary>
        public async Task<ApiResult<string>> GetAgentPermissionsAsync(Guid agentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agentId", agentId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetAgentPermissions);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<string>(strUrl, authToken, token);
        }

        /// <summary>
        /// Reads whether the agent is active as a boolean.
        /// </summary>
        public async Task<ApiResult<bool>> CheckAgentActiveStatus(Guid agentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agentId", agentId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckAgentActiveStatus);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<bool>(strUrl, authToken, token);
        }

        /// <summary>
        /// Records activation by POSTing the current UTC time as the body. A non-null Data marks
        /// the result successful with a fixed message; otherwise only Cancelled is set, and
        /// whatever Message the repository produced is kept.
        /// </summary>
        public async Task<ApiResult<CheckInOut>> ActivateAgentAsync(Guid agentID, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agentId", agentID.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.ActiveAgent);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            var result = await httpRepository.PostAsync<CheckInOut>(strUrl, DateTime.UtcNow, authToken, token);
            if (result.Data != null)
            {
                result.Success = true;
                result.Message = "Activation time updated";
            }
            else
                result.Cancelled = true;

            return result;
        }

        /// <summary>
        /// Deactivation mirrors activation but uses PUT and carries otherReason in the query. On a
        /// null Data it sets both Cancelled and a failure message.
        /// </summary>
        public async Task<ApiResult<CheckInOut>> DeactivateAgentAsync(Guid agentID, string otherReason, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agentId", agentID.ToString() },
                { "otherReason", otherReason}
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.DeactivateAgent);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            var result = await httpRepository.PutAsync<CheckInOut>(strUrl, DateTime.UtcNow, authToken, token);
            if (result.Data != null)
            {
                result.Success = true;
                result.Message = "Deactivation time updated";
            }
            else
            {
                result.Cancelled = true;
                result.Message = "Deactivation Failed";
            }

            return result;
        }
        #endregion

        #region Brief Service

        /// <summary>
        /// Get all team briefs
        /// </summary>
        /// <param name="incidentId"></param>
        /// <param name="authToken"></param>
        /// <param name="token"></param>
        /// <param name="skip"></param>
        /// <param name="take"></param>
        /// <param name="searchText"></param>
        /// <returns></returns>
        public async Task<ApiResult<Brief>> GetBriefByIncident(string incidentId, string authToken, CancellationToken token,
                                                               int skip = 0, int take = 0, string searchText = null)
        {
            // skip and take are always sent as text, so with the defaults the query carries skip=0
            // and take=0; searchText enters the dictionary as given, including null.
            var queryParams = new Dictionary<string, string> {
                { "incidentId", incidentId },
                { "skip", skip.ToString() },
                { "take", take.ToString() },
                { "searchText", searchText }
            };

            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetBrief);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await this.httpRepository.GetAsync<Brief>(strUrl, authToken, token);
        }

        /// <summary>
        /// Get brif by id
        /// </summary>
        /// <param name="briefId"></param>
        /// <param name="authToken"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<ApiResult<Brief>> GetBriefById(Guid briefId, string authToken,
                                                         CancellationToken token)
        {
            // Single-brief lookup by id.
            var queryParams = new Dictionary<string, string> {
                { "briefId", briefId.ToString() },
            };

            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetBriefById);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await this.httpRepository.GetAsync<Brief>(strUrl, authToken, token);
        }

        /// <summary>
        /// Get brif update  by id 
        /// </summary>
        /// <param name="briefUpdateId"></param>
        /// <param name="authToken"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<ApiResult<BriefUpdate>> GetBriefUpdateById(Guid briefUpdateId, string authToken, CancellationToken token)
        {
            // Same pattern as GetBriefById, but for one brief update, deserialised as BriefUpdate.
            var queryParams = new Dictionary<string, string> {
                { "briefUpdateId", briefUpdateId.ToString() },
            };

            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetBriefUpdateById);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await this.httpRepository.GetAsync<BriefUpdate>(strUrl, authToken, token);
        }

        #endregion

        #region OfficerWelfare Check
        /// <summary>
        /// Posts the welfare check to the AddOfficerWelfareCheck resource. The object appears
        /// twice: as the request body and, through its ToString text, as the officerWelfareCheck
        /// query value next to the editor's id.
        /// </summary>
        public async Task<ApiResult<OfficerWelfareCheck>> UpdateOfficerWelfareCheck(OfficerWelfareCheck officerWelfareCheck, Guid editorId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "officerWelfareCheck", officerWelfareCheck.ToString()},
                { "editorId", editorId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.AddOfficerWelfareCheck);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.PostAsync<OfficerWelfareCheck>(strUrl, officerWelfareCheck, authToken, token);
        }

        /// <summary>
        /// Fetches one welfare check by its id.
        /// </summary>
        public async Task<ApiResult<OfficerWelfareCheck>> GetOfficerWelfareCheckDetails(Guid officerWelfareCheckId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "officerWelfareCheckId", officerWelfareCheckId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetOfficerWelfareCheckDetails);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await httpRepository.GetAsync<OfficerWelfareCheck>(strUrl, authToken, token);
        }

        #endregion
        #region Account Manager
        /// <summary>
        /// Sends Temporary Password
        /// </summary>
        /// <param name="emailId">Email Id of the User</param>
        /// <param name="emailTitle">Email Title - selected in the web interface used in the email generated in the server</param>
        /// <returns>True - If mail is sent and false if error</returns>
        public async Task<bool> SendTemporaryPassword(string emailId, string emailTitle = "Temporary Password")
        {

            // Both values start empty; if the form GET does not answer with OK, the token stays
            // empty and the POST below still goes out with an empty __RequestVerificationToken.
            Cookie antiForgeryCookie = null;
            string token = string.Empty;

            // Built by plain concatenation of BaseURL and resource, without MainSiteUrl; the POST
            // reuses this URL with a trailing slash.
            string url = connectionManager.BaseURL + APIUrlResource.ForgetPassword;

            HttpWebRequest formRequest = HttpWebRequest.Create(url) as HttpWebRequest;
            formRequest.Method = "GET";

            // HttpWebResponse.Cookies is filled only when the request has a CookieContainer, so
            // this is what lets the antiforgery cookie be found.
            formRequest.CookieContainer = new CookieContainer();
            // HttpWebRequest raises WebException for error statuses, so such failures propagate to
            // the caller instead of producing false.
            using (HttpWebResponse formResponse = await formRequest.GetResponseAsync() as HttpWebResponse)
            {
                // Keeps the cookie whose name starts with the antiforgery prefix; if several
                // match, the last one wins.
                foreach (Cookie cook in formResponse.Cookies)
                {
                    if (cook.Name.StartsWith(".AspNetCore.Antiforgery."))
                    {
                        antiForgeryCookie = cook;
                    }
                }

                if (formResponse.StatusCode == HttpStatusCode.OK)
                {
                    var responseStream = formResponse.GetResponseStream();
                    StreamReader sr = null;

                    // Decodes with the charset named by the server when there is one, otherwise
                    // with StreamReader's default of UTF-8 with byte-order-mark detection.
                    if (formResponse.CharacterSet == null)
                    {
                        sr = new StreamReader(responseStream);
                    }
                    else
                    {
                        sr = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(formResponse.CharacterSet));
                    }

                    var html = sr.ReadToEnd();
                    // Locates the hidden field's value by position. For html containing
                    // __RequestVerificationToken" type="hidden" value="abc", valueIndex is where
                    // value= begins and tokenStart skips the seven characters value=" to land on
                    // a. tokenEnd finds the closing quote three characters later, and
                    // Substring(tokenStart, 3) yields abc. This relies on the name appearing
                    // before its value attribute in the markup.
                    int tokenNameIndex = html.IndexOf("__RequestVerificationToken");
                    int valueIndex = html.IndexOf("value=", tokenNameIndex + 26); // __RequestVerificationToken has 26 characters
                                                                  // value="
                    int tokenStart = valueIndex + 7;
                    int tokenEnd = html.IndexOf("\"", valueIndex + 7);
                    token = html.Substring(tokenStart, tokenEnd - tokenStart);

                    sr.Close();
                }
            }

            // emailId and emailTitle are URL-encoded, the flag is sent as True, the text of
            // true.ToString(), and the token is appended as read from the page.
            string postData = "Input.Email=" + WebUtility.UrlEncode(emailId) + "&Input.IsSendTemporaryPassword=" + true.ToString() + "&Input.EmailTitle=" + WebUtility.UrlEncode(emailTitle) + "&__RequestVerificationToken=" + token;

            // The POST carries the antiforgery cookie from the GET alongside the token in the
            // body, because the ASP.NET Core antiforgery check pairs the two.
            HttpWebRequest postRequest = HttpWebRequest.Create(url + "/") as HttpWebRequest;
            postRequest.Method = "POST";
            postRequest.ContentType = "application/x-www-form-urlencoded";
            postRequest.CookieContainer = new CookieContainer();
            postRequest.CookieContainer.Add(antiForgeryCookie);

            // The same byte array sets ContentLength and is the body that gets written, so the
            // declared length and the body always match.
            byte[] byteArray = Encoding.UTF8.GetBytes(postData);

            // Set the ContentLength property of the WebRequest.
            postRequest.ContentLength = byteArray.Length;

            // Get the request stream.
            using (Stream dataStream = await postRequest.GetRequestStreamAsync())
            {
                // Write the data to the request stream.
                await dataStream.WriteAsync(byteArray, 0, byteArray.Length);
            }

            // Success is reported only through a response cookie: the result is true only when
            // IsTemporaryPasswordSuccess is present with the exact value "true", and any other
            // outcome falls through to false.
            using (HttpWebResponse postResponse = await postRequest.GetResponseAsync() as HttpWebResponse)
            {
                Cookie temporaryPasswordSent = postResponse.Cookies["IsTemporaryPasswordSuccess"];

                // return true if the temporary password was sent else false
                if (temporaryPasswordSent != null && temporaryPasswordSent.Value == "true")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// reset password using email id 
        /// </summary>
        /// <param name="emailId"></param>
        /// <param name="newPassword"></param>
        /// <returns></returns>
        public async Task<bool> ResetAgentPassword(string emailId, string newPassword)
        {
            // Follows the same GET-token-then-POST sequence as SendTemporaryPassword, but the form
            // GET is built through MainSiteUrl with the email in the query.
            Cookie antiForgeryCookie = null;
            string token = string.Empty;

            var queryParams = new Dictionary<string, string> {
                { "email", emailId.ToString() }
            };
            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.ResetPassword);
            url = GetQueryStringUrl(queryParams, url);

            HttpWebRequest formRequest = HttpWebRequest.Create(url) as HttpWebRequest;
            formRequest.Method = "GET";

            formRequest.CookieContainer = new CookieContainer();
            // As in SendTemporaryPassword, error statuses surface as WebException, and a non-OK
            // success status leaves the token empty.
            using (HttpWebResponse formResponse = await formRequest.GetResponseAsync() as HttpWebResponse)
            {
                foreach (Cookie cook in formResponse.Cookies)
                {
                    if (cook.Name.StartsWith(".AspNetCore.Antiforgery."))
                    {
                        antiForgeryCookie = cook;
                    }
                }

                if (formResponse.StatusCode == HttpStatusCode.OK)
                {
                    var responseStream = formResponse.GetResponseStream();
                    StreamReader sr = null;

                    if (formResponse.CharacterSet == null)
                    {
                        sr = new StreamReader(responseStream);
                    }
                    else
                    {
                        sr = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(formResponse.CharacterSet));
                    }

                    var html = sr.ReadToEnd();
                    int tokenNameIndex = html.IndexOf("__RequestVerificationToken");
                    int valueIndex = html.IndexOf("value=", tokenNameIndex + 26); // __RequestVerificationToken has 26 characters
                                                                  // value="
                    int tokenStart = valueIndex + 7;
                    int tokenEnd = html.IndexOf("\"", valueIndex + 7);
                    token = html.Substring(tokenStart, tokenEnd - tokenStart);

                    sr.Close();
                }
            }

            // Email and new password are URL-encoded; the token is appended as read from the page.
            string postData = "Input.Email=" + WebUtility.UrlEncode(emailId) + "&Input.Password=" + WebUtility.UrlEncode(newPassword) + "&__RequestVerificationToken=" + token;

            // The POST targets BaseURL plus the resource with a trailing slash, built by
            // concatenation and without the email query used for the GET.
            HttpWebRequest postRequest = HttpWebRequest.Create(connectionManager.BaseURL + APIUrlResource.ResetPassword + "/") as HttpWebRequest;
            postRequest.Method = "POST";
            postRequest.ContentType = "application/x-www-form-urlencoded";
            postRequest.CookieContainer = new CookieContainer();
            postRequest.CookieContainer.Add(antiForgeryCookie);

            byte[] byteArray = Encoding.UTF8.GetBytes(postData);

            // Set the ContentLength property of the WebRequest.
            postRequest.ContentLength = byteArray.Length;

            // Get the request stream.
            using (Stream dataStream = await postRequest.GetRequestStreamAsync())
            {
                // Write the data to the request stream.
                await dataStream.WriteAsync(byteArray, 0, byteArray.Length);
            }

            using (HttpWebResponse postResponse = await postRequest.GetResponseAsync() as HttpWebResponse)
            {
                // The result comes from the isPasswordResetSuccess cookie and is true only when
                // its value is exactly "true".
                Cookie isPasswordReset = postResponse.Cookies["isPasswordResetSuccess"];
                if (isPasswordReset != null && isPasswordReset.Value == "true")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Flags the agent's password as temporary with an empty-string PUT body. Like GetAgentId,
        /// a null or empty authToken switches to the WithoutToken endpoint. isRefreshToUser travels
        /// as True or False.
        /// </summary>
        public async Task<ApiResult<bool>> MarkAgentPasswordToTemporary(Guid agentId, string authToken, CancellationToken token, bool isRefreshToUser = false)
        {
            var queryParams = new Dictionary<string, string> {
                { "agentId", agentId.ToString() },
                { "isRefreshToUser", isRefreshToUser.ToString()}
            };
            var apiUrl = !string.IsNullOrEmpty(authToken) ? APIUrlResource.MarkTemporaryPassword : APIUrlResource.MarkTemporaryPasswordWithoutToken;
            var strUrl = MainSiteUrl(connectionManager.BaseURL, apiUrl);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await this.httpRepository.PutAsync<bool>(strUrl, "", authToken, token);
        }

        /// <summary>
        /// Counterpart that flags the password back to default; it always uses the token endpoint.
        /// </summary>
        public async Task<ApiResult<bool>> MarkAgentPasswordToDefault(Guid agentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "agentId", agentId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.MarkDefaultPassword);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await this.httpRepository.PutAsync<bool>(strUrl, "", authToken, token);
        }

        /// <summary>
        /// Checks an email against existing accounts, sending checkAgentId with it; the answer is
        /// deserialised as UserInfo.
        /// </summary>
        public async Task<ApiResult<UserInfo>> CheckEmailAddressExist(string emailId, Guid checkAgentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "emailId", emailId.ToString() },
                { "checkAgentId", checkAgentId.ToString() }
            };
            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.CheckEmailAddressExist);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await this.httpRepository.GetAsync<UserInfo>(strUrl, authToken, token);
        }

        /// <summary>
        /// Registers an account through the same antiforgery form sequence, but reports through an
        /// ApiResult with three outcomes: added, email already taken, or a generic server problem.
        /// </summary>
        public async Task<ApiResult<bool>> RegisterNewUser(string email, string password, string phoneNumber = null)
        {
            // The result is built locally rather than by the repository, and only Success and
            // Message are set on it below.
            ApiResult<bool> apiResult = new ApiResult<bool>();
            Cookie antiForgeryCookie = null;
            string token = string.Empty;

            var url = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.RegisterNewUser);

            HttpWebRequest formRequest = HttpWebRequest.Create(url) as HttpWebRequest;
            formRequest.Method = "GET";

            formRequest.CookieContainer = new CookieContainer();
            using (HttpWebResponse formResponse = await formRequest.GetResponseAsync() as HttpWebResponse)
            {
                foreach (Cookie cook in formResponse.Cookies)
                {
                    if (cook.Name.StartsWith(".AspNetCore.Antiforgery."))
                    {
                        antiForgeryCookie = cook;
                    }
                }

                if (formResponse.StatusCode == HttpStatusCode.OK)
                {
                    var responseStream = formResponse.GetResponseStream();
                    StreamReader sr = null;

                    if (formResponse.CharacterSet == null)
                    {
                        sr = new StreamReader(responseStream);
                    }
                    else
                    {
                        sr = new StreamReader(responseStream, System.Text.Encoding.GetEncoding(formResponse.CharacterSet));
                    }

                    var html = sr.ReadToEnd();
                    int tokenNameIndex = html.IndexOf("__RequestVerificationToken");
                    int valueIndex = html.IndexOf("value=", tokenNameIndex + 26); // __RequestVerificationToken has 26 characters
                                                                  // value="
                    int tokenStart = valueIndex + 7;
                    int tokenEnd = html.IndexOf("\"", valueIndex + 7);
                    token = html.Substring(tokenStart, tokenEnd - tokenStart);

                    sr.Close();
                }
            }

            // A null phoneNumber passes through WebUtility.UrlEncode as null and concatenates as
            // an empty string, so Input.PhoneNumber is then sent empty.
            string postData = "Input.Email=" + WebUtility.UrlEncode(email) + "&Input.Password=" + WebUtility.UrlEncode(password) + "&Input.PhoneNumber=" + WebUtility.UrlEncode(phoneNumber) + "&__RequestVerificationToken=" + token;

            HttpWebRequest postRequest = HttpWebRequest.Create(url + "/") as HttpWebRequest;
            postRequest.Method = "POST";
            postRequest.ContentType = "application/x-www-form-urlencoded";
            postRequest.CookieContainer = new CookieContainer();
            postRequest.CookieContainer.Add(antiForgeryCookie);

            byte[] byteArray = Encoding.UTF8.GetBytes(postData);

            // Set the ContentLength property of the WebRequest.
            postRequest.ContentLength = byteArray.Length;

            // Get the request stream.
            using (Stream dataStream = await postRequest.GetRequestStreamAsync())
            {

                // Write the data to the request stream.
                await dataStream.WriteAsync(byteArray, 0, byteArray.Length);
            }

            // Cookies are checked in order: isUserAdded equal to "true" wins first, then
            // EmailExist equal to "true". If neither matches, control leaves the using block and
            // the generic failure below is returned.
            using (HttpWebResponse postResponse = await postRequest.GetResponseAsync() as HttpWebResponse)
            {
                Cookie isUserAdded = postResponse.Cookies["isUserAdded"];

                // return true if User is Added else false
                if (isUserAdded != null && isUserAdded.Value == "true")
                {
                    apiResult.Success = true;
                    apiResult.Message = "UserAdded";
                    return apiResult;
                }

                Cookie emailexist = postResponse.Cookies["EmailExist"];
                if (emailexist != null && emailexist.Value == "true")
                {
                    apiResult.Success = false;
                    apiResult.Message = "Email already exists";
                    return apiResult;
                }
            }

            apiResult.Success = false;
            apiResult.Message = "Server problem, please contact admin";
            return apiResult;
        }

        #endregion

        #region Nearby Services

        /// <summary>
        /// Returns the located officers for an incident as a list of Agent.
        /// </summary>
        public async Task<ApiResult<List<Agent>>> GetTeamOfficersLocation(Guid incidentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "incidentId", incidentId.ToString() }
            };

            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetTeamOfficersLocation);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await this.httpRepository.GetAsync<List<Agent>>(strUrl, authToken, token);
        }

        /// <summary>
        /// Same incident query against GetTeamLeadLocation, deserialised as a list of
        /// InvestigativeTeam.
        /// </summary>
        public async Task<ApiResult<List<InvestigativeTeam>>> GetTeamLeadLocation(Guid incidentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "incidentId", incidentId.ToString() }
            };

            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetTeamLeadLocation);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await this.httpRepository.GetAsync<List<InvestigativeTeam>>(strUrl, authToken, token);
        }

        /// <summary>
        /// Same incident query against GetInvestigativeLeadLocation, deserialised as a list of
        /// InvestigativeLead.
        /// </summary>
        public async Task<ApiResult<List<InvestigativeLead>>> GetInvestigativeLeadLocation(Guid incidentId, string authToken, CancellationToken token)
        {
            var queryParams = new Dictionary<string, string> {
                { "incidentId", incidentId.ToString() }
            };

            var strUrl = MainSiteUrl(connectionManager.BaseURL, APIUrlResource.GetInvestigativeLeadLocation);
            strUrl = GetQueryStringUrl(queryParams, strUrl);

            return await this.httpRepository.GetAsync<List<InvestigativeLead>>(strUrl, authToken, token);
        }

        #endregion
    }
}
