/*
 * Wraps a remote dictation service's REST API with RestSharp. SetnVoqParams must run first: it
 * stores the credentials, builds the account, organization, substitution and vocabulary URLs, and
 * computes a Basic auth value, all in static fields that every instance shares. Each public method
 * then creates a RestClient for one endpoint and sends a GET, POST or DELETE through GetResponse.
 * It then either deserializes the JSON body into model objects or wraps the status and body in a
 * PostResponse. GetResponse adds auth and JSON headers and turns a 401 into
 * NvoqUnauthorizedException, while other statuses reach the callers unchanged.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace VALDATOR.ExaTrans.WinApp.Common
{
    public class nVoqApiCall
    {
        /// <summary>
        /// These fields are static, so a later SetnVoqParams call on any instance retargets every
        /// instance; until the first call, every URL is an empty string.
        /// </summary>
        private static string UserName = string.Empty;
        private static string Password = string.Empty;
        private static string nVoqDomain = string.Empty;
        private static string AccountUrl = string.Empty;
        private static string OrganizationUrl = string.Empty;
        private static string AuthHeader = string.Empty;
        private static string SubstitutionUrl = string.Empty;
        private static string VocabularyUrl = string.Empty;

        public void SetnVoqParams(string userName, string password, string domain)
        {
            UserName = userName;
            Password = password;
            nVoqDomain = domain.TrimEnd('/');
            AccountUrl = nVoqDomain + ConfigurationManager.AppSettings["nVoqAccountUrl"];
            OrganizationUrl = nVoqDomain + ConfigurationManager.AppSettings["nVoqOrganizationUrl"];
            // Basic auth value: Base64 of "user:password" encoded as ASCII, so any non-ASCII
            // character is sent as '?'.
            AuthHeader = Convert.ToBase64String(Encoding.ASCII.GetBytes(UserName + ":" + Password));
            SubstitutionUrl = AccountUrl + "/" + UserName + "/substitutions";
            VocabularyUrl = AccountUrl + "/" + UserName + "/vocabulary";
        }

        /// <summary>
        /// A null or empty identifier reads the signed-in user's own substitutions, and any other
        /// value reads that organization's list. The body is deserialized without checking the
        /// status code.
        /// </summary>
        public List<nVoqModel> GetSubstitutions(string identifier)
        {
            RestClient client = new RestClient(SubstitutionUrl);

            if (!string.IsNullOrEmpty(identifier))
            {
                client = new RestClient(OrganizationUrl + "/" + identifier + "/substitutions");
            }

            var request = new RestRequest(Method.GET);

            IRestResponse response = GetResponse(request, client);

            return new JavaScriptSerializer().Deserialize<List<nVoqModel>>(response.Content);
        }


        /// <summary>
        /// isAccount true posts to the user's own list and ignores organizationID. flag 0 sends new
        /// items under "substitutions" and flag 1 sends changed items under
        /// "updated_substitutions". flag 2 sends only the items' ids under "deleted_substitutions".
        /// Any other flag sends a POST with no body.
        /// </summary>
        public PostResponse SaveSubstitutions(List<nVoqModel> newList, bool isAccount, int flag, string organizationID)
        {
            RestClient client = null;
            PostResponse ires = new PostResponse();
            if (!isAccount)
            {
                client = new RestClient(OrganizationUrl + "/" + organizationID + "/substitutions");
            }
            else
            {
                client = new RestClient(SubstitutionUrl);  
            }

            if (client != null)
            {
                var request = new RestRequest(Method.POST);
                if (flag == 0)
                {
                    request.AddJsonBody(new { substitutions = newList });
                }
                else if (flag == 1)
                {
                    request.AddJsonBody(new { updated_substitutions = newList });
                }
                else if (flag == 2)
                {
                    request.AddJsonBody(new { deleted_substitutions = newList.Select(item => item.id).ToList() });
                }

                IRestResponse response = GetResponse(request, client);

                ires.StatusCode = response.StatusCode.ToString();
                // The raw body is serialized again as a JSON string, so content holds a quoted,
                // escaped text rather than the parsed object; for example, {"a":1} becomes
                // "{\"a\":1}".
                ires.content = JsonConvert.SerializeObject(response.Content, Formatting.Indented);
            }
            return ires;
        }

        /// <summary>
        /// 创建nVoq帐号
        /// </summary>
        /// <param name="aAccount"></param>
        /// <returns></returns>
        public PostResponse createAccount(Account aAccount)
        {
            var client = new RestClient(AccountUrl);

            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
            };
           // Null properties are left out of the request body.
           string json= JsonConvert.SerializeObject(aAccount, settings);

            var request = new RestRequest(Method.POST);
            // The pre-serialized string is added as the raw body so the null-omitting settings
            // above decide its shape, not RestSharp's own serializer.
            request.AddParameter("application/json", json, ParameterType.RequestBody);

            IRestResponse response = GetResponse(request, client);

            return new PostResponse
            {
                StatusCode = response.StatusCode.ToString(),
                content = JsonConvert.SerializeObject(response.Content, Formatting.Indented)
            };
        }

        /// <summary>
        /// 获取nVoq的account列表
        /// </summary>
        /// <returns></returns>
        public List<AccountList> getAccounts()
        {
            RestClient client = new RestClient(AccountUrl);

            var request = new RestRequest(Method.GET);

            IRestResponse response = GetResponse(request, client);

            return new JavaScriptSerializer().Deserialize<List<AccountList>>(response.Content);
        }

        /// <summary>
        /// 删除指定的account
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public string DeleteAccount(string userName)
        {
            RestClient client = new RestClient(AccountUrl + "/" + userName);
            var request = new RestRequest(Method.DELETE);
            IRestResponse response = GetResponse(request, client);

            // Returns the HttpStatusCode name, such as "OK" or "NotFound", not a number.
            return response.StatusCode.ToString();
        }

        /// <summary>
        /// 获取nvoq的Organization列表
        /// </summary>
        /// <returns></returns>
        public Organization getOrganizations()
        {
            Organization org = new Organization();

            RestClient client = new RestClient(OrganizationUrl);

            var request = new RestRequest(Method.GET);

            IRestResponse response = GetResponse(request, client);
            // HttpStatusCode.OK.ToString() is "OK", so only a 200 matches "ok". Any other status,
            // including other 2xx codes, keeps an empty Organization with the not-permitted
            // message, and the lowercased status is stored in both cases.
            string itemStatusCode = response.StatusCode.ToString().ToLower();
            if (itemStatusCode == "ok")
            {
                org = JsonConvert.DeserializeObject<Organization>(response.Content);
                org.statusDescription = response.StatusDescription;
            }
            else
            {
                org.statusDescription = "User " + UserName + " is not permitted";
            }
            org.statusCode = itemStatusCode;
            return org;
        }

        /// <summary>
        /// 根据Organization的值获取Plan列表，需要填入org
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public List<Plan> getPlansByOrganization(string identifier)
        {
            RestClient client = new RestClient(OrganizationUrl + "/" + identifier + "/plans");

            var request = new RestRequest(Method.GET);

            IRestResponse response = GetResponse(request, client);

            // Unlike the other list readers, this one uses Json.NET to deserialize.
            return JsonConvert.DeserializeObject<List<Plan>>(response.Content);

        }

        /// <summary>
        /// 获取单词列表
        /// </summary>
        /// <param name="identifier"></param>
        /// <returns></returns>
        public List<Vocabulary> GetVocabulary(string identifier)
        {
            // Same selection as GetSubstitutions: the user's own vocabulary unless an organization
            // identifier is given.
            RestClient client = new RestClient(VocabularyUrl);

            if (!string.IsNullOrEmpty(identifier))
            {
                client = new RestClient(OrganizationUrl + "/" + identifier + "/vocabulary");
            }

            var request = new RestRequest(Method.GET);

            IRestResponse response = GetResponse(request, client);

            return new JavaScriptSerializer().Deserialize<List<Vocabulary>>(response.Content);
        }

        /// <summary>
        /// 将修改过的单词列表提交到nVoq
        /// </summary>
        /// <param name="newList"></param>
        /// <param name="isAccount">true为account账号，false为organization</param>
        /// <param name="flag"></param>
        /// <param name="organizationID"></param>
        /// <returns></returns>
        public PostResponse UpdateVocabulary(List<Vocabulary> newList, bool isAccount, int flag, string organizationID)
        {
            RestClient client = null;
            PostResponse ires = new PostResponse();
            if (!isAccount)
            {
                client = new RestClient(OrganizationUrl + "/" + organizationID + "/vocabulary");
            }
            else
            {
                client = new RestClient(VocabularyUrl);
            }

            if (client != null)
            {
                var request = new RestRequest(Method.POST);
                if (flag == 0)
                {
                    request.AddJsonBody(new { vocabs = newList });
                }
                else if (flag == 1)
                {
                    request.AddJsonBody(new { updated_vocabs = newList });
                }
                else if (flag == 2)
                {
                    request.AddJsonBody(new { deleted_vocabs = newList.Select(item => item.id).ToList() });
                }

                IRestResponse response = GetResponse(request, client);

                ires.StatusCode = response.StatusCode.ToString();
                ires.content = JsonConvert.SerializeObject(response.Content, Formatting.Indented);
            }
            return ires;
        }

        /// <summary>
        /// 获取nVoq当前账号对应的organization
        /// </summary>
        public AccountAdmin GetOrganizationIdByAccount()
        {
            // First request: the signed-in user's own account record, whose user_roles.dictation
            // value is used below as an organization identifier.
            RestClient client = new RestClient(AccountUrl + "/" + UserName);

            var request = new RestRequest(Method.GET);

            IRestResponse response = GetResponse(request, client);

            AccountAdmin ret = new JavaScriptSerializer().Deserialize<AccountAdmin>(response.Content);

            // Second request: that organization, read into the same AccountAdmin type. The
            // organization record is returned only when its level is "group"; otherwise the
            // account record is returned.
            client = new RestClient(OrganizationUrl + "/" + ret.user_roles.dictation);

            request = new RestRequest(Method.GET);

            response = GetResponse(request, client);

            AccountAdmin retorg = new JavaScriptSerializer().Deserialize<AccountAdmin>(response.Content);
            if (retorg.level == "group")
            {
                return retorg;
            }
            return ret;
        }

        /// <summary>
        /// 获取请求nvoq结果值
        /// </summary>
        /// <param name="request"></param>
        /// <param name="client"></param>
        /// <returns></returns>
        private IRestResponse GetResponse(RestRequest request, RestClient client)
        {
            // Headers are added per call, and each public method builds a fresh RestRequest, so
            // every request gets exactly one set.
            request.AddHeader("Authorization", "Basic " + AuthHeader);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Cache-Control", "no-cache");
            request.AddHeader("Content-Type", "application/json");
            var response = client.Execute(request);
            // Only a 401 throws; other error statuses are returned for the callers to inspect. The
            // response's ErrorException becomes the inner exception.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new NvoqUnauthorizedException(response.ErrorException);
            }
            return response;
        }
    }

    /// <summary>
    /// Its message is fixed to "Unauthorized" so callers can catch credential failures apart from
    /// other errors.
    /// </summary>
    public class NvoqUnauthorizedException : Exception
    {
        public NvoqUnauthorizedException() { }
        public NvoqUnauthorizedException(Exception innerException)
        : base("Unauthorized", innerException)
        {
        }
    }
}
