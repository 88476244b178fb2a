/*
 * Stores received push notifications in a local SQLite table and exposes static helpers to query
 * and save them. Every helper first awaits Init, which opens one shared connection lazily and
 * creates the table if it is missing. The per-user queries read the id from AppShell.User, so a
 * user must be set before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading.Tasks;
using SQLite;
using Newtonsoft.Json.Linq;

namespace SysaVo.Models
{
	[Table(("PushNotification"))]
	public class PushNotification 
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }
		public int UserId { get; set; }
		public string IdsString { get; set; }
		/// <summary>
		/// Parses the comma-separated IdsString on every read and skips entries that are not
		/// integers, so "4,x,9" gives [4, 9]. A null IdsString makes Split throw.
		/// </summary>
		public int[] Ids
		{
			get
			{
				var ids = new List<int>();
				string[] idsString = IdsString.Split(',');

				foreach(var item in idsString)
				{
					int id;
					if(Int32.TryParse(item, out id))
					{
						ids.Add(id);
					}
				}
				return ids.ToArray();
			}
		}
		public string ExecInfo { get; set; }
		public bool HasExecInfo => !string.IsNullOrWhiteSpace(ExecInfo);
		public string NotificationType { get; set; }
		public bool Tap { get; set; }
		/// <summary>
		/// Timestamp defaults to the moment of construction, and Date and Time format it as
		/// dd/MM/yyyy and HH:mm.
		/// </summary>
		public DateTime Timestamp { get; set; } = DateTime.Now;
		public string Title { get; set; }
		public string Body { get; set; }
		public string Date => Timestamp.ToString("dd/MM/yyyy");
		public string Time => Timestamp.ToString("HH:mm");
		public bool Read { get; set; } = false;

		[Ignore]
		static SQLite.SQLiteAsyncConnection Database { get; set; }

		/// <summary>
		/// UserId is taken from AppShell.User only when a user exists and
		/// JObjectHelper.GetVisibility accepts its id token; otherwise it stays 0.
		/// </summary>
		public PushNotification()
		{
			if(AppShell.User != null && Services.JObjectHelper.GetVisibility(AppShell.User["id"]))
			{
				UserId = ((JToken)AppShell.User).Value<int>("id");
			}
		}

		static async Task Init()
		{
			if (Database != null)
				return;

			Database = new SQLite.SQLiteAsyncConnection(DBConstants.DatabasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache);
			var result = await Database.CreateTableAsync<PushNotification>();
		}

		public static async Task<List<PushNotification>> GetItemsAsync()
		{
			await Init();
			return await Database.Table<PushNotification>().ToListAsync();
		}

		public static async Task<List<PushNotification>> GetUserItemsAsync()
		{
			await Init();

			var userid = ((JToken)AppShell.User).Value<int>("id");
			var list = await Database.Table<PushNotification>().Where(t => t.UserId == userid)?.ToListAsync();
			// Reverses the order the query returned before handing the list back.
			list.Reverse();

			return list;
		}

		public async Task<PushNotification> GetItemAsync(int id)
		{
			await Init();
			return await Database.Table<PushNotification>().Where(i => i.Id == id).FirstOrDefaultAsync();
		}

		public static async Task<int> GetUnreadCountAsync()
		{
			await Init();

			var userid = ((JToken)AppShell.User).Value<int>("id");
			// Counts only the current user's rows whose Read flag is false; a null list is counted
			// as 0.
			var list = await Database.Table<PushNotification>().Where(t => t.UserId == userid && t.Read == false)?.ToListAsync();

			if( list == null )
				return 0;

			return list.Count;
		}

		public static async Task<int> SaveItemAsync(PushNotification item)
		{
			await Init();
			// An Id of 0 means the row was never stored, so it is inserted and AutoIncrement
			// assigns the key; any other Id updates that row.
			if (item.Id != 0)
				return await Database.UpdateAsync(item);
			else
				return await Database.InsertAsync(item);
		}

		public async Task<int> DeleteItemAsync(PushNotification item)
		{
			await Init();
			return await Database.DeleteAsync(item);
		}
	}
}
