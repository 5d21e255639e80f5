/*
 * Offers three shared distance filter choices, any distance, near me and postcode, that differ
 * only in their display label.
 */
namespace BraveZa.API
{
	public class DistanceFilter : IPickerItem
	{
		#region Properties
		private string m_DisplayName;
		public string DisplayName
		{
			get { return m_DisplayName; }
			set { m_DisplayName = value; }
		}
		#endregion

		#region Constructors
		public DistanceFilter()
		{
		}
		#endregion

		#region Static properties
		public static DistanceFilter None = new DistanceFilter() { DisplayName = "Any distance" };
		public static DistanceFilter NearMe = new DistanceFilter() { DisplayName = "Near me" };
		public static DistanceFilter PostCode = new DistanceFilter() { DisplayName = "Postcode" };

		/// <summary>
		/// Builds a new array on each read, but its elements are the same three static instances in
		/// this order.
		/// </summary>
		public static DistanceFilter[] FilterTypes
		{
			get
			{
				return new DistanceFilter[] { None, NearMe, PostCode };
			}
		}
		#endregion
	}
}
