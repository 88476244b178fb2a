/*
 * Groups internal users under a sector name as an ObservableCollection, so a grouped list can bind
 * to it. InternalUser opts all public properties into JSON serialization.
 */
using System.Collections.ObjectModel;

using Newtonsoft.Json;

namespace SysaVo.Models
{
    public class UserGroup : ObservableCollection<InternalUser>
    {
        public string Sector { get; set; }

        /// <summary>
        /// The base constructor copies the given users, so later changes to the passed collection
        /// do not change this group.
        /// </summary>
        public UserGroup(string sector, ObservableCollection<InternalUser> items) : base(items)
        {
            Sector = sector;
        }
    }

    [JsonObject(MemberSerialization.OptOut)]
    public class InternalUser : BaseModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Sector { get; set; }
        public string Username { get; set; }
        public string Picture { get; set; }
    }
}
