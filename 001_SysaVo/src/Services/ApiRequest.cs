/*
 * Static gateway that turns app records, mostly Newtonsoft JObject users, properties, contracts
 * and service orders, into HTTP calls against the endpoints held in ApiMap, all sent through one
 * shared BaseModel instance. Each method builds a query string, a path or a form dictionary from
 * fields of the JObjects it receives. Most also append the ip value that GetExternalIp stores in
 * AppShell.IpAddress, and many add a millisecond timestamp. Many methods then unwrap the reply:
 * they test an execucao flag, a retorno field or an error key, pass failures to
 * Request.SendMessage, and return the inner part or null. UpdateToken and RemoveToken write device
 * fields into the caller's user object, and UpdateUserLGPD later reads one of those fields back.
 */
using SysaVo.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SysaVo.Services
{
    public static class ApiRequest
    {
        /// <summary>
        /// Single BaseModel instance shared by every method here, so every request goes through the
        /// same object and whatever state it keeps.
        /// </summary>
        private static readonly BaseModel Request = new BaseModel();

        /// <summary>
        /// Only GetLoginData puts this flag into a URL; it is formatted as "True" by bool.ToString.
        /// </summary>
        private static readonly bool Debug = true;

        /// <summary>
        /// Read again on every access, so two uses in one URL, as in GetPropertyDetails, can give
        /// different values; each read yields the current UTC time as milliseconds since the Unix
        /// epoch.
        /// </summary>
        private static long UnixTimestamp => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        /// <summary>
        /// Reads AppShell.IpAddress at the moment a URL is built, so requests sent before
        /// GetExternalIp has finished carry whatever value AppShell held then.
        /// </summary>
        private static string IpAddress => AppShell.IpAddress;

        #region Utils

        /// <summary>
        /// Fire-and-forget lookup, because async void cannot be awaited; the external address
        /// arrives some time after the call returns, and the requests sent before then keep the old
        /// AppShell value.
        /// </summary>
        public static async void GetExternalIp()
        {
            JObject ip = await Request.ExternalGet<JObject>($"https://api.ipify.org/?format=json");
            // The "ip" property of the returned JSON is copied as text; a null reply stores an
            // empty string, so later URLs send "ip=" with no value.
            AppShell.IpAddress = ip != null ? $"{ip["ip"]}" : string.Empty;
        }

        #endregion

        #region Login

        /// <summary>
        /// Sends the raw cpfCnpj as given; unlike ForgotPassword, no punctuation is stripped here,
        /// so the caller decides the format.
        /// </summary>
        public static async Task<JObject> GetLoginData(string cpfCnpj)
        {
            return await Request.GetWithReturn($"{ApiMap.LoginGetData}cpf_cnpj={cpfCnpj}&debug={Debug}&ip={IpAddress}");
        }

        /// <summary>
        /// Posts the user JObject serialized without indentation and returns only its "loginRs"
        /// child on success.
        /// </summary>
        public static async Task<JObject> LoginPassword(JObject user)
        {
            JObject loginData = await Request.Post<JObject>($"{ApiMap.LoginPassword}", user.ToString(Formatting.None));

            if (loginData != null)
            {
                // When the error key is present, the whole response goes to SendMessage and null
                // is returned, so the caller sees the same null for a login error as for no
                // response at all.
                if (JObjectHelper.GetVisibility(loginData["msgErroLogin"]))
                {
                    Request.SendMessage(loginData);
                    return null;
                }

                return (JObject)loginData["loginRs"];
            }

            return null;
        }

        /// <summary>
        /// Returns a non-null value only on success, and that value carries no server data.
        /// </summary>
        public static async Task<JObject> Register(JObject user)
        {
            JObject response = await Request.Post<JObject>($"{ApiMap.Register}", user.ToString(Formatting.None));

            if (response != null)
            {
                // Success needs both execucao true and an empty mensagem; a true flag that comes
                // with any message text takes the failure path and is passed to SendMessage.
                if ((bool)response["execucao"] && $"{response["mensagem"]}" == "")
                {
                    // Replaces whatever the server put in retorno with a fresh empty JObject, so
                    // the caller gets an empty object whose only meaning is that the call
                    // succeeded.
                    response["retorno"] = new JObject();
                    return (JObject)response["retorno"];
                }
                else
                {
                    Request.SendMessage(response);
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Strips the usual document punctuation before the value goes into the path; for example
        /// "123.456.789-09" becomes "12345678909", and "12.345.678/0001-95" becomes
        /// "12345678000195".
        /// </summary>
        public static async Task<JObject> ForgotPassword(string cpfCnpj)
        {
            cpfCnpj = cpfCnpj.Replace("-", "").Replace(".", "").Replace("/", "");
            // The document number is a path segment, and the timestamp follows "?" with no key, so
            // the query starts with a bare value before "&ip=".
            return await Request.GetWithReturn($"{ApiMap.ForgotPassword}{cpfCnpj}?{UnixTimestamp}&ip={IpAddress}");
        }

        /// <summary>
        /// Always returns true once the request finishes; the server reply is thrown away, so a
        /// failed send cannot be told apart from a successful one.
        /// </summary>
        public static async Task<bool> ForgotPasswordSms(JObject user)
        {
            await Request.GetWithReturn($"{ApiMap.ForgotPasswordSms}{user["codigo_cliente"]}?{UnixTimestamp}&ip={IpAddress}");
            return true;
        }

        /// <summary>
        /// Same shape as ForgotPasswordSms, but it uses the e-mail endpoint; the client code in the
        /// path comes from user["codigo_cliente"], not user["id"].
        /// </summary>
        public static async Task<bool> ForgotPasswordEmail(JObject user)
        {
            await Request.GetWithReturn($"{ApiMap.ForgotPasswordEmail}{user["codigo_cliente"]}?{UnixTimestamp}&ip={IpAddress}");
            return true;
        }

        /// <summary>
        /// The new password travels as a path segment after the user id, which is why it is escaped
        /// with Uri.EscapeDataString; for example "a/b c" becomes "a%2Fb%20c".
        /// </summary>
        public static async Task<JObject> ChangePassword(JObject user)
        {
            JObject newData = await Request.Get<JObject>($"{ApiMap.ChangePassword}{user["id"]}/{Uri.EscapeDataString($"{user["password"]}")}?{UnixTimestamp}&ip={IpAddress}");

            if (newData != null)
            {
                // Success is decided by a substring match on a fixed phrase in mensagem, so any
                // change to the server's wording sends even a successful change down the
                // SendMessage path and returns null.
                if (JObjectHelper.GetVisibility(newData["mensagem"]) && $"{newData["mensagem"]}".Contains("Nova senha atualizada"))
                {
                    return newData;
                }
                else
                {
                    Request.SendMessage(newData);
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Fire-and-forget; callers cannot await it or see its result, and unlike most methods here
        /// it sends no ip parameter.
        /// </summary>
        public static async void Logout(JObject user)
        {
            await Request.GetWithReturn($"{ApiMap.Logout}{user["id"]}/");
        }
        #endregion
        #region Home

        /// <summary>
        /// Returns true only when the field's text is exactly "1"; a JSON number 1 also formats to
        /// "1", while "01", true, a missing field or a null reply all give false.
        /// </summary>
        public static async Task<bool> GetExtractAvailable()
        {
            JObject extractAccessLiberated = await Request.GetWithReturn($"{ApiMap.ExtractAvailable}");

            if (extractAccessLiberated != null)
            {
                if ($"{extractAccessLiberated["obrotra_flag_conta_corrente"]}" == "1")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the nested id from user["usuario"]["id"], so the user object must carry a usuario
        /// child.
        /// </summary>
        public static async Task<bool> CheckUserActive(JObject user)
        {
            JObject active = await Request.Get<JObject>($"{ApiMap.CheckUserActive}id_colaborador={user["usuario"]["id"]}");

            // Three checks must all pass: a reply exists, execucao is true, and GetVisibility
            // accepts retorno. Only then is retorno itself read as the boolean result; any failed
            // check gives false.
            if (active != null && active.Value<bool>("execucao") && JObjectHelper.GetVisibility(active["retorno"]))
            {
                return active.Value<bool>("retorno");
            }

            return false;
        }

        #endregion
        #region AppData

        /// <summary>
        /// Uses the last dot-separated segment of the package name as the app id; for example
        /// "com.example.app" gives "app".
        /// </summary>
        public static async Task<JObject> GetAppData()
        {
            var idapp = "";
            try
            {
                var packageName = AppInfo.PackageName;
                var x = packageName.Split(".");
                idapp = x[x.Length - 1];
            }
            catch { }
            return await Request.GetWithReturn(ApiMap.AppData + "id_app=" + idapp + "&ip=" + IpAddress);
        }

        #endregion
        #region Functions

        /// <summary>
        /// Uses the nested usuario id, not the top-level client id, as id_usuario.
        /// </summary>
        public static async Task<JObject> GetUserFunctions(JObject user)
        {
            return await Request.GetWithReturn($"{ApiMap.UserFunctions}id_usuario={user["usuario"]["id"]}&ip={IpAddress}");
        }

        /// <summary>
        /// Fire-and-forget; it wraps the client id in a one-field JSON body, so a user with id 7
        /// posts {"id_cliente":7}.
        /// </summary>
        public static async void SaveOnline(JObject user)
        {
            JObject iduser = new JObject
            {
                ["id_cliente"] = user["id"]
            };

            await Request.PostWithReturn($"{ApiMap.SaveOnline}", iduser.ToString(Formatting.None));
        }

        #endregion
        #region Login Picto

        /// <summary>
        /// The timestamp is appended directly after the mapped endpoint with no key, so
        /// ApiMap.RealStateAddress must end in a way that accepts a bare value.
        /// </summary>
        public static async Task<JArray> GetRealStateAddress()
        {
            return await Request.ListWithReturn($"{ApiMap.RealStateAddress}{UnixTimestamp}&ip={IpAddress}");
        }

        #endregion
        #region Notification

        /// <summary>
        /// Returns null without any request when the token is empty or equals the one already held
        /// by SessionService; otherwise it registers the token along with a device description.
        /// </summary>
        public static async Task<JObject> UpdateToken(JObject user, string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }

            string sessionToken = SessionService.GetToken();

            if (!string.IsNullOrEmpty(sessionToken) && sessionToken == token)
            {
                return null;
            }

            // The token is saved before the request is sent, so from now on a call with this token
            // stops at the equality check above, however this request turns out.
            SessionService.SetToken(token);

            // These assignments change the caller's user object in place; device_info stays on it
            // afterwards, and UpdateUserLGPD reads it later.
            user["uuid"] = DependencyService.Get<IUUIDService>().GetUUID();
            user["plataforma"] = DeviceInfo.Platform.ToString();
            user["versao"] = DeviceInfo.VersionString;
            user["fabricante"] = DeviceInfo.Manufacturer;
            user["modelo"] = DeviceInfo.Model;
            // Builds "uuid - platform - version - manufacturer - model" from the fields just set;
            // for example "abc - Android - 11 - Acme - X1".
            user["device_info"] = $"{user["uuid"]}" + " - " + $"{user["plataforma"]}" + " - " + $"{user["versao"]}" + " - " + $"{user["fabricante"]}" + " - " + $"{user["modelo"]}";

            // device_info goes into the query without escaping, so its spaces and dashes appear in
            // the URL exactly as built above.
            return await Request.GetWithReturn($"{ApiMap.UpdateToken}{UnixTimestamp}&id_cliente={user["id"]}&token={token}&device_info={user["device_info"]}&ip={IpAddress}");
        }

        /// <summary>
        /// Fire-and-forget twin of UpdateToken: it sends acao=remover, skips the SessionService
        /// checks, leaves the stored token alone and sends no ip parameter.
        /// </summary>
        public static async void RemoveToken(JObject user, string token)
        {
            // Writes the same device fields into the caller's user object as UpdateToken does.
            user["uuid"] = DependencyService.Get<IUUIDService>().GetUUID();
            user["plataforma"] = DeviceInfo.Platform.ToString();
            user["versao"] = DeviceInfo.VersionString;
            user["fabricante"] = DeviceInfo.Manufacturer;
            user["modelo"] = DeviceInfo.Model;
            user["device_info"] = $"{user["uuid"]}" + " - " + $"{user["plataforma"]}" + " - " + $"{user["versao"]}" + " - " + $"{user["fabricante"]}" + " - " + $"{user["modelo"]}";
            await Request.GetWithReturn($"{ApiMap.UpdateToken}{UnixTimestamp}&id_cliente={user["id"]}&token={token}&device_info={user["device_info"]}&acao=remover");
        }

        #endregion
        #region Map

        /// <summary>
        /// Fire-and-forget; a null user returns at once, so no location is sent for a guest.
        /// </summary>
        public static async void AddUserLocation(JObject user, double latitude, double longitude)
        {
            if (user == null) return;

            // Latitude and longitude are formatted with the current culture by string
            // interpolation, unlike the bounding box in ListSearchProperties, which uses
            // InvariantCulture.
            var formData = new Dictionary<string, string>
            {
                { "id_cliente", $"{user["id"]}"},
                { "latitude", $"{latitude}"},
                { "longitude", $"{longitude}" },
                { "uuid", DependencyService.Get<IUUIDService>().GetUUID() },
                { "plataforma", DeviceInfo.Platform.ToString() },
                { "versao", DeviceInfo.VersionString },
                { "fabricante", DeviceInfo.Manufacturer },
                { "modelo", DeviceInfo.Model }
            };

            // id_usuario is added only when the user has a usuario child with an id, so plain
            // client accounts post the form without it.
            if (JObjectHelper.GetVisibility(user["usuario"]) && JObjectHelper.GetVisibility(user["usuario"]["id"]))
            {
                formData.Add("id_usuario", $"{user["usuario"]["id"]}");
            }

            await Request.PostFormWithReturn($"{ApiMap.AddUserLocation}?ip={IpAddress}", formData);
        }

        public static void EnableTracking()
        {
        }
        #endregion
        #region Property

        /// <summary>
        /// Builds one flat query from the paging values, the map bounding box, the optional filter
        /// and the free-text search, and returns the reply as a list of JObjects. With a filter
        /// present, the filter's Rent overrides the rent argument.
        /// </summary>
        public static async Task<List<JObject>> ListSearchProperties(int page, double latMin, double lngMin,
            double latMax, double lngMax, PropertiesFilter propertiesFilter, string search, bool rent = true, int numberOfPictures = 4, int requestsPerPage = 25)
        {
            var filterString = "";
            if (propertiesFilter != null)
            {
                rent = propertiesFilter.Rent;
                // Furniture, Dorms and Garage are dereferenced here without null checks, so a
                // filter must have all three set; PropertiesRealtorList checks each of them for
                // null.
                if (propertiesFilter.Furniture.Id == 1)
                {
                    filterString += "&des_imo=mobiliad";
                }

                // A Dorms id of 0 or below sends no minimum; for example id 2 adds
                // "&dorm_maior=2".
                if (propertiesFilter.Dorms.Id >= 1)
                {
                    filterString += $"&dorm_maior={propertiesFilter.Dorms.Id}";
                }

                if (propertiesFilter.Garage.Id >= 1)
                {
                    filterString += $"&gar_maior={propertiesFilter.Garage.Id}";
                }

                if (propertiesFilter.MinUsefulArea > 0)
                {
                    filterString += $"&a_min={propertiesFilter.MinUsefulArea}";
                }

                // Upper area bounds are sent only below their limit, 1000 for useful and built
                // area and 2000 for land; a value at or above the limit adds nothing.
                if (propertiesFilter.MaxUsefulArea < 1000)
                {
                    filterString += $"&a_max={propertiesFilter.MaxUsefulArea}";
                }

                if (propertiesFilter.MinBuildingArea > 0)
                {
                    filterString += $"&a_construida_min={propertiesFilter.MinBuildingArea}";
                }

                if (propertiesFilter.MaxBuildingArea < 1000)
                {
                    filterString += $"&a_construida_max={propertiesFilter.MaxBuildingArea}";
                }

                if (propertiesFilter.MinLandArea > 0)
                {
                    filterString += $"&a_terreno_min={propertiesFilter.MinLandArea}";
                }

                if (propertiesFilter.MaxLandArea < 2000)
                {
                    filterString += $"&a_terreno_max={propertiesFilter.MaxLandArea}";
                }

                if (propertiesFilter.IncludeCondominiumValue)
                {
                    filterString += "&flag_considerar_valor_condominio=1";
                }

                if (propertiesFilter.MinValue > 0)
                {
                    filterString += $"&vmi={propertiesFilter.MinValue}";
                }

                // The cap depends on the mode: a sale filter sends vma only below 200000000, a
                // rent filter only below 150000. For example rent with MaxValue 3000 adds
                // "&vma=3000", while sale with MaxValue 200000000 adds nothing.
                if (propertiesFilter.MaxValue < 200000000 && !propertiesFilter.Rent
                    || propertiesFilter.MaxValue < 150000 && propertiesFilter.Rent)
                {
                    filterString += $"&vma={propertiesFilter.MaxValue}";
                }

                if (propertiesFilter.CondominiumList != null && propertiesFilter.CondominiumList.Count > 0)
                {
                    // Each selected id repeats the array-style key; for example ids 3 and 9 add
                    // "&id_edi_cond[]=3&id_edi_cond[]=9".
                    foreach (var cond in propertiesFilter.CondominiumList)
                    {
                        filterString += "&id_edi_cond[]=" + cond.Id;
                    }
                }

                if (propertiesFilter.NeighbourhoodList != null && propertiesFilter.NeighbourhoodList.Count > 0)
                {
                    foreach (var neigh in propertiesFilter.NeighbourhoodList)
                    {
                        filterString += "&id_bairro[]=" + neigh.Id;
                    }
                }

                if (propertiesFilter.TypeList != null && propertiesFilter.TypeList.Count > 0)
                {
                    // Two separate loops place every id_tipo_imovel[] entry before every
                    // id_tipo_mae[] entry. For example types (5, parent 1) and (7, parent 1) give
                    // "&id_tipo_imovel[]=5&id_tipo_imovel[]=7&id_tipo_mae[]=1&id_tipo_mae[]=1",
                    // with the parent repeated.
                    foreach (var neigh in propertiesFilter.TypeList)
                    {
                        filterString += "&id_tipo_imovel[]=" + neigh.Id;
                    }
                    foreach (var neigh in propertiesFilter.TypeList)
                    {
                        filterString += "&id_tipo_mae[]=" + neigh.IdParent;
                    }
                }

                if (propertiesFilter.CityList != null && propertiesFilter.CityList.Count > 0)
                {
                    // Zeroing all four coordinates makes the bounding-box test below fail, so a
                    // city selection replaces the map area instead of being combined with it.
                    lngMin = latMin = lngMax = latMax = 0;

                    foreach (var city in propertiesFilter.CityList)
                    {
                        filterString += "&id_cidade[]=" + city.Id;
                    }
                }

            }

            if (!string.IsNullOrEmpty(search))
            {
                // Spaces become '+', which form-style query decoding reads back as spaces; then
                // the text goes through DiacriticsService.RemoveDiacritics before it is appended
                // as busca_free.
                search = search.Replace(" ", "+");
                search = DiacriticsService.RemoveDiacritics(search);
                filterString += "&busca_free=" + search;
            }

            // "L" is sent when rent is true and "V" otherwise, for both the filtered and the
            // unfiltered case.
            var rentSell = rent ? "L" : "V";

            var url = $"qtd_foto_sub={numberOfPictures}&locacao_venda={rentSell}&pag={page}&reg_p_pag={requestsPerPage}&flag_mostra_balcao=0{filterString}";
            // The bounding box is sent only when there is no search text and the coordinates are
            // nonzero, so free-text search always ignores the visible map area.
            if (string.IsNullOrEmpty(search) && latMin != 0 && lngMin != 0 && latMax != 0 && latMin != 0)
            {
                // InvariantCulture keeps '.' as the decimal separator whatever the device locale;
                // for example -23.5 stays "-23.5" and does not become "-23,5".
                url = url + "&lati_min=" + latMin.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "&longi_min=" + lngMin.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "&lati_max=" + latMax.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    "&longi_max=" + lngMax.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            var listando = await Request.Get<List<JObject>>($"{ApiMap.SearchAndMap}{url}&ip={IpAddress}");
            return listando;
        }

        /// <summary>
        /// Both branches call the same endpoint; without a user, the null interpolates to an empty
        /// string, so the request carries "id_cliente=" with no value.
        /// </summary>
        public static async Task<JObject> ListNewBuildings(JObject user, int page)
        {
            if (user != null)
                return await Request.GetWithReturn($"{ApiMap.NewBuildingsList}{UnixTimestamp}&id_cliente={user["id"]}&pagina={page}&ip={IpAddress}");
            else
                return await Request.GetWithReturn($"{ApiMap.NewBuildingsList}{UnixTimestamp}&id_cliente={null}&pagina={page}&ip={IpAddress}");
        }

        /// <summary>
        /// Takes only the "id" of the building object as id_empreendimento.
        /// </summary>
        public static async Task<JObject> GetNewBuildingDetails(JObject building)
        {
            return await Request.GetWithReturn($"{ApiMap.NewBuildingDetails}id_empreendimento={building["id"]}&ip={IpAddress}");
        }

        /// <summary>
        /// Profile, user id and item count are path segments in that order, followed by the
        /// timestamp query.
        /// </summary>
        public static async Task<JObject> ListProperties(JObject user, int profile, int itemQuantity)
        {
            return await Request.Get<JObject>($"{ApiMap.Properties}{profile}/{user["id"]}/{itemQuantity}?{UnixTimestamp}&ip={IpAddress}");
        }

        public static async Task<JObject> ListPropertiesSalesAd(JObject user, int itemQuantity)
        {
            return await Request.Get<JObject>($"{ApiMap.PropertiesSalesAd}{user["id"]}/{itemQuantity}?{UnixTimestamp}&ip={IpAddress}");
        }

        /// <summary>
        /// id_usuario interpolates null to an empty value, and radom reads UnixTimestamp a second
        /// time, so it can differ from the first value by a millisecond or more.
        /// </summary>
        public static async Task<JObject> GetPropertyDetails(JObject property)
        {
            return await Request.Get<JObject>($"{ApiMap.PropertyDetails}{UnixTimestamp}&codigo={property["id"]}&id_usuario={null}&radom={UnixTimestamp}&ip={IpAddress}");
        }

        public static async Task<JObject> GetProperty(JObject property)
        {
            // Uses imov_id when that key exists, even if its value is JSON null, and falls back to
            // "id" only when the key is absent.
            var id = property["imov_id"] != null ? $"{property["imov_id"]}" : $"{property["id"]}";
            return await Request.Get<JObject>($"{ApiMap.Property}{id}?{UnixTimestamp}&ip={IpAddress}");
        }

        public static async Task<JArray> GetPropertiesById(List<string> codes)
        {
            // Joins the codes with commas; for example ["10","11"] gives "codigos=10,11", and an
            // empty list sends "codigos=".
            var code = string.Join(",", codes);
            return await Request.Get<JArray>($"{ApiMap.PropertiesById}?{UnixTimestamp}&codigos={code}&ip={IpAddress}");
        }

        public static async Task<JArray> GetPropertyDocuments(JObject property)
        {
            // Uses the contract documents endpoint with a fixed first segment of 1, the property
            // id, and fixed placeholder segments where GetContractDocuments puts the contract's
            // cod, seq and dig.
            JObject documents = await Request.Get<JObject>($"{ApiMap.ContractDocuments}1/{property["id"]}/undefined/undefined/undefined/0/1?{UnixTimestamp}&ip={IpAddress}");

            if (documents != null && documents["documentos"] != null)
            {
                // The documentos token is turned back into text and parsed again, so the caller
                // gets a new array that is detached from the reply.
                return JsonConvert.DeserializeObject<JArray>($"{documents["documentos"]}");
            }

            return null;
        }
        #endregion

        #region Contracts / Releases

        /// <summary>
        /// The contract id and page are path segments; the acoes list is returned as a reparsed
        /// array, or null when the reply or that field is missing.
        /// </summary>
        public static async Task<JArray> GetActions(JObject contract, int page)
        {
            JObject actions = await Request.Get<JObject>($"{ApiMap.ActionList}{contract["id"]}/{page}?{UnixTimestamp}&ip={IpAddress}");

            if (actions != null && JObjectHelper.GetVisibility(actions["acoes"]))
            {
                return JsonConvert.DeserializeObject<JArray>($"{actions["acoes"]}");
            }

            return null;
        }

        public static async Task<JObject> GetContracts(JObject user, JObject property, int profile, int itemQuantity)
        {
            // Reads imov_id from the property, so the property object must come from a source that
            // sets that key, not only "id".
            return await Request.Get<JObject>($"{ApiMap.ContractList}{profile}/{user["id"]}/{property["imov_id"]}/{itemQuantity}?{UnixTimestamp}&ip={IpAddress}");
        }

        public static async Task<JObject> GetContractDetails(JObject user, JObject contract, int profile)
        {
            // The contract is identified by its cod, seq and dig parts, followed by the user id,
            // all as path segments after the profile.
            return await Request.Get<JObject>($"{ApiMap.ContractDetails}{profile}/{contract["cod"]}/{contract["seq"]}/{contract["dig"]}/{user["id"]}?{UnixTimestamp}&ip={IpAddress}");
        }

        public static async Task<JArray> GetContractDocuments(JObject contract, int profile)
        {
            // Mirror of GetPropertyDocuments: here the property segment is 0 and the contract's
            // cod, seq and dig fill the segments that hold placeholders there.
            JObject documents = await Request.Get<JObject>($"{ApiMap.ContractDocuments}{profile}/0/{contract["cod"]}/{contract["seq"]}/{contract["dig"]}/0/1?{UnixTimestamp}&ip={IpAddress}");

            if (documents != null && documents["documentos"] != null)
            {
                return JsonConvert.DeserializeObject<JArray>($"{documents["documentos"]}");
            }

            return null;
        }

        public static async Task<JObject> GetContractInstallmentDetails(JObject user, JObject contract, int profile)
        {
            // Adds num_parcela between the contract parts and a fixed 0 segment before the user
            // id.
            return await Request.Get<JObject>($"{ApiMap.ContractInstallmentDetails}{profile}/{contract["cod"]}/{contract["seq"]}/{contract["dig"]}/{contract["num_parcela"]}/0/{user["id"]}?{UnixTimestamp}&ip={IpAddress}");
        }

        /// <summary>
        /// Builds the URL without a request; the returned string still contains the __DT_INI__ and
        /// __DT_FIM__ markers, and nothing here replaces them.
        /// </summary>
        public static string GetExtractUrl(JObject user)
        {
            return $"{ApiMap.Host}/telvador_include/extrato/pdf_extrato_conta_corrente.php?id_cliente={user["id"]}&data_ini=__DT_INI__&data_fim=__DT_FIM__";
        }

        /// <summary>
        /// Every contract part defaults to "0"; a contract object fills in only the parts that
        /// GetVisibility accepts, so a contract with id 12 and no cod gives ".../12/0/0/0/page/0".
        /// </summary>
        public static async Task<JObject> ListOccurrence(JObject user, JObject contract, int page)
        {
            var idImovel = "0";
            var ctr_cod = "0";
            var ctr_seq = "0";
            var ctr_dig = "0";
            if (contract != null)
            {
                idImovel = JObjectHelper.GetVisibility(contract["id"]) ? $"{contract["id"]}" : idImovel;
                ctr_cod = JObjectHelper.GetVisibility(contract["cod"]) ? $"{contract["cod"]}" : ctr_cod;
                ctr_seq = JObjectHelper.GetVisibility(contract["seq"]) ? $"{contract["seq"]}" : ctr_seq;
                ctr_dig = JObjectHelper.GetVisibility(contract["dig"]) ? $"{contract["dig"]}" : ctr_dig;

                return await Request.Get<JObject>($"{ApiMap.OccurrenceList}{idImovel}/{ctr_cod}/{ctr_seq}/{ctr_dig}/{page}/0?{UnixTimestamp}&ip={IpAddress}");
            }
            else
            {
                // Without a contract, the user id is inserted as an extra segment before the
                // trailing 0, so the path here has one more segment than in the branch above.
                return await Request.Get<JObject>($"{ApiMap.OccurrenceList}{idImovel}/{ctr_cod}/{ctr_seq}/{ctr_dig}/{page}/{user["id"]}/0?{UnixTimestamp}&ip={IpAddress}");
            }
        }

        public static async Task<JObject> OccurrenceDetails(JObject user, JObject occurrence)
        {
            return await Request.Get<JObject>($"{ApiMap.OccurrenceDetails}{user["id"]}/{occurrence["id"]}/0?{UnixTimestamp}&ip={IpAddress}");
        }

        /// <summary>
        /// The contract reference posts under three keys, filled from the occurrence's contrato_id,
        /// contrato_sequencia and contrato_digito fields; the client name comes from user["nome"].
        /// </summary>
        public static async Task<JObject> OccurrenceAddRelease(JObject user, JObject occurrence, string text)
        {
            var formData = new Dictionary<string, string>
            {
                { "tipo_acesso", $"{occurrence["tipo_acesso"]}" },
                { "id_ocorrencia", $"{occurrence["id"]}" },
                { "cod_contrato", $"{occurrence["contrato_id"]}" },
                { "seq_contrato", $"{occurrence["contrato_sequencia"]}" },
                { "dig_contrato", $"{occurrence["contrato_digito"]}" },
                { "id_cliente", $"{user["id"]}" },
                { "nome_cliente", $"{user["nome"]}" },
                { "descricao", text }
            };

            return await Request.PostFormWithReturn($"{ApiMap.OccurrenceAddRelease}?{UnixTimestamp}&ip={IpAddress}", formData);
        }

        /// <summary>
        /// The release object must carry id_release and id_usuario, and the media's file name is
        /// sent both as a form field and with the upload itself.
        /// </summary>
        public static async Task<JObject> OccurrenceAddAttachment(JObject release, Media media)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_ocorrencia_release", $"{release["id_release"]}" },
                { "id_usuario", $"{release["id_usuario"]}" },
                { "nome_anexo", $"{media.FileName}" }
            };

            return await Request.PostMediaWithReturn($"{ApiMap.OccurrenceAddAttachment}?{UnixTimestamp}&ip={IpAddress}", formData, media);
        }

        public static async Task<JObject> OccurrenceAddParameters(JObject user)
        {
            return await Request.Get<JObject>($"{ApiMap.OccurrenceAddParameters}{user["id"]}?{UnixTimestamp}&ip={IpAddress}");
        }

        /// <summary>
        /// accessType becomes the last path segment and defaults to 5; the assuntos field is
        /// reparsed into a new array.
        /// </summary>
        public static async Task<JArray> OccurrenceGetTopics(int accessType = 5)
        {
            JObject topics = await Request.Get<JObject>($"{ApiMap.OccurrenceGetTopics}{accessType}?{UnixTimestamp}&ip={IpAddress}");

            if (topics != null)
            {
                return JArray.Parse(topics["assuntos"].ToString());
            }

            return null;
        }

        /// <summary>
        /// Same pattern as OccurrenceGetTopics, but it reads the responsaveis field and takes no
        /// parameter.
        /// </summary>
        public static async Task<JArray> OccurrenceGetResponsibles()
        {
            JObject responsibles = await Request.Get<JObject>($"{ApiMap.OccurrenceGetResponsibles}?{UnixTimestamp}&ip={IpAddress}");

            if (responsibles != null)
            {
                return JArray.Parse(responsibles["responsaveis"].ToString());
            }

            return null;
        }

        /// <summary>
        /// Builds the new-occurrence form. The contract, when given, may add its contract parts,
        /// its property id and its own access type, which replaces the accessType argument.
        /// </summary>
        public static async Task<JObject> OccurrenceAdd(JObject user, JObject topic, JObject responsible, JObject contract, string text, int accessType = 5)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_cliente", $"{user["id"]}" },
                { "depto_assunto", $"{topic["id"]}" },
                { "usu_respons", $"{responsible["id"]}" },
                { "descricao", text }
            };

            if (contract != null)
            {
                // The three contract parts are added together when cod is non-empty; seq and dig
                // are not checked on their own.
                if (!JObjectHelper.IsNullOrEmpty(contract["cod"]))
                {
                    formData.Add("ctr_cod", $"{contract["cod"]}");
                    formData.Add("ctr_seq", $"{contract["seq"]}");
                    formData.Add("ctr_dig", $"{contract["dig"]}");
                }

                if (!JObjectHelper.IsNullOrEmpty(contract["id"]))
                {
                    formData.Add("id_imovel", $"{contract["id"]}");
                }

                // A contract's acesso key overrides the argument; for example a contract with
                // acesso 3 sends tipo_acesso=3 even when 5 was passed.
                accessType = contract["acesso"] != null ? contract.Value<int>("acesso") : accessType;
            }

            formData.Add("tipo_acesso", accessType.ToString());

            JObject add = await Request.PostForm<JObject>($"{ApiMap.OccurrenceAdd}{UnixTimestamp}&ip={IpAddress}", formData);
            if (add != null)
            {
                // Every non-null reply goes to SendMessage, whether it succeeded or not, before
                // the success check.
                Request.SendMessage(add);
                if (JObjectHelper.GetVisibility(add["msg_sucesso"]))
                {
                    // On success the caller gets a new object holding only id_occorrencia's value
                    // under "id_ocorrencia"; every other reply field is dropped.
                    return (new JObject
                    {
                        ["id_ocorrencia"] = add["id_ocorrencia"]
                    });
                }
            }

            return null;
        }
        #endregion
        #region ServiceOrder

        /// <summary>
        /// The property's locacao_venda value is sent as given and also picks which id key is used.
        /// </summary>
        public static async Task<JObject> CreateServiceOrder(JObject user, JObject property, string message)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_cliente", $"{user["id"]}" },
                { "observacao", message },
                { "locacao_venda", $"{property["locacao_venda"]}" }
            };

            // When locacao_venda is exactly "E", the property id is posted as id_edi_cond; any
            // other value, including a missing one, posts it as id_imovel.
            if ($"{property["locacao_venda"]}" == "E")
            {
                formData.Add("id_edi_cond", $"{property["id"]}");
            }
            else
            {
                formData.Add("id_imovel", $"{property["id"]}");
            }

            return await Request.PostFormWithReturn($"{ApiMap.ServiceOrderCreate}", formData);
        }
        #endregion
        #region CustomerService

        public static async Task<JArray> CustomerServiceClientList(JObject user, int open)
        {
            return await Request.ListWithReturn($"{ApiMap.CustomerServiceClientList}{UnixTimestamp}&id_cliente={user["id"]}&aberta_fechada={open}&ip={IpAddress}");
        }

        /// <summary>
        /// source is sent as origem and start as inicio_listagem, which defaults to 0.
        /// </summary>
        public static async Task<JObject> CustomerServiceReleases(JObject user, JObject service, int source, int start = 0)
        {
            return await Request.GetWithReturn($"{ApiMap.CustomerServiceReleases}{UnixTimestamp}&codigo_ordem_atendimento={service["id"]}&inicio_listagem={start}&origem={source}&id_cliente={user["id"]}&ip={IpAddress}");
        }

        public static async Task<JObject> CustomerServiceUpdates(JObject service)
        {
            // Passes the two last-release markers stored on the service object, so those fields
            // must be kept up to date on it between calls.
            return await Request.GetWithReturn($"{ApiMap.CustomerServiceUpdates}{UnixTimestamp}&codigo_ordem_atendimento={service["id"]}&codigo_ultimo_release={service["codigo_ultimo_release"]}&codigo_ultimo_release_nao_visto={service["codigo_ultimo_release_nao_visto"]}&ip={IpAddress}");
        }

        public static async Task<JObject> CustomerServiceUserDetails(JObject user, JObject service)
        {
            return await Request.GetWithReturn($"{ApiMap.CustomerServiceUserDetails}{UnixTimestamp}&codigo_cliente={user["id"]}&codigo_ordem_atendimento={service["id"]}&ip={IpAddress}");
        }

        /// <summary>
        /// Cliente sends the user's usuario_id as id_usuario, while Funcionario sends the user's
        /// id_cliente as id_cliente; any other enum value returns null without a request.
        /// </summary>
        public static async Task<JArray> CustomerServiceUserStatus(JObject user, SourceEnum source)
        {
            switch (source)
            {
                case SourceEnum.Cliente:
                    return await Request.ListWithReturn($"{ApiMap.CustomerServiceUserStatus}{UnixTimestamp}&id_usuario={user["usuario_id"]}&ip={IpAddress}");
                case SourceEnum.Funcionario:
                    return await Request.ListWithReturn($"{ApiMap.CustomerServiceUserStatus}{UnixTimestamp}&id_cliente={user["id_cliente"]}&ip={IpAddress}");
                default:
                    return null;
            }
        }

        public static async Task<JObject> CustomerServiceAddRelease(JObject user, JObject service, string text)
        {
            // The id_usuario key is read from the service object, not from the user.
            var formData = new Dictionary<string, string>
            {
                { "id_cliente", $"{user["id"]}" },
                { "id_usuario", $"{service["usuario_id"]}" },
                { "id_ordem_atendimento", $"{service["id"]}" },
                { "descricao", text }
            };
            return await Request.PostFormWithReturn($"{ApiMap.CustomerServiceAddRelease}{UnixTimestamp}&ip={IpAddress}", formData);
        }

        public static async Task<JArray> CustomerServiceCloseMotives(JObject service)
        {
            return await Request.ListWithReturn($"{ApiMap.CustomerServiceCloseMotives}{UnixTimestamp}&locacao_venda={service["locacao_venda"]}&ip={IpAddress}");
        }

        /// <summary>
        /// The form key id_imobiliaria is filled from service["id_motivo"], and the int source is
        /// posted as text, for example "1".
        /// </summary>
        public static async Task<JObject> CustomerServiceClose(JObject user, JObject service, string text, int source)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_ordem_atendimento", $"{service["id"]}" },
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "id_imobiliaria", $"{service["id_motivo"]}" },
                { "origem_cliente_ou_funcionario", $"{source}" },
                { "descricao_motivo", text }
            };
            return await Request.PostFormWithReturn($"{ApiMap.CustomerServiceClose}", formData);
        }

        public static async Task<JObject> CustomerServiceData(JObject service)
        {
            return await Request.GetWithReturn($"{ApiMap.CustomerServiceData}{UnixTimestamp}&codigo_ordem_atendimento={service["id"]}&ip={IpAddress}");
        }

        /// <summary>
        /// isClient true posts "1" and false posts "2" under origem_cliente_funcionario.
        /// </summary>
        public static async Task<JObject> CustomerServiceUpdateData(JObject user, JObject service, bool isClient)
        {
            string source = isClient ? "1" : "2";
            // Each service field is copied as text; a missing key interpolates to an empty value,
            // so every listed key is always posted.
            var formData = new Dictionary<string, string>
            {
                { "id_ordem_atendimento", $"{service["id"]}" },
                { "id_cliente", $"{user["id"]}" },
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "origem_cliente_funcionario", $"{source}" },
                { "locacao_venda", $"{service["locacao_venda"]}" },
                { "bairros", $"{service["bairros"]}" },
                { "tipos", $"{service["tipos"]}" },
                { "condominios", $"{service["condominios"]}" },
                { "dormitorios", $"{service["dormitorios"]}" },
                { "garagens", $"{service["garagens"]}" },
                { "metragem", $"{service["metragem"]}" },
                { "valor_aluguel", $"{service["valor_aluguel"]}" },
                { "valor_venda", $"{service["valor_venda"]}" },
                { "exigencias", $"{service["exigencias"]}" },
                { "observacoes", $"{service["observacoes"]}" },
                { "flag_permuta", $"{service["flag_permuta"]}" },
                { "flag_mobiliado", $"{service["flag_mobiliado"]}" },
                { "percentual_variacao", $"{service["percentual_variacao"]}" },
                { "removido_lista", $"{service["removido_lista"]}" }
            };
            return await Request.PostFormWithReturn($"{ApiMap.CustomerServiceUpdateData}", formData);
        }

        public static async Task<JArray> CustomerServiceRealtors(JObject user, JObject service)
        {
            return await Request.ListWithReturn($"{ApiMap.CustomerServiceRealtors}{UnixTimestamp}&id_cliente={user["id"]}&id_ordem_atendimento={service["id"]}&ip={IpAddress}");
        }

        public static async Task<JObject> CustomerServiceRealtorsDetails(JObject realtor)
        {
            return await Request.GetWithReturn($"{ApiMap.CustomerServiceRealtorsDetails}{UnixTimestamp}&id_usuario={realtor["id"]}&ip={IpAddress}");
        }

        /// <summary>
        /// Returns "" for a null token; otherwise the token's text is appended to the staff
        /// thumbnail path under ApiMap.Host.
        /// </summary>
        public static string CustomerServiceAdminUserPicture(JToken picture)
        {
            return picture == null ? "" : $"{ApiMap.Host}/foto_colaboradores_thumb/{picture}";
        }

        /// <summary>
        /// Same rule as CustomerServiceAdminUserPicture, but it builds the client thumbnail path.
        /// </summary>
        public static string CustomerServiceUserPicture(JToken picture)
        {
            return picture == null ? "" : $"{ApiMap.Host}/foto_cliente/foto_thumb/{picture}";
        }

        /// <summary>
        /// Without a filter, the client name and both dates are sent empty; with one, the dates are
        /// always formatted as yyyy-MM-dd and the name is sent only when it is non-empty.
        /// </summary>
        public static async Task<JObject> CustomerServiceList(JObject user, int page, int requestsPerPage = 15, ServiceListFilter serviceListFilter = null)
        {
            string client = "";
            string startDate = "";
            string endDate = "";
            if (serviceListFilter != null)
            {
                client = string.IsNullOrEmpty(serviceListFilter.ClientName) ? client : serviceListFilter.ClientName;
                startDate = serviceListFilter.StartDate.ToString("yyyy-MM-dd");
                endDate = serviceListFilter.EndDate.ToString("yyyy-MM-dd");
            }

            // The page value is sent as iniciar_listagem without being multiplied by
            // requestsPerPage, unlike SignList and GetLeadsList, which turn the page into an
            // offset.
            return await Request.GetWithReturn($"{ApiMap.CustomerServiceList}id_usuario={user["usuario"]["id"]}&iniciar_listagem={page}&total_resultados={requestsPerPage}&nome_cliente={client}&proxima_acao_data_inicio={startDate}&proxima_acao_data_termino={endDate}&ip={IpAddress}");
        }

        public static async Task<JObject> CustomerServiceRealtorDetails(JObject user, JObject service)
        {
            return await Request.GetWithReturn($"{ApiMap.CustomerServiceRealtorDetails}{UnixTimestamp}&id_usuario={user["usuario"]["id"]}&id_ordem_atendimento={service["id"]}&ip={IpAddress}");
        }

        /// <summary>
        /// text and htmlContent are joined into one release string with no separator.
        /// </summary>
        public static async Task<JObject> CustomerServiceRealtorAddRelease(JObject user, JObject service, DateTime nextRelease, string text, string htmlContent)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_colaborador", $"{user["usuario"]["id"]}" },
                { "id_cliente", $"{service["id_cliente"]}" },
                { "id_ordem_atendimento", $"{service["id"]}" },
                { "release", text + htmlContent },
                { "proxima_acao_data", nextRelease.ToString("yyyy-MM-dd 00:00:00") },
                { "proxima_acao_hora", nextRelease.ToString("HH:mm:ss") }
            };
            return await Request.PostFormWithReturn($"{ApiMap.CustomerServiceRealtorAddRelease}{UnixTimestamp}&ip={IpAddress}", formData);
        }

        /// <summary>
        /// The table name is fixed to ordem_atendimento, the same table that the note and answer
        /// creation methods post.
        /// </summary>
        public static async Task<JObject> CustomerServiceRealtorAnswers(JObject user)
        {
            return await Request.GetWithReturn($"{ApiMap.CustomerServiceRealtorAnswers}id_usuario={user["usuario"]["id"]}&tabela=ordem_atendimento&ip={IpAddress}");
        }

        public static async Task<JObject> CustomerServiceRealtorDeleteAnswer(JObject user, JObject answer)
        {
            var formData = new Dictionary<string, string>
            {
                { "id", $"{answer["id"]}" },
                { "id_usuario", $"{user["usuario"]["id"]}" }
            };
            return await Request.PostFormWithReturn($"{ApiMap.CustomerServiceRealtorDeleteAnswer}", formData);
        }

        public static async Task<JObject> CustomerServiceRealtorEditAnswer(JObject user, JObject answer)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "id", $"{answer["id"]}" },
                { "resposta", $"{answer["resposta"]}" }
            };
            return await Request.PostFormWithReturn($"{ApiMap.CustomerServiceRealtorEditAnswer}", formData);
        }

        public static async Task<JObject> CustomerServiceRealtorCreateAnswer(JObject user, string answer)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "tabela", "ordem_atendimento"},
                { "resposta", $"{answer}" }
            };
            return await Request.PostFormWithReturn($"{ApiMap.CustomerServiceRealtorCreateAnswer}", formData);
        }

        public static async Task<JArray> CustomerServiceRealtorNotes(JObject user, JObject service)
        {
            return await Request.ListWithReturn($"{ApiMap.CustomerServiceRealtorNotes}id_usuario={user["usuario"]["id"]}&id_registro={service["id"]}&tabela=ordem_atendimento&ip={IpAddress}");
        }

        /// <summary>
        /// Returns the full reply only when GetVisibility accepts its retorno field; otherwise it
        /// returns null.
        /// </summary>
        public static async Task<JObject> CustomerServiceRealtorCreateNote(JObject user, JObject service, string answer)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "id_registro", $"{service["id"]}" },
                { "tabela", "ordem_atendimento"},
                { "anotacao", $"{answer}" }
            };
            JObject result = await Request.PostForm<JObject>($"{ApiMap.CustomerServiceRealtorCreateNote}", formData);
            if (result != null)
            {
                if (JObjectHelper.GetVisibility(result["retorno"]))
                {
                    return result;
                }
            }
            return null;
        }

        public static async Task<JArray> CustomerServiceRealtorTemperatures()
        {
            return await Request.ListWithReturn($"{ApiMap.CustomerServiceRealtorTemperatures}{UnixTimestamp}&ip={IpAddress}");
        }

        /// <summary>
        /// The release id comes from service["id_release"], so the service object must carry the id
        /// of its latest release.
        /// </summary>
        public static async Task<JObject> CustomerServiceRealtorSetTemperature(JObject service, JObject temperature)
        {
            var formData = new Dictionary<string, string>
            {
                { "codigo_release", $"{service["id_release"]}" },
                { "codigo_ordem_atendimento", $"{service["id"]}" },
                { "codigo_temperatura", $"{temperature["id"]}" }
            };
            return await Request.PostFormWithReturn($"{ApiMap.CustomerServiceRealtorSetTemperature}", formData);
        }

        public static async Task<JObject> CustomerServiceCalendarList(JObject user, DateTime startDate, DateTime endDate, ServiceCalendarFilter serviceCalendarFilter)
        {
            // The filter must not be null, because all seven of its fields are read; the dates use
            // yyyy-MM-dd through interpolation format specifiers, and this URL carries no ip
            // parameter.
            return await Request.GetWithReturn($"{ApiMap.CustomerServiceCalendarList}id_usuario={user["usuario"]["id"]}&data_inicio={startDate:yyyy-MM-dd}&data_termino={endDate:yyyy-MM-dd}&cal_atendimento={serviceCalendarFilter.CustomerServiceFilter}&cal_pre_aten={serviceCalendarFilter.PreServiceFilter}&cal_departamento={serviceCalendarFilter.DepartmentFilter}&cal_agenda={serviceCalendarFilter.ScheduleFilter}&ordem_atendimento_fechada={serviceCalendarFilter.CustomerServiceType}&agenda_finalizadas={serviceCalendarFilter.SchedulesType}&pre_aten_pendente={serviceCalendarFilter.PreServiceType}");
        }

        public static async Task<JArray> CustomerServiceMediaTypes(JObject user)
        {
            return await Request.ListWithReturn($"{ApiMap.CustomerServiceMediaTypes}{UnixTimestamp}&id_cliente={user["id"]}&id_usuario={user["usuario"]["id"]}&ip={IpAddress}");
        }
        #endregion
        #region Realtor

        /// <summary>
        /// The fixed fields are always posted; each optional pair is added only when GetVisibility
        /// accepts the first key of that pair.
        /// </summary>
        public static async Task<JObject> RealtorReview(JObject review)
        {
            var formData = new Dictionary<string, string>
            {
                { "tipo_acesso", $"{review["tipo_acesso"]}" },
                { "id_cliente", $"{review["id_cliente"]}" },
                { "id_usuario_avaliado", $"{review["id_usuario_avaliado"]}" },
                { "id_unidade", $"{review["id_unidade"]}" },
                { "id_departamento", $"{review["id_departamento"]}" },
                { "flag_ocorrencia_fechada", $"{review["flag_ocorrencia_fechada"]}" },
                { "eficiencia", $"{review["eficiencia"]}" },
                { "tempo_resposta", $"{review["tempo_resposta"]}" },
                { "cordialidade", $"{review["cordialidade"]}" }
            };

            if (JObjectHelper.GetVisibility(review["id_ocorrencia"]))
            {
                // The occurrence release id is added along with the occurrence id without its own
                // check, so it may be posted empty.
                formData.Add("id_ocorrencia", $"{review["id_ocorrencia"]}");
                formData.Add("id_ocorrencia_release", $"{review["id_ocorrencia_release"]}");
            }

            if (JObjectHelper.GetVisibility(review["id_ordem_atendimento"]))
            {
                formData.Add("id_ordem_atendimento", $"{review["id_ordem_atendimento"]}");
                formData.Add("id_ordem_atendimento_release", $"{review["id_ordem_atendimento_release"]}");
            }

            if (JObjectHelper.GetVisibility(review["descricao"]))
            {
                formData.Add("descricao", $"{review["descricao"]}");
            }

            JObject reviewRealtor = await Request.PostFormWithReturn($"{ApiMap.RealtorReview}", formData);
            return reviewRealtor;
        }

        public static async Task<JArray> UserList(JObject user)
        {
            return await Request.ListWithReturn($"{ApiMap.UserList}id_usuario={user["usuario"]["id"]}&ip={IpAddress}");
        }

        /// <summary>
        /// The same endpoint handles both cases: id_agendamento is added only when the schedule
        /// carries one, and every other field is always posted.
        /// </summary>
        public static async Task<JObject> CreateOrEditSchedule(JObject user, JObject schedule)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "id_agenda", $"{schedule["id_agenda"]}" },
                { "cor", $"{schedule["cor"]}" },
                { "para", $"{schedule["para"]}" },
                { "data_inicio", $"{schedule["data_inicio"]}" },
                { "data_termino", $"{schedule["data_termino"]}" },
                { "descricao", $"{schedule["descricao"]}" }
            };
            if (JObjectHelper.GetVisibility(schedule["id_agendamento"]))
            {
                formData.Add("id_agendamento", $"{schedule["id_agendamento"]}");
            }
            // A warning value of "-1" leaves that key out of the form; any other text, including
            // an empty one from a missing key, is posted.
            if ($"{schedule["primeiro_aviso"]}" != "-1")
            {
                formData.Add("primeiro_aviso", $"{schedule["primeiro_aviso"]}");
            }
            if ($"{schedule["segundo_aviso"]}" != "-1")
            {
                formData.Add("segundo_aviso", $"{schedule["segundo_aviso"]}");
            }
            // Returns the full reply only when GetVisibility accepts its retorno field; otherwise
            // it returns null.
            JObject result = await Request.PostForm<JObject>($"{ApiMap.CreateOrEditSchedule}", formData);
            if (result != null)
            {
                if (JObjectHelper.GetVisibility(result["retorno"]))
                {
                    return result;
                }
            }
            return null;
        }

        public static async Task<JObject> ScheduleDetails(JObject user, JObject schedule)
        {
            return await Request.GetWithReturn($"{ApiMap.ScheduleDetails}id_usuario={user["usuario"]["id"]}&id_agenda={schedule["id"]}&ip={IpAddress}");
        }

        public static async Task<JObject> ScheduleFinish(JObject user, JObject schedule)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "id_agenda", $"{schedule["id"]}" }
            };
            return await Request.PostFormWithReturn($"{ApiMap.ScheduleFinish}", formData);
        }

        public static async Task<JObject> ScheduleDelete(JObject user, JObject schedule)
        {
            // The delete goes through a GET with query parameters, and the raw reply is returned
            // without any check.
            return await Request.Get<JObject>($"{ApiMap.ScheduleDelete}id_usuario={user["usuario"]["id"]}&id_agenda={schedule["id"]}&ip={IpAddress}");
        }

        public static async Task<JObject> PreServiceDetails(JObject preService)
        {
            // Uses id_pre_aten from the pre-service object and sends no ip parameter.
            return await Request.GetWithReturn($"{ApiMap.PreServiceDetails}id_pre_aten={preService["id_pre_aten"]}");
        }

        public static async Task<JObject> PreServiceAddRelease(JObject preService, bool close, string description)
        {
            string closing = close ? "1" : "0";
            // The description is escaped and a null description sends an empty value; close
            // becomes flag_encerra "1" or "0"; id_usuario is fixed at 1.
            JObject response = await Request.Get<JObject>($"{ApiMap.PreServiceAddRelease}{UnixTimestamp}&id_usuario=1&id_pre_aten={preService["id_pre_aten"]}&flag_encerra={closing}&descricao={Uri.EscapeDataString(description ?? "")}");
            if (response != null)
            {
                // An execucao of false passes the reply to SendMessage and returns null; otherwise
                // the reply is returned unchanged.
                if (!response.Value<bool>("execucao"))
                {
                    Request.SendMessage(response);
                    return null;
                }
                else
                {
                    return response;
                }
            }
            return null;
        }


        /// <summary>
        /// Copies the prospect's details and the property or condominium ids from the service
        /// object; missing keys are posted as empty text.
        /// </summary>
        public static async Task<JObject> CustomerServiceRealtorCreate(JObject user, JObject service)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "cpf", $"{service["cpf"]}" },
                { "nome", $"{service["nome"]}" },
                { "telefone", $"{service["telefone"]}" },
                { "email", $"{service["email"]}" },
                { "id_imovel", $"{service["id_imovel"]}" },
                { "id_edi_cond", $"{service["id_edi_cond"]}" },
                { "locacao_venda", $"{service["locacao_venda"]}" },
                { "midia", $"{service["midia"]}" }
            };
            return await Request.PostFormWithReturn($"{ApiMap.CustomerServiceRealtorCreate}", formData);
        }


        #endregion
        #region User

        public static async Task<JArray> ListFinancialPendencies(JObject user)
        {
            // The user id is a path segment, and the reply is expected to be a JSON array.
            return await Request.Get<JArray>($"{ApiMap.FinancialPendencies}{user["id"]}?{UnixTimestamp}&ip={IpAddress}");
        }

        public static async Task<JObject> GetUserFullProfile(JObject user)
        {
            JObject completCliente = await Request.Get<JObject>($"{ApiMap.UserGetFullProfile}{user["id"]}?{UnixTimestamp}&ip={IpAddress}");
            // The null-conditional makes a null reply give null instead of throwing; otherwise
            // only the "cliente" child is returned.
            return (JObject)completCliente?["cliente"];
        }

        public static async Task<JObject> GetUserLGPD(JObject user)
        {
            // A null user is replaced by an object whose id is "", so the request still goes out
            // with "cliente=" empty.
            if (user == null) user = new JObject { ["id"] = "" };

            return await Request.GetWithReturn($"{ApiMap.UserGetLGPD}{UnixTimestamp}&cliente={user["id"]}&ip={IpAddress}");
        }

        public static async Task<JObject> UpdateUserProfile(JObject user)
        {
            // Contact fields are always posted; a missing key becomes an empty value.
            var formData = new Dictionary<string, string>
            {
                { "id_cliente", $"{user["id"]}" },
                { "email", $"{user["email"]}" },
                { "email_confirm", $"{user["email_confirm"]}" },
                { "fone", $"{user["fone"]}" },
                { "fone_com", $"{user["fone_com"]}" },
                { "fone_com_2", $"{user["fone_com_2"]}" },
                { "celular", $"{user["celular"]}" },
                { "celular2", $"{user["celular2"]}" },
            };

            // The three password fields are added one by one, each only when GetVisibility accepts
            // it, so a profile edit without them leaves them out of the form.
            if (JObjectHelper.GetVisibility(user["senha_atual"]))
            {
                formData.Add("senha_atual", $"{user["senha_atual"]}");
            }

            if (JObjectHelper.GetVisibility(user["senha_nova"]))
            {
                formData.Add("senha_nova", $"{user["senha_nova"]}");
            }

            if (JObjectHelper.GetVisibility(user["senha_nova_confirm"]))
            {
                formData.Add("senha_nova_confirm", $"{user["senha_nova_confirm"]}");
            }

            // The client id is posted in the form and also appended to the endpoint path.
            return await Request.PostFormWithReturn($"{ApiMap.UserUpdateProfile}{user["id"]}", formData);
        }

        /// <summary>
        /// Uploads the picture under the form field foto_cli, sends the current picture name for
        /// replacement, and returns the string that PostMedia returns.
        /// </summary>
        public static async Task<string> UpdateUserProfilePicture(JObject user, Media picture, string oldPicture)
        {
            var formData = new Dictionary<string, string>
            {
                { "foto_cli", $"{picture.FileName}" },
                { "id_cliente", $"{user["id"]}" },
                { "nome_img_atual",  $"{oldPicture}" }
            };

            // The credential passed to PostMedia is the usuario token directly followed by
            // chaveSeguranca, with no separator.
            string token = $"{user["usuario"]["token"]}{user["usuario"]["chaveSeguranca"]}";

            System.Console.WriteLine("Picture stream: " + picture.Stream.ToString());

            return await Request.PostMedia($"{ApiMap.UserUpdatePicture}", formData, picture, "foto_cli", token);
        }

        /// <summary>
        /// concordo and detalhes_origem are read from user, not from lgpd. detalhes_origem is empty
        /// unless UpdateToken or RemoveToken has already written device_info into this same user
        /// object.
        /// </summary>
        public static async Task<JObject> UpdateUserLGPD(JObject user, JObject lgpd)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_cliente", $"{user["id"]}" },
                { "concordo", $"{user["concordo"]}" },
                { "detalhes_origem", $"{user["device_info"]}" },
                { "termo", $"{lgpd["termo"]}" }
            };

            return await Request.PostFormWithReturn($"{ApiMap.UserUpdateLGPD}", formData);
        }
        #endregion
        #region Filter

        /// <summary>
        /// OrderData leaves out the operacao parameter; any other filter type sends L or V. The
        /// reply's retorno is parsed into a new object when execucao is true.
        /// </summary>
        public static async Task<JObject> PropertiesCondominium(JObject user, string search, bool rent, PropertiesFilterTypeEnum propFilter)
        {
            var rentSell = "";

            if (!(propFilter == PropertiesFilterTypeEnum.OrderData))
                rentSell = rent ? "&operacao=L" : "&operacao=V";

            if (user == null) user = new JObject { ["id_cliente"] = "" };

            if (!string.IsNullOrEmpty(search))
            {
                search = search.Replace(" ", "+");
                search = DiacriticsService.RemoveDiacritics(search);
            }

            var userid = "";
            if (JObjectHelper.GetVisibility(user["usuario"]) && JObjectHelper.GetVisibility(user["usuario"]["id"]))
            {
                userid = $"&id_usuario={user["usuario"]["id"]}";
            }

            // Asks for up to 150 entries starting at 0; PropertiesNeighbourhoods asks for up to
            // 3000.
            JObject condominiums = await Request.Get<JObject>($"{ApiMap.PropertyFilterCondominium}id_cliente={user["id"]}{userid}&busca={search}{rentSell}&iniciar_apartir=0&total=150&ip={IpAddress}");

            if (condominiums != null)
            {
                if ((bool)condominiums["execucao"])
                {
                    return JObject.Parse($"{condominiums["retorno"]}");
                }
            }

            return null;
        }

        /// <summary>
        /// Reparses retorno into a new array only when execucao is true; a null reply or a false
        /// flag returns null.
        /// </summary>
        public static async Task<JArray> PropertiesTypes()
        {
            JObject types = await Request.Get<JObject>($"{ApiMap.PropertyFilterTypes}{UnixTimestamp}&ip={IpAddress}");

            if (types != null)
            {
                if ((bool)types["execucao"])
                {
                    return JArray.Parse($"{types["retorno"]}");
                }
            }

            return null;
        }

        /// <summary>
        /// Same flow as PropertiesCondominium, with the neighbourhoods endpoint and a total of
        /// 3000.
        /// </summary>
        public static async Task<JObject> PropertiesNeighbourhoods(JObject user, string search, bool rent, PropertiesFilterTypeEnum propFilter)
        {
            var rentSell = "";

            if (!(propFilter == PropertiesFilterTypeEnum.OrderData))
                rentSell = rent ? "&operacao=L" : "&operacao=V";

            if (user == null) user = new JObject { ["id_cliente"] = "" };

            if (!string.IsNullOrEmpty(search))
            {
                search = search.Replace(" ", "+");
                search = DiacriticsService.RemoveDiacritics(search);
            }

            var userid = "";
            if (JObjectHelper.GetVisibility(user["usuario"]) && JObjectHelper.GetVisibility(user["usuario"]["id"]))
            {
                userid = $"&id_usuario={user["usuario"]["id"]}";
            }

            JObject districts = await Request.Get<JObject>($"{ApiMap.PropertyFilterNeighbourhoods}id_cliente={user["id"]}{userid}&busca={search}{rentSell}&iniciar_apartir=0&total=3000&ip={IpAddress}");

            if (districts != null)
            {
                if ((bool)districts["execucao"])
                {
                    return JObject.Parse($"{districts["retorno"]}");
                }
            }

            return null;
        }

        /// <summary>
        /// Always sends operacao as L or V; there is no search text and no client id in this query.
        /// </summary>
        public static async Task<JArray> PropertiesCities(JObject user, bool rent)
        {
            var rentSell = rent ? "L" : "V";

            if (user == null) user = new JObject { ["id_cliente"] = "" };

            var userid = "";
            if (JObjectHelper.GetVisibility(user["usuario"]) && JObjectHelper.GetVisibility(user["usuario"]["id"]))
            {
                userid = $"&id_usuario={user["usuario"]["id"]}";
            }

            JObject cities = await Request.Get<JObject>($"{ApiMap.PropertyFilterCities}operacao={rentSell}{userid}&ip={IpAddress}");

            if (cities != null)
            {
                if ((bool)cities["execucao"])
                {
                    return JArray.Parse($"{cities["retorno"]}");
                }
            }

            return null;
        }
        #endregion
        #region Realtor

        /// <summary>
        /// Realtor listing. It shares the filter rules of ListSearchProperties, but it null-checks
        /// Furniture, Dorms and Garage, adds an Exchange filter, skips cities and the bounding box,
        /// and takes the sort order from the filter.
        /// </summary>
        public static async Task<JArray> PropertiesRealtorList(JObject user, bool pickups,PropertiesFilter realtorPropertiesFilter,
            string search, int page, int numberOfPictures = 4, int requestsPerPage = 15)
        {
            // Without a filter, the list is sorted by 3 and shows sales, because rent starts
            // false.
            int idSort = 3;
            bool rent = false;
            var filterString = "";
            if (realtorPropertiesFilter != null)
            {
                rent = realtorPropertiesFilter.Rent;
                // An Exchange id of -1 means no flag_permuta is sent; any other id is passed
                // through.
                if (realtorPropertiesFilter.Exchange != null && realtorPropertiesFilter.Exchange.Id != -1)
                {
                    filterString += $"&flag_permuta={realtorPropertiesFilter.Exchange.Id}";
                }
                if (realtorPropertiesFilter.Furniture != null && realtorPropertiesFilter.Furniture.Id == 1)
                {
                    filterString += "&des_imo=mobiliad";
                }

                if (realtorPropertiesFilter.Dorms != null && realtorPropertiesFilter.Dorms.Id >= 1)
                {
                    filterString += $"&dorm_maior={realtorPropertiesFilter.Dorms.Id}";
                }

                if (realtorPropertiesFilter.Garage != null && realtorPropertiesFilter.Garage.Id >= 1)
                {
                    filterString += $"&gar_maior={realtorPropertiesFilter.Garage.Id}";
                }

                if (realtorPropertiesFilter.MinUsefulArea > 0)
                {
                    filterString += $"&a_min={realtorPropertiesFilter.MinUsefulArea}";
                }

                if (realtorPropertiesFilter.MaxUsefulArea < 1000)
                {
                    filterString += $"&a_max={realtorPropertiesFilter.MaxUsefulArea}";
                }

                if (realtorPropertiesFilter.MinBuildingArea > 0)
                {
                    filterString += $"&a_construida_min={realtorPropertiesFilter.MinBuildingArea}";
                }

                if (realtorPropertiesFilter.MaxBuildingArea < 1000)
                {
                    filterString += $"&a_construida_max={realtorPropertiesFilter.MaxBuildingArea}";
                }

                if (realtorPropertiesFilter.MinLandArea > 0)
                {
                    filterString += $"&a_terreno_min={realtorPropertiesFilter.MinLandArea}";
                }

                if (realtorPropertiesFilter.MaxLandArea < 2000)
                {
                    filterString += $"&a_terreno_max={realtorPropertiesFilter.MaxLandArea}";
                }

                if (realtorPropertiesFilter.IncludeCondominiumValue)
                {
                    filterString += "&flag_considerar_valor_condominio=1";
                }

                if (realtorPropertiesFilter.MinValue > 0)
                {
                    filterString += $"&vmi={realtorPropertiesFilter.MinValue}";
                }

                if (realtorPropertiesFilter.MaxValue < 200000000 && !realtorPropertiesFilter.Rent
                    || realtorPropertiesFilter.MaxValue < 150000 && realtorPropertiesFilter.Rent)
                {
                    filterString += $"&vma={realtorPropertiesFilter.MaxValue}";
                }

                if (realtorPropertiesFilter.CondominiumList != null && realtorPropertiesFilter.CondominiumList.Count > 0)
                {
                    foreach (var cond in realtorPropertiesFilter.CondominiumList)
                    {
                        filterString += "&id_edi_cond[]=" + cond.Id;
                    }
                }

                if (realtorPropertiesFilter.NeighbourhoodList != null && realtorPropertiesFilter.NeighbourhoodList.Count > 0)
                {
                    foreach (var neigh in realtorPropertiesFilter.NeighbourhoodList)
                    {
                        filterString += "&id_bairro[]=" + neigh.Id;
                    }
                }

                if (realtorPropertiesFilter.TypeList != null && realtorPropertiesFilter.TypeList.Count > 0)
                {
                    foreach (var neigh in realtorPropertiesFilter.TypeList)
                    {
                        filterString += "&id_tipo_imovel[]=" + neigh.Id;
                    }
                    foreach (var neigh in realtorPropertiesFilter.TypeList)
                    {
                        filterString += "&id_tipo_mae[]=" + neigh.IdParent;
                    }
                }

                // Overrides the default of 3 whenever a filter is given, even if the filter's
                // IdSort was never set.
                idSort = realtorPropertiesFilter.IdSort;
            }

            if (!string.IsNullOrEmpty(search))
            {
                search = search.Replace(" ", "+");
                search = DiacriticsService.RemoveDiacritics(search);
                filterString += "&busca_free=" + search;
            }

            var rentSell = rent ? "L" : "V";
            // pickups becomes flag_minhas_captacoes "1" or "0". The realtor id comes from
            // user["usuario"]["id"], so that child must exist.
            var pick = pickups ? "1" : "0";

            return await Request.Get<JArray>($"{ApiMap.PropertiesRealtorList}qtd_foto_sub={numberOfPictures}&locacao_venda={rentSell}&pag={page}&reg_p_pag={requestsPerPage}&ordem={idSort}&flag_minhas_captacoes={pick}&flag_mostra_balcao=1&id_corretor={user["usuario"]["id"]}{filterString}&flag_edi_cond_forca=1&flag_fotos_todas=1&ip={IpAddress}");
        }

        public static async Task<JObject> PropertyRealtorDetails(JObject user, JObject property)
        {
            // Like GetPropertyDetails, but it sends the realtor's id as id_usuario and asks for
            // all photos.
            return await Request.Get<JObject>($"{ApiMap.PropertyRealtorDetails}{UnixTimestamp}&codigo={property["id"]}&id_usuario={user["usuario"]["id"]}&radom={UnixTimestamp}&flag_fotos_todas=1&ip={IpAddress}");
        }

        public static async Task<bool> PropertyRegisterLandlordsView(JObject user, JObject property)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "id_imovel", $"{property["id"]}" }
            };
            // Returns true for any non-null reply, whatever its content, and false otherwise.
            JObject landlordsViewResult = await Request.PostFormWithReturn($"{ApiMap.PropertyLandlords}", formData);
            if (landlordsViewResult != null)
            {
                return true;
            }

            return false;
        }

        public static async Task<JObject> PropertyFollowUp(JObject user, JObject property)
        {
            // Starts at offset 0 and returns the parsed retorno only when execucao is true.
            JObject followUp = await Request.Get<JObject>($"{ApiMap.PropertyFollowUp}id_imovel={property["id"]}&iniciar=0&id_usuario={user["usuario"]["id"]}&ip={IpAddress}");

            if (followUp != null)
            {
                if ((bool)followUp["execucao"])
                {
                    return JObject.Parse($"{followUp["retorno"]}");
                }
            }

            return null;
        }

        public static async Task<JObject> PropertyHistory(JObject user, JObject property)
        {
            // Same shape as PropertyFollowUp, but it calls the history endpoint.
            JObject history = await Request.Get<JObject>($"{ApiMap.PropertyHistory}id_imovel={property["id"]}&iniciar=0&id_usuario={user["usuario"]["id"]}&ip={IpAddress}");

            if (history != null)
            {
                if ((bool)history["execucao"])
                {
                    return JObject.Parse($"{history["retorno"]}");
                }
            }

            return null;
        }
        #endregion
        #region Clients

        public static async Task<JObject> ClientsList(JObject user, int page, ClientFilter clientFilter = null)
        {
            JObject clients;
            // Without a filter, only the realtor id and page are sent. With one, all four fields
            // are escaped and sent, and null values become empty.
            if (clientFilter == null)
            {
                clients = await Request.Get<JObject>($"{ApiMap.ClientsList}id_usuario={user["usuario"]["id"]}&pag={page}&ip={IpAddress}");
            }
            else
            {
                clients = await Request.Get<JObject>($"{ApiMap.ClientsList}id_usuario={user["usuario"]["id"]}&nome={Uri.EscapeDataString($"{clientFilter.Name}")}&email={Uri.EscapeDataString($"{clientFilter.Email}")}&cidade={Uri.EscapeDataString($"{clientFilter.City}")}&fones={Uri.EscapeDataString($"{clientFilter.PhoneNumber}")}&pag={page}&ip={IpAddress}");
            }

            if (clients != null)
            {
                // Parses retorno into a new object when execucao is true; a false flag or a null
                // reply gives null.
                if ((bool)clients["execucao"])
                {
                    return JObject.Parse($"{clients["retorno"]}");
                }
            }

            return null;
        }

        /// <summary>
        /// Looks the client up by its "id", sent as codigo_cliente, and returns the parsed retorno.
        /// </summary>
        public static async Task<JObject> ClientDetails(JObject client)
        {
            JObject clientDetails = await Request.Get<JObject>($"{ApiMap.ClientDetails}{UnixTimestamp}&codigo_cliente={client["id"]}&ip={IpAddress}");

            if (clientDetails != null)
            {
                if ((bool)clientDetails["execucao"])
                {
                    return JObject.Parse($"{clientDetails["retorno"]}");
                }
            }

            return null;
        }

        #endregion
        #region Captation

        /// <summary>
        /// Maps idFilter to an enum member name that is sent as status; for example 4 sends
        /// "status=PUBLICADO", and values outside 0 to 5 send an empty status.
        /// </summary>
        public static async Task<JObject> CaptationList(JObject user, int page, int idFilter = 2, int requestsPerPage = 15)
        {
            var filter = "";

            switch (idFilter)
            {
                case 0:
                    filter = DialogCaptationEnum.INDIFERENTE.ToString();
                    break;
                case 1:
                    filter = DialogCaptationEnum.ANALISE.ToString();
                    break;
                case 2:
                    filter = DialogCaptationEnum.ANDAMENTO.ToString();
                    break;
                case 3:
                    filter = DialogCaptationEnum.RECUSADO.ToString();
                    break;
                case 4:
                    filter = DialogCaptationEnum.PUBLICADO.ToString();
                    break;
                case 5:
                    filter = DialogCaptationEnum.CANCELADO.ToString();
                    break;
            }

            // page is sent as listagem_iniciar as it stands, not as page times requestsPerPage.
            JObject captations = await Request.Get<JObject>($"{ApiMap.CaptationList}id_usuario={user["usuario"]["id"]}&status={filter}&listagem_iniciar={page}&listagem_total={requestsPerPage}&ip={IpAddress}");

            if (captations != null)
            {
                if ((bool)captations["execucao"])
                {
                    return JObject.Parse($"{captations["retorno"]}");
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the parsed retorno array when execucao is true, otherwise null.
        /// </summary>
        public static async Task<JArray> CaptationFlows(JObject user)
        {
            JObject flows = await Request.Get<JObject>($"{ApiMap.CaptationFlows}id_usuario={user["usuario"]["id"]}&ip={IpAddress}");

            if (flows != null)
            {
                if ((bool)flows["execucao"])
                {
                    return JArray.Parse($"{flows["retorno"]}");
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the text of retorno when GetVisibility accepts it, otherwise null.
        /// </summary>
        public static async Task<string> CaptationCreateUrl(JObject user, JObject flow)
        {
            var formData = new Dictionary<string, string>
            {
                { "id_usuario", $"{user["usuario"]["id"]}" },
                { "id_fluxo", $"{flow["id"]}" }
            };
            JObject flows = await Request.PostFormWithReturn($"{ApiMap.CaptationCreate}", formData);

            if (flows != null)
            {
                if (JObjectHelper.GetVisibility(flows["retorno"]))
                {
                    return $"{flows["retorno"]}";
                }
            }

            return null;
        }
        #endregion
        #region Signs

        /// <summary>
        /// Converts the page into a record offset; for example page 2 with 15 per page starts at
        /// 30.
        /// </summary>
        public static async Task<JObject> SignList(JObject user, int page, int requestsPerPage = 15, RealStateSignFilter realStateSignFilter = null)
        {
            var start = page * requestsPerPage;

            JObject signsResult;

            if (realStateSignFilter == null)
            {
                // The unfiltered branch sends no ip parameter.
                signsResult = await Request.Get<JObject>($"{ApiMap.RealtorSign}id_usuario={user["usuario"]["id"]}&listagem_iniciar={start}&listagem_total={requestsPerPage}");
            }
            else
            {
                // The sign filter formats dates as dd/MM/yyyy, unlike the yyyy-MM-dd used by the
                // customer service calls, and sends an empty value when the matching No flag is
                // set.
                var startDate = realStateSignFilter.NoStartDate ? "" : realStateSignFilter.StartDate.ToString("dd/MM/yyyy");
                var endDate = realStateSignFilter.NoEndDate ? "" : realStateSignFilter.EndDate.ToString("dd/MM/yyyy");

                signsResult = await Request.Get<JObject>($"{ApiMap.RealtorSign}id_usuario={user["usuario"]["id"]}&id_placas_status={realStateSignFilter.Status}&id_placas_tipo={realStateSignFilter.Type}&id_placas_autorizacao={realStateSignFilter.Authorization}&data_ini={startDate}&data_fim={endDate}&listagem_iniciar={start}&listagem_total={requestsPerPage}&ip={IpAddress}");
            }

            if (signsResult != null)
            {
                if ((bool)signsResult["execucao"])
                {
                    return JObject.Parse($"{signsResult["retorno"]}");
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the available filter options for the realtor and returns the parsed retorno when
        /// execucao is true.
        /// </summary>
        public static async Task<JObject> SignFilterList(JObject user)
        {
            JObject signsResult = await Request.Get<JObject>($"{ApiMap.RealtorSignFilter}id_usuario={user["usuario"]["id"]}&ip={IpAddress}");

            if (signsResult != null)
            {
                if ((bool)signsResult["execucao"])
                {
                    return JObject.Parse($"{signsResult["retorno"]}");
                }
            }

            return null;
        }

        public static string SignOpen(JObject user, JObject sign)
        {
            // The access key is MD5Helper.CreateMD5 of the sign id followed by the local
            // day-of-year and year, lowercased. For example id 42 on day 5 hashes "425" followed
            // by the four-digit year, so the key changes when the local date does.
            var hashString = MD5Helper.CreateMD5($"{sign["id"]}{DateTime.Now.DayOfYear}{DateTime.Now.Year}").ToLower();
            // Builds the URL without a request; ApiMap.Host and RealtorSignOpen are joined with a
            // "/".
            string url = $"{ApiMap.Host}/{ApiMap.RealtorSignOpen}id_usuario={user["usuario"]["id"]}&id_placa={sign["id"]}&chave-acesso={hashString}";
            return url;
        }
        #endregion
        #region Leads

        public static async Task<JObject> GetLeadsBuildings(JObject user)
        {
            // The client id is sent in array form, id_cliente[], with a single value.
            return await Request.Get<JObject>($"{ApiMap.LeadsBuildings}{UnixTimestamp}&id_cliente[]={user["id"]}&ip={IpAddress}");
        }

        /// <summary>
        /// Returns the parsed retorno array when execucao is true, otherwise null.
        /// </summary>
        public static async Task<JArray> GetLeadsFunnel(JObject user, JObject building)
        {
            JObject funnelResult = await Request.Get<JObject>($"{ApiMap.LeadsFunnel}{UnixTimestamp}&id_cliente={user["id"]}&id_edificio={building["id"]}&ip={IpAddress}");
            if (funnelResult != null)
            {
                if ((bool)funnelResult["execucao"])
                {
                    return JArray.Parse($"{funnelResult["retorno"]}");
                }
            }

            return null;
        }

        /// <summary>
        /// Same as GetLeadsFunnel, but it calls the disabled-funnel endpoint.
        /// </summary>
        public static async Task<JArray> GetLeadsFunnelDisabled(JObject user, JObject building)
        {
            JObject funnelResult = await Request.Get<JObject>($"{ApiMap.LeadsFunnelDisabled}{UnixTimestamp}&id_cliente={user["id"]}&id_edificio={building["id"]}&ip={IpAddress}");
            if (funnelResult != null)
            {
                if ((bool)funnelResult["execucao"])
                {
                    return JArray.Parse($"{funnelResult["retorno"]}");
                }
            }

            return null;
        }

        /// <summary>
        /// Two funnel names get special filters. For every other name, only the name is sent and no
        /// temperature id is added.
        /// </summary>
        public static async Task<JObject> GetLeadsList(JObject user, JObject building, JObject funnel, int page, int requestsPerPage = 30)
        {
            var idFilter = "";
            // For this name, the funnel's own id is sent as id_temperatura along with the name.
            if ($"{funnel["nome"]}" == "Descartado")
            {
                idFilter = $"&id_temperatura={funnel["id"]}";
            }
            if ($"{funnel["nome"]}" == "Não informado")
            {
                // Sends the literal text "null" as the temperature and blanks the name on the
                // caller's funnel object, so that object no longer matches this case on later
                // calls.
                idFilter = "&id_temperatura=null";
                funnel["nome"] = "";
            }

            // Converts the page into an offset; for example page 2 with 30 per page starts at 60.
            var start = page * requestsPerPage;
            JObject leadResult = await Request.Get<JObject>($"{ApiMap.LeadsList}{UnixTimestamp}&id_cliente={user["id"]}&id_edificio={building["id"]}&nome_grupo_temperatura={funnel["nome"]}{idFilter}&iniciar={start}&ip={IpAddress}");
            if (leadResult != null)
            {
                if ((bool)leadResult["execucao"])
                {
                    // Returns retorno as a JObject cast, which points into the reply itself; it is
                    // not reparsed into a new object the way the other list methods do it.
                    return (JObject)leadResult["retorno"];
                }
            }

            return null;
        }
        #endregion
    }
}
