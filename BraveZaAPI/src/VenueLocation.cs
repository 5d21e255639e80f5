/*
 * Maps a venue's postal address and coordinates to a VenueLocation record through
 * Vici.CoolStorage, keyed by an Int32 Id. Each property reads and writes a named field through
 * GetField and SetField on the CSObject base.
 */
using System;
using Vici.CoolStorage;

namespace BraveZa.API
{
	/// <summary>
	/// Binds the class to the VenueLocation mapping, so the field name strings below must match its
	/// columns.
	/// </summary>
	[MapTo("VenueLocation")]
	public class VenueLocation: CSObject<VenueLocation, Int32>
	{
		public VenueLocation() : base() { }

		public Int32 Id {
			// Unboxing casts like this throw if the stored value is null or is not an Int32.
			get { return (Int32)GetField("Id"); }
			set { SetField("Id", value); }
		}

		public String AddressLine1 {
			get { return (String)GetField("AddressLine1"); }
			set { SetField("AddressLine1", value); }
		}

		public String AddressLine2 {
			get { return (String)GetField("AddressLine2"); }
			set { SetField("AddressLine2", value); }
		}

		public String Locality {
			get { return (String)GetField("Locality"); }
			set { SetField("Locality", value); }
		}

		public String AdministrativeArea {
			get { return (String)GetField("AdministrativeArea"); }
			set { SetField("AdministrativeArea", value); }
		}

		public String Postcode {
			get { return (String)GetField("Postcode"); }
			set { SetField("Postcode", value); }
		}

		public String Countrycode {
			get { return (String)GetField("Countrycode"); }
			set { SetField("Countrycode", value); }
		}

		public Double Latitude {
			get { return (Double)GetField("Latitude"); }
			set { SetField("Latitude", value); }
		}

		public Double Longitude {
			get { return (Double)GetField("Longitude"); }
			set { SetField("Longitude", value); }
		}

		/// <summary>
		/// X and Y are separate stored fields, and nothing here derives them from Latitude or
		/// Longitude.
		/// </summary>
		public Double X {
			get { return (Double)GetField("X"); }
			set { SetField("X", value); }
        }

        public Double Y {
			get { return (Double)GetField("Y"); }
			set { SetField("Y", value); }
        }

	}
}
