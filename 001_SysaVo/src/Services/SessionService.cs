/*
 * Keeps client-side state in Xamarin.Essentials SecureStorage as strings under fixed keys: the
 * user session, the token, one favorites list holding entries for all users, saved filters,
 * selected properties and an optional request log. Objects are stored as Newtonsoft JSON and
 * parsed back on read. A missing or empty value reads back as null, except favorites, which read
 * back as an empty list. Set methods return void, so callers cannot await the write, and a read
 * issued right after may run before it lands. Filter keys get a Home or Realtor prefix from
 * GetTypeAppend.
 */
using SysaVo.Models;
using SysaVo.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace SysaVo.Services
{
    public static class SessionService
    {
        /// <summary>
        /// A malformed stored value makes JObject.Parse throw to the caller.
        /// </summary>
        public static async Task<JObject> GetUserSessionAsync()
        {
            var user = await SecureStorage.GetAsync("User");
            if (!string.IsNullOrEmpty(user))
            {
                var json = JObject.Parse(user);
                return json;
            }
            return null;
        }
        /// <summary>
        /// Blocking form of GetUserSessionAsync: .Result waits for the storage read on the calling
        /// thread.
        /// </summary>
        public static JObject GetUserSession()
        {
            var user = SecureStorage.GetAsync("User").Result;
            if (!string.IsNullOrEmpty(user))
            {
                var json = JObject.Parse(user);
                return json;
            }
            return null;
        }
        /// <summary>
        /// Stores the user as compact JSON without indentation, replacing any previous session.
        /// </summary>
        public async static void SetUserSession(JObject user)
        {
            await SecureStorage.SetAsync("User", user.ToString(Formatting.None));
        }
        /// <summary>
        /// Blocks on .Result. A missing token and an empty one both come back as null.
        /// </summary>
        public static string GetToken()
        {
            var token = SecureStorage.GetAsync("UserToken").Result;
            if (!string.IsNullOrEmpty(token))
            {
                return token;
            }
            return null;
        }
        public async static void SetToken(string token)
        {
            await SecureStorage.SetAsync("UserToken", token);
        }

        // FAVORITES SESSION

        const string favorites = "FavoritesList";
        #region Favorites Session
        /// <summary>
        /// Reads the whole list, appends the entry and writes the list back. No existing entry is
        /// checked, so adding the same favorite twice stores it twice.
        /// </summary>
        public async static void SetFavorite(Favorite favorite)
        {
            var listFavorites = await SecureStorage.GetAsync(favorites);
            if (!string.IsNullOrEmpty(listFavorites))
            {
                var favoritesList = JsonConvert.DeserializeObject<List<Favorite>>(listFavorites);
                favoritesList.Add(favorite);
                await SecureStorage.SetAsync(favorites, JsonConvert.SerializeObject(favoritesList));
            }
            else
            {
                var favoritesList = new List<Favorite>
                {
                    favorite
                };
                await SecureStorage.SetAsync(favorites, JsonConvert.SerializeObject(favoritesList));
            }
        }
        public async static void RemoveFavorite(Favorite favorite)
        {
            var listFavorites = await SecureStorage.GetAsync(favorites);
            if (!string.IsNullOrEmpty(listFavorites))
            {
                var favoritesList = JsonConvert.DeserializeObject<List<Favorite>>(listFavorites);
                // A favorite is identified by UserId, Id and Rent together. FirstOrDefault takes
                // only the first match, so one call removes one duplicate.
                var favoriteUser = favoritesList.Where(f => f.UserId == favorite.UserId && f.Id == favorite.Id && f.Rent == favorite.Rent).FirstOrDefault();
                if (favoriteUser != null)
                {
                    favoritesList.Remove(favoriteUser);
                }
                // The list is written back even when nothing matched.
                await SecureStorage.SetAsync(favorites, JsonConvert.SerializeObject(favoritesList));
            }
        }
        /// <summary>
        /// Keeps only entries whose UserId equals the string form of user["id"]. With nothing
        /// stored, it returns an empty list rather than null.
        /// </summary>
        public async static Task<List<Favorite>> GetFavorites(JObject user)
        {
            var listFavorites = await SecureStorage.GetAsync(favorites);
            if (!string.IsNullOrEmpty(listFavorites))
            {
                var favoritesList = JsonConvert.DeserializeObject<List<Favorite>>(listFavorites);
                var favoritesUserList = favoritesList.Where(f => f.UserId == user["id"].ToString()).ToList();
                return favoritesUserList;
            }
            else
            {
                return new List<Favorite>();
            }

        }
        public async static Task<bool> SearchFavorite(Favorite favorite)
        {
            var listFavorites = await SecureStorage.GetAsync(favorites);
            if (!string.IsNullOrEmpty(listFavorites))
            {
                var favoritesList = JsonConvert.DeserializeObject<List<Favorite>>(listFavorites);
                var favoriteUser = favoritesList.Where(f => f.UserId == favorite.UserId && f.Id == favorite.Id && f.Rent == favorite.Rent).FirstOrDefault();
                // A match counts only if its Id is non-empty; a match with a null or empty Id
                // returns false.
                if (favoriteUser != null && !string.IsNullOrEmpty(favoriteUser?.Id))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        // FAVORITES SESSION
        public async static void SetListCalendar(string listCalendar)
        {
            await SecureStorage.SetAsync("ListCalendarPref", listCalendar);
        }
        public async static Task<string> GetListCalendar()
        {
            var listCalendar = await SecureStorage.GetAsync("ListCalendarPref");
            return listCalendar;
        }
        public async static void SetStringSession(string obj, string name)
        {
            await SecureStorage.SetAsync(name, obj);
        }
        /// <summary>
        /// Blocks on .Result and returns whatever is stored, including null for a missing key.
        /// </summary>
        public static string GetStringSession(string name)
        {
            var obj = SecureStorage.GetAsync(name).Result;
            return obj;
        }

        public async static void SetClientFilter(ClientFilter clientFilter)
        {
            await SecureStorage.SetAsync($"ClientFilter", JsonConvert.SerializeObject(clientFilter));
        }

        public async static Task<ClientFilter> GetClientFilter()
        {
            var clientFilter = await SecureStorage.GetAsync($"ClientFilter");
            if (!string.IsNullOrEmpty(clientFilter))
            {
                return JsonConvert.DeserializeObject<ClientFilter>(clientFilter);
            }
            return null;
        }

        public async static void SetRealStateSignFilter(RealStateSignFilter realStateSignFilter)
        {
            await SecureStorage.SetAsync($"SignFilter", JsonConvert.SerializeObject(realStateSignFilter));
        }

        public async static Task<RealStateSignFilter> GetRealStateSignFilter()
        {
            var realStateSignFilter = await SecureStorage.GetAsync($"SignFilter");
            if (!string.IsNullOrEmpty(realStateSignFilter))
            {
                return JsonConvert.DeserializeObject<RealStateSignFilter>(realStateSignFilter);
            }
            return null;
        }

        public static void RemoveRealStateSignFilter()
        {
            SecureStorage.Remove($"SignFilter");
        }


        // PROPERTIES FILTER

        public async static void SetPropertiesFilter(PropertiesFilter propertiesFilter, PropertiesFilterTypeEnum propertiesFilterTypeEnum)
        {
            // With Realtor the key becomes "RealtorPropertiesFilter". Any enum value other than
            // Home or Realtor gives the unprefixed "PropertiesFilter".
            string type = GetTypeAppend(propertiesFilterTypeEnum);
            await SecureStorage.SetAsync($"{type}PropertiesFilter", JsonConvert.SerializeObject(propertiesFilter));
        }

        public async static Task<PropertiesFilter> GetPropertiesFilter(PropertiesFilterTypeEnum propertiesFilterTypeEnum)
        {
            string type = GetTypeAppend(propertiesFilterTypeEnum);
            var propertiesFilter = await SecureStorage.GetAsync($"{type}PropertiesFilter");
            if (!string.IsNullOrEmpty(propertiesFilter))
            {
                return JsonConvert.DeserializeObject<PropertiesFilter>(propertiesFilter);
            }
            return null;
        }
        /// <summary>
        /// Clears the properties filter and the three list-option filters that SetListOptionFilter
        /// saves for the same type. The key names here must match those used by the setters.
        /// </summary>
        public static void RemovePropertiesFilter(PropertiesFilterTypeEnum propertiesFilterTypeEnum)
        {
            string type = GetTypeAppend(propertiesFilterTypeEnum);
            SecureStorage.Remove($"{type}PropertiesFilter");
            SecureStorage.Remove($"{type}CondominiumFilter");
            SecureStorage.Remove($"{type}TypesFilter");
            SecureStorage.Remove($"{type}NeighbourhoodFilter");
        }

        /// <summary>
        /// Each ListOptionsEnum value has its own key under the type prefix; an unmatched value
        /// writes nothing.
        /// </summary>
        public async static void SetListOptionFilter(List<ListOption> listOption, ListOptionsEnum listOptionsEnum, PropertiesFilterTypeEnum propertiesFilterTypeEnum)
        {
            string type = GetTypeAppend(propertiesFilterTypeEnum);
            switch (listOptionsEnum)
            {
                case ListOptionsEnum.Condominium:
                    await SecureStorage.SetAsync($"{type}CondominiumFilter", JsonConvert.SerializeObject(listOption));
                    break;
                case ListOptionsEnum.Type:
                    await SecureStorage.SetAsync($"{type}TypesFilter", JsonConvert.SerializeObject(listOption));
                    break;
                case ListOptionsEnum.Neighbourhood:
                    await SecureStorage.SetAsync($"{type}NeighbourhoodFilter", JsonConvert.SerializeObject(listOption));
                    break;
                default:
                    break;
            }
        }


        public async static Task<List<ListOption>> GetListOptionFilter(ListOptionsEnum listOptionsEnum, PropertiesFilterTypeEnum propertiesFilterTypeEnum)
        {
            string type = GetTypeAppend(propertiesFilterTypeEnum);
            // Stays empty for an unmatched enum value, which, like a missing key, yields null.
            string listOption = "";
            switch (listOptionsEnum)
            {
                case ListOptionsEnum.Condominium:
                    listOption = await SecureStorage.GetAsync($"{type}CondominiumFilter");
                    break;
                case ListOptionsEnum.Type:
                    listOption = await SecureStorage.GetAsync($"{type}TypesFilter");
                    break;
                case ListOptionsEnum.Neighbourhood:
                    listOption = await SecureStorage.GetAsync($"{type}NeighbourhoodFilter");
                    break;
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(listOption))
            {
                return JsonConvert.DeserializeObject<List<ListOption>>(listOption);
            }
            return null;
        }

        /// <summary>
        /// Any value besides Home and Realtor gets an empty prefix, so such values all share the
        /// unprefixed keys.
        /// </summary>
        private static string GetTypeAppend(PropertiesFilterTypeEnum propertiesFilterTypeEnum)
        {
            return propertiesFilterTypeEnum switch
            {
                PropertiesFilterTypeEnum.Home => "Home",
                PropertiesFilterTypeEnum.Realtor => "Realtor",
                _ => "",
            };
        }

        #region Logic of the Filter selection

        /// <summary>
        /// Replaces the whole stored selection with the given list.
        /// </summary>
        public async static void SetSelectedProperties(List<JObject> properties)
        {
            await SecureStorage.SetAsync($"SelectedProperties", JsonConvert.SerializeObject(properties));
        }

        public async static Task<List<JObject>> GetSelectedProperties()
        {
            var selectedProperties = await SecureStorage.GetAsync($"SelectedProperties");
            if (!string.IsNullOrEmpty(selectedProperties))
            {
                return JsonConvert.DeserializeObject<List<JObject>>(selectedProperties);
            }
            return null;
        }

        public static void RemoveSelectedProperties()
        {
            SecureStorage.Remove($"SelectedProperties");
        }
        #endregion
        #region Logs
        public async static void SetLogItem(bool active)
        {
            await SecureStorage.SetAsync("LogsActive", active.ToString());
        }
        /// <summary>
        /// A missing value counts as false. SetLogItem stores "True" or "False", which
        /// Convert.ToBoolean parses. Any other stored text would make it throw FormatException.
        /// </summary>
        public async static Task<bool> GetLogItem()
        {
            var active = await SecureStorage.GetAsync("LogsActive");
            if (string.IsNullOrEmpty(active))
            {
                active = "false";
            }
            return Convert.ToBoolean(active);
        }
        /// <summary>
        /// Does nothing unless logging is switched on. Otherwise it reads the full log, appends one
        /// entry stamped with local time, and writes the whole list back. The stored JSON grows
        /// with every call until ClearLog removes it.
        /// </summary>
        public async static void SetLog(string method, string uri, string payload, string response)
        {
            if (await GetLogItem())
            {
                List<Log> logs = await GetLog();
                logs ??= new List<Log>();
                logs.Add(new Log { Method = method, Uri = uri, Payload = payload, Response = response, Timestamp = DateTime.Now });
                await SecureStorage.SetAsync("Logs", JsonConvert.SerializeObject(logs));
            }
        }
        public async static Task<List<Log>> GetLog()
        {
            var listLogs = await SecureStorage.GetAsync($"Logs");
            if (!string.IsNullOrEmpty(listLogs))
            {
                return JsonConvert.DeserializeObject<List<Log>>(listLogs);
            }
            return null;
        }
        public static void ClearLog()
        {
            SecureStorage.Remove($"Logs");
        }
        #endregion
    }
}
