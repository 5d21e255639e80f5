using System;
using System.Linq;
using System.IO;

using Android.Content;

using Vici.CoolStorage;

namespace BraveZa.API
{
	public class DBConnection
	{
		#region Database Updates
		
		/// <summary>
		/// Each step from the stored version up to this number runs the asset script Update{n}.sql
		/// in turn.
		/// </summary>
		private static Int32 _RequiredDBVersion = 1;
		private const string END_MARKER = "/* END */";
		private const string SQL_COMMANDS_SEPARATOR = "/* GO */";

		/// <summary>Initializes database, update if needed</summary>
		/// <returns>true if success, false if fails</returns>
		public static Boolean InitDatabase(Context context)
		{
			try
			{
				int currentDBVer = 0;
				string dbPath = GetDBPath();
				// A new file is built by running Update1.sql through the create callback, and
				// version 1 is recorded so the loop below skips that script.
				if (!File.Exists(dbPath))
				{
					// Create new database
					CSConfig.SetDB(dbPath, SqliteOption.Create, delegate { RunUpdate(context, 1);});
					currentDBVer = 1;

					Setting s = new Setting() { Name = Setting.DBVersionKey };
					s.Value = currentDBVer.ToString();
					s.Save();
				}
				else
				{
					try
					{
						// Opening an existing file that is unreadable or lacks the Setting table
						// throws here, which leads to a full reset and a rebuild from version 0.
						CSConfig.SetDB(dbPath, SqliteOption.NoCreate);
						Setting dbv = Setting.GetSetting(Setting.DBVersionKey);
						if (dbv == null) { currentDBVer = 0; }
						else { Int32.TryParse(dbv.Value, out currentDBVer); }
					}
					catch (Exception ex)
					{
						try
						{
							Console.WriteLine(ex.ToString());

							FullReset();
							currentDBVer = 0;
						}
						catch(Exception e)
						{
							Console.WriteLine(e.ToString());
							return false;
						}
					}
				}

				// Each version is saved only after its script and AfterUpdate succeed, so a failed
				// step is retried on the next start.
				while (currentDBVer < _RequiredDBVersion)
				{
					currentDBVer++;
					bool isOK = RunUpdate(context, currentDBVer);
					Console.WriteLine("Database update executed {0}: {1}", currentDBVer, isOK);
					if (!isOK) return false;
					BraveZa.API.Updates.AfterUpdate(currentDBVer);
					Setting currentVer = Setting.GetSetting(Setting.DBVersionKey);
					if (currentVer == null) { currentVer = new Setting() { Name = Setting.DBVersionKey }; }
					currentVer.Value = currentDBVer.ToString();
					currentVer.Save();
				}
				return true;
			}
			catch(Exception e)
			{
				Console.WriteLine(e.ToString());
				return false;
			}
		}

		/// <summary>Execute SQL defined in an Assets file</summary>
		/// <param name="context">Main app context</param>
		/// <param name="updateNumber">Version number, asset file Update{number}.sql will be opened</param>
		private static Boolean RunUpdate(Context context, Int32 updateNumber)
		{
			try
			{
				var s = context.Assets.Open(String.Format("Update{0}.sql", updateNumber)); 
				var sr = new StreamReader(s);
				var str = sr.ReadToEnd();
				s.Close();
				// Everything from the end marker on is dropped; a marker at index 0 is ignored.
				var endingSectionIndex = str.IndexOf(END_MARKER);
				if (endingSectionIndex > 0)
					str = str.Substring(0, endingSectionIndex);

				var cmds = str.Split(new string[] { SQL_COMMANDS_SEPARATOR }, StringSplitOptions.None);

				foreach (var c in cmds)
				{
					// Empty pieces and leftover separator fragments are skipped.
					var cmd = c.TrimStart().TrimEnd();
					if (cmd == string.Empty || cmd.Contains("GO */")) continue; // skip empty string and tags found close to each other e.g. /* GO */\r\n/* GO */

					try
					{
						// A failing command is logged and the rest still run, so the update counts
						// as a success even when some statements fail.
						CSDatabase.ExecuteNonQuery(cmd);
					}
					catch (Exception ex)
					{
						Console.WriteLine("Error executing cmd: " + cmd + ", exception: " + ex.ToString());
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());
				return false;
			}
		}

		/// <summary>DANGER! Reset database, delete everything, remove the database file, create new one</summary>
		private static void FullReset()
		{
			// The connection is closed before the file is deleted so that no open handle keeps the
			// old database alive.
			CSConfig.SetDB(null);
			var dbPath = GetDBPath();
			File.Delete(dbPath);
			System.Threading.Thread.Sleep(0);
			Console.WriteLine("file deleted:" + File.Exists(dbPath));
			CSConfig.SetDB(dbPath, SqliteOption.Create);
		}

		#endregion


		public DBConnection()
		{
		}

		public static string GetDBPath()
		{
			// The database lives in a "Database" folder under the home folder, which is
			// created on first use.
			var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Database");
			if (!Directory.Exists(path)) Directory.CreateDirectory(path);
			return Path.Combine(path, "BraveZa.db3");
		}
	}
}
