/*
 * Request helpers that model subclasses use to call the API at ApiMap.ApiUri, each through the one
 * HttpClient this instance owns. Every helper first checks connectivity, then sends a GET, a JSON
 * POST, a form-url-encoded POST or a multipart POST, and logs the method, address, request body
 * and response text or error message through SessionService.SetLog. The *WithReturn variants
 * expect a JSON envelope with a boolean "execucao" and a "retorno" payload. They return the
 * payload when "execucao" is true and otherwise pass the envelope to SendMessage, which raises an
 * app-wide alert. Response and HttpStatusCode are shared state, overwritten by whichever request
 * last got a response on this instance. Exceptions inside a request are caught, logged, reported
 * to ErrorService and turned into null or default.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Net.Http.Headers;
using System.Web;
using SysaVo.Services;
using Xamarin.Essentials;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using System.Net;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace SysaVo.Models
{
    /// <summary>
    /// Opt-in serialization means only members marked with JsonProperty reach JSON, so the HTTP
    /// client and the response state below stay out of serialized models.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BaseModel : ObservableObject
    {
        /// <summary>
        /// Created per model instance rather than shared, so the no-cache header set in the
        /// constructor applies to every request this instance sends.
        /// </summary>
        private readonly HttpClient HttpClient = new HttpClient();
        /// <summary>
        /// Holds the last response received. An offline return or an exception before a response
        /// leaves the earlier value in place.
        /// </summary>
        public HttpResponseMessage Response { get; private set; }
        /// <summary>
        /// Mirrors Response.StatusCode and has the same staleness rule: it is updated only when a
        /// response actually arrives.
        /// </summary>
        public HttpStatusCode HttpStatusCode { get; private set; }
        public string HttpResponseJson { get; private set; }

        public BaseModel()
        {
            // Sends Cache-Control: no-cache on every request, so intermediaries are asked not to
            // serve stored copies of API results.
            HttpClient.DefaultRequestHeaders.CacheControl = new CacheControlHeaderValue
            {
                NoCache = true
            };
        }

        /// <summary>
        /// Chooses one text from the envelope and broadcasts it as an "alert" message from
        /// "Application" through MessagingCenter. Any exception while reading the token ends the
        /// method silently with no alert.
        /// </summary>
        public void SendMessage(JToken response)
        {
            try
            {
                string message = "";

                // Each of these five checks overrides the previous one, so the last key that
                // passes GetVisibility wins: "retorno" beats "mensagem", which beats "msg_valida",
                // and so on.
                message = JObjectHelper.GetVisibility(response["msgErroLogin"]) ? response["msgErroLogin"].ToString() : message;
                message = JObjectHelper.GetVisibility(response["msg_sucesso"]) ? response["msg_sucesso"].ToString() : message;
                message = JObjectHelper.GetVisibility(response["msg_valida"]) ? response["msg_valida"].ToString() : message;
                message = JObjectHelper.GetVisibility(response["mensagem"]) ? response["mensagem"].ToString() : message;
                message = JObjectHelper.GetVisibility(response["retorno"]) ? response["retorno"].ToString() : message;

                // When "msg_valida" has a visible first element, it is treated as a list, and this
                // branch replaces whatever text the key checks above chose.
                if (JObjectHelper.GetVisibility(response["msg_valida"]) && JObjectHelper.GetVisibility(response["msg_valida"][0]))
                {
                    message = "";

                    foreach (var item in response["msg_valida"])
                    {
                        // Each item becomes a bullet followed by two breaks; for example,
                        // ["A","B"] builds "- A<br><br>- B<br><br>", which ends up as "- A\n\n-
                        // B\n\n".
                        message += "- " + item + "<br><br>";
                    }
                }

                // An empty or whitespace-only result sends nothing, so envelopes with none of the
                // keys stay silent.
                if (!string.IsNullOrWhiteSpace(message))
                {
                    // Decoding runs first, so an encoded "&lt;br&gt;" also becomes a line break in
                    // the next step.
                    var text = HttpUtility.HtmlDecode(message);
                    // Alert text is shown as plain text, so the HTML breaks are turned into
                    // newlines before it is sent.
                    text = text.Replace("<br>", "\n");
                    MessagingCenter.Send<string, string>("Application", "alert", text);
                }
            }
            catch { }
        }

        /// <summary>
        /// Fetches a full address instead of an ApiMap.ApiUri action and deserializes the whole
        /// body into T with no envelope handling.
        /// </summary>
        public async Task<T> ExternalGet<T>(string uri)
        {
            // Offline calls return at once, before any logging, and leave Response and
            // HttpStatusCode unchanged.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return default;
            }

            // A null uri becomes an empty address. With no BaseAddress set on the client, GetAsync
            // rejects it, and the error is handled by the catch path.
            var address = uri ?? "";

            try
            {
                Response = await HttpClient.GetAsync(address);
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    var response = JsonConvert.DeserializeObject<T>(responseContent);
                    SessionService.SetLog("GET", address, "", responseContent);
                    return response;
                }
                else
                {
                    // A non-success status is logged with empty response text. The body is never
                    // read, and the caller only gets default.
                    SessionService.SetLog("GET", address, "", "");
                    return default;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("GET", address, "", error.Message);
                // Reports the uri as passed in, which may be null, rather than the normalized
                // address.
                ErrorService.ApiError(error, uri, "");
                return default;
            }
        }

        /// <summary>
        /// Builds the address as "{ApiMap.ApiUri}/{action}" and returns the body deserialized
        /// straight into T; a missing or malformed body yields default through the catch.
        /// </summary>
        public async Task<T> Get<T>(string action)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return default;
            }

            var address = $"{ApiMap.ApiUri}/{action}";

            try
            {
                Response = await HttpClient.GetAsync(address);
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    var response = JsonConvert.DeserializeObject<T>(responseContent);
                    SessionService.SetLog("GET", address, "", responseContent);
                    return response;
                }
                else
                {
                    SessionService.SetLog("GET", address, "", "");
                    return default;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("GET", address, "", error.Message);
                ErrorService.ApiError(error, action, "");
                return default;
            }
        }

        /// <summary>
        /// Unwraps the envelope to its "retorno" object. Callers get null when offline, on a failed
        /// status, when "execucao" is false, or on any exception.
        /// </summary>
        public async Task<JObject> GetWithReturn(string action)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            var address = $"{ApiMap.ApiUri}/{action}";

            try
            {
                Response = await HttpClient.GetAsync(address);
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    SessionService.SetLog("GET", address, "", responseContent);

                    // The body is logged before parsing, so even an envelope that fails to parse
                    // still leaves its raw text in the log.
                    var response = JsonConvert.DeserializeObject<JObject>(responseContent);

                    // A missing "execucao" key makes this cast throw, which the catch turns into a
                    // null result.
                    if ((bool)response["execucao"])
                    {
                        // If "retorno" is not a JSON object, the cast throws and the method
                        // returns null through the catch path.
                        return (JObject)response["retorno"];
                    }
                    else
                    {
                        // A false "execucao" lets the server's own message reach the user before
                        // the caller gets null.
                        SendMessage(response);
                        return null;
                    }
                }
                else
                {
                    SessionService.SetLog("GET", address, "", "");
                    return null;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("GET", address, "", error.Message);
                ErrorService.ApiError(error, action, "");
                return null;
            }
        }

        /// <summary>
        /// Same flow as GetWithReturn, but "retorno" must be a JSON array. An object payload fails
        /// the cast, and the caller gets null.
        /// </summary>
        public async Task<JArray> ListWithReturn(string action)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            var address = $"{ApiMap.ApiUri}/{action}";

            try
            {
                Response = await HttpClient.GetAsync(address);
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    SessionService.SetLog("GET", address, "", responseContent);

                    var response = JsonConvert.DeserializeObject<JObject>(responseContent);

                    if ((bool)response["execucao"])
                    {
                        return (JArray)response["retorno"];
                    }
                    else
                    {
                        SendMessage(response);
                        return null;
                    }
                }
                else
                {
                    SessionService.SetLog("GET", address, "", "");
                    return null;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("GET", address, "", error.Message);
                ErrorService.ApiError(error, action, "");
                return null;
            }
        }

        /// <summary>
        /// Sends json as the UTF-8 application/json body. A null json throws inside the try, so the
        /// caller gets default and an error report.
        /// </summary>
        public async Task<T> Post<T>(string action, string json)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return default;
            }

            var address = $"{ApiMap.ApiUri}/{action}";

            try
            {
                Response = await HttpClient.PostAsync(address, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    // The request JSON is logged together with the response, so both sides of the
                    // exchange appear in one log entry.
                    SessionService.SetLog("POST", address, json, responseContent);
                    return JsonConvert.DeserializeObject<T>(responseContent);
                }
                else
                {
                    SessionService.SetLog("POST", address, json, "");
                    return default;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("POST", address, json, error.Message);
                ErrorService.ApiError(error, action, "");
                return default;
            }
        }

        /// <summary>
        /// JSON POST with the same envelope unwrapping as GetWithReturn: "retorno" must be an
        /// object, and a false "execucao" triggers SendMessage.
        /// </summary>
        public async Task<JObject> PostWithReturn(string action, string json)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            var address = $"{ApiMap.ApiUri}/{action}";

            try
            {
                Response = await HttpClient.PostAsync(address, new StringContent(json.ToString(), Encoding.UTF8, "application/json"));
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    SessionService.SetLog("POST", address, json, responseContent);

                    var response = JsonConvert.DeserializeObject<JObject>(responseContent);

                    if ((bool)response["execucao"])
                    {
                        return (JObject)response["retorno"];
                    }
                    else
                    {
                        SendMessage(response);
                        return null;
                    }
                }
                else
                {
                    SessionService.SetLog("POST", address, json, "");
                    return null;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("POST", address, json, error.Message);
                ErrorService.ApiError(error, action, "");
                return null;
            }
        }

        /// <summary>
        /// Posts formData as form-url-encoded fields and deserializes the whole body into T.
        /// </summary>
        public async Task<T> PostForm<T>(string action, Dictionary<string, string> formData)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return default;
            }

            var address = $"{ApiMap.ApiUri}/{action}";
            // This JSON copy of the form is built only for logging; the request body itself is the
            // encoded form.
            var json = JsonConvert.SerializeObject(formData);

            try
            {
                Response = await HttpClient.PostAsync(address, new FormUrlEncodedContent(formData));
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    SessionService.SetLog("POST", address, json.ToString(), responseContent);
                    var response = JsonConvert.DeserializeObject<T>(responseContent);
                    return response;
                }
                else
                {
                    SessionService.SetLog("POST", address, json.ToString(), "");
                    return default;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("POST", address, json.ToString(), error.Message);
                ErrorService.ApiError(error, action, "");
                return default;
            }
        }

        /// <summary>
        /// Form POST that tolerates looser responses than the other *WithReturn helpers: it trims
        /// trailing text, accepts a missing "execucao", and always hands back a JSON object on
        /// success.
        /// </summary>
        public async Task<JObject> PostFormWithReturn(string action, Dictionary<string, string> formData)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            var address = $"{ApiMap.ApiUri}/{action}";
            var json = JsonConvert.SerializeObject(formData);

            try
            {
                Response = await HttpClient.PostAsync(address, new FormUrlEncodedContent(formData));
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    SessionService.SetLog("POST", address, json.ToString(), responseContent);

                    // Keeps only the text before the first "||||" marker; for example,
                    // {"execucao":true,"retorno":1}||||tail is parsed as
                    // {"execucao":true,"retorno":1}.
                    if (responseContent.Contains("||||"))
                    {
                        var filterResponse = responseContent.Split("||||", StringSplitOptions.None);
                        responseContent = filterResponse[0];
                    }

                    var response = JsonConvert.DeserializeObject<JObject>(responseContent);

                    // The null check makes a missing "execucao" take the SendMessage branch
                    // instead of throwing as in the other envelope helpers.
                    if (response["execucao"] != null && (bool)response["execucao"])
                    {
                        // An empty payload, as judged by JObjectHelper.IsNullOrEmpty, becomes {}
                        // so callers receive an empty object instead of null.
                        if (JObjectHelper.IsNullOrEmpty(response["retorno"]))
                        {
                            response["retorno"] = new JObject();
                        }

                        // Scalar or array payloads are wrapped under their own key; for example,
                        // "retorno": [1,2] becomes {"retorno":[1,2]} and "retorno": "ok" becomes
                        // {"retorno":"ok"}.
                        if (response["retorno"].Type != JTokenType.Object)
                        {
                            response["retorno"] = new JObject
                            {
                                ["retorno"] = response["retorno"]
                            };
                        }

                        // After the two normalization steps, "retorno" is an object, so this cast
                        // succeeds for every successful envelope.
                        return (JObject)response["retorno"];
                    }
                    else
                    {
                        SendMessage(response);
                        return null;
                    }
                }
                else
                {
                    SessionService.SetLog("POST", address, json.ToString(), "");
                    return null;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("POST", address, json.ToString(), error.Message);
                ErrorService.ApiError(error, action, "");
                return null;
            }
        }

        /// <summary>
        /// Sends formData fields plus one file as multipart content and deserializes the whole body
        /// into T.
        /// </summary>
        public async Task<T> PostMedia<T>(string action, Dictionary<string, string> formData, Media media)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return default;
            }

            var address = $"{ApiMap.ApiUri}/{action}";
            var json = JsonConvert.SerializeObject(formData);

            try
            {
                MultipartFormDataContent form = new MultipartFormDataContent();

                foreach (var data in formData)
                {
                    form.Add(new StringContent(data.Value), data.Key);
                }

                // media.Stream must hold Base64 text. Invalid text throws a FormatException before
                // any request is sent, and that lands in the catch.
                byte[] contents = Convert.FromBase64String(media.Stream);
                // The file is sent as the part named "file", with media.FileName as its file name.
                form.Add(new ByteArrayContent(contents, 0, contents.Length), "file", media.FileName);

                Response = await HttpClient.PostAsync(address, form);
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    SessionService.SetLog("POST", address, json.ToString(), responseContent);
                    var response = JsonConvert.DeserializeObject<T>(responseContent);
                    return response;
                }
                else
                {
                    SessionService.SetLog("POST", address, json.ToString(), "");
                    return default;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("POST", address, json.ToString(), error.Message);
                // Upload failures go to CrashesTrackError under "PictureUpload" rather than
                // ApiError, unlike the non-media helpers.
                ErrorService.CrashesTrackError(error, "PictureUpload", "", "");
                return default;
            }
        }

        /// <summary>
        /// Multipart upload that returns the raw response text unparsed. fileName sets the form
        /// part name, while media.FileName still supplies the file's own name.
        /// </summary>
        public async Task<string> PostMedia(string action, Dictionary<string, string> formData, Media media, string fileName = "file", string token = "")
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            var address = $"{ApiMap.ApiUri}/{action}";
            var json = JsonConvert.SerializeObject(formData);

            try
            {
                MultipartFormDataContent form = new MultipartFormDataContent();

                foreach (var data in formData)
                {
                    form.Add(new StringContent(data.Value), data.Key);
                }

                // The token goes on the multipart content's headers as "X-XSRF-TOKEN: Bearer
                // <token>", and only when it is non-empty.
                if (!string.IsNullOrEmpty(token))
                {
                    form.Headers.Add("X-XSRF-TOKEN", "Bearer " + token);
                }

                byte[] contents = Convert.FromBase64String(media.Stream);
                form.Add(new ByteArrayContent(contents, 0, contents.Length), fileName, media.FileName);

                Response = await HttpClient.PostAsync(address, form);
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    SessionService.SetLog("POST", address, json.ToString(), responseContent);
                    // No deserialization or envelope check is done, so callers must interpret the
                    // text themselves; null means offline, a failed status or an exception.
                    return responseContent;
                }
                else
                {
                    SessionService.SetLog("POST", address, json.ToString(), "");
                    return null;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("POST", address, json.ToString(), error.Message);
                ErrorService.CrashesTrackError(error, "PictureUpload", "", "");
                return null;
            }
        }

        /// <summary>
        /// Multipart upload with envelope unwrapping: "retorno" must be an object, and a false
        /// "execucao" sends its message through SendMessage.
        /// </summary>
        public async Task<JObject> PostMediaWithReturn(string action, Dictionary<string, string> formData, Media media)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return null;
            }

            var address = $"{ApiMap.ApiUri}/{action}";
            var json = JsonConvert.SerializeObject(formData);

            try
            {
                MultipartFormDataContent form = new MultipartFormDataContent();

                foreach (var data in formData)
                {
                    form.Add(new StringContent(data.Value), data.Key);
                }

                byte[] contents = Convert.FromBase64String(media.Stream);
                form.Add(new ByteArrayContent(contents, 0, contents.Length), "file", media.FileName);

                Response = await HttpClient.PostAsync(address, form);
                HttpStatusCode = Response.StatusCode;

                if (Response.IsSuccessStatusCode)
                {
                    string responseContent = await Response.Content.ReadAsStringAsync();
                    SessionService.SetLog("POST", address, json.ToString(), responseContent);

                    var response = JsonConvert.DeserializeObject<JObject>(responseContent);

                    if ((bool)response["execucao"])
                    {
                        return (JObject)response["retorno"];
                    }
                    else
                    {
                        SendMessage(response);
                        return null;
                    }
                }
                else
                {
                    SessionService.SetLog("POST", address, json.ToString(), "");
                    return null;
                }
            }
            catch (Exception error)
            {
                SessionService.SetLog("POST", address, json.ToString(), error.Message);
                // Failures are reported through CrashesTrackError with the same "PictureUpload"
                // label as the other media helpers, so they cannot be told apart by that label
                // alone.
                ErrorService.CrashesTrackError(error, "PictureUpload", "", "");
                return null;
            }
        }
    }
}
