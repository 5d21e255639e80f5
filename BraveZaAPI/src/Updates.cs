using Vici.CoolStorage;

namespace BraveZa.API
{
	/// <summary>
	/// Contains business logic to update existing entities after DB Update
	/// </summary>
	public class Updates
	{
		private Updates()
		{ }

		/// <summary>
		/// Execute after update to update entities
		/// </summary>
		public static void AfterUpdate(int version)
		{
			switch (version)
			{
				case 1:
					break;
			}
		}


	}
}
