/*
 * Maps events, venues and their category links onto Vici.CoolStorage tables, with each stored
 * property reading and writing a named field through GetField/SetField, while auto-properties such
 * as Loaded, EventSet and Venues live only on the instance. An event stores its venue ids as one
 * semicolon-joined string, but its Venues list is a separate property that callers must fill
 * before event distances or event map rectangles can be computed. LocationManager gives a
 * flat-plane distance and builds bounding rectangles by nesting calls from events to venues to
 * locations, uniting only non-empty rectangles. The remaining getters turn stored fields into
 * display text.
 */
using System.Linq;

namespace BraveZa.API {
  /// <summary>
  /// Tag identifier strings kept as constants; the IsTagged booleans below are read from their own
  /// stored fields and do not consult these strings.
  /// </summary>
  public class Tags {
    public const string MustSee = "must-see";
    public const string FreeMustSeeEvent = "free-must-see-event";
    public const string SummerLikeNoOther = "a-summer-like-no-other";
    public const string Festival2012 = "2012-festival";
    public const string LondonCultureDiary = "london-culture-diary";
    public const string FreeAttractions = "free-attractions";
    public const string SupportedByMayor = "supported-by-mayor-of-london";
    public const string OlympicVenue = "olympic_venue";
  }

  public class Facilities {
    public const string Outdoors = "outdoors";
  }

  /// <summary>
  /// Carries a total count; Event.EventSet and Venue.VenueSet hold one as a plain property that is
  /// not stored.
  /// </summary>
  public class ApiSet {
    public int TotalCount {get;set;}
  }
 
  /// <summary>
  /// MapTo binds the class to the "Event" table, and CSObject&lt;Event,int&gt; gives it an int
  /// primary key.
  /// </summary>
  [Vici.CoolStorage.MapTo("Event")]
  public class Event : Vici.CoolStorage.CSObject<Event,int> {
    /// <summary>
    /// Not routed through GetField, so the value stays on this instance only.
    /// </summary>
    public bool Loaded {
      get;
      set;
    }

    public string Source {
      get {return (string)GetField("Source");}
      set {SetField("Source", value);}
    }

    /// <summary>
    /// ClientGenerated marks the key as supplied by the client rather than generated by the store,
    /// so code creating an Event sets Id itself.
    /// </summary>
    [Vici.CoolStorage.ClientGenerated]
    public int Id {
      get {return (int)GetField("Id");}
      set {SetField("Id", value);}
    }
    
    public string Url {
      get {return (string)GetField("Url");}
      set {SetField("Url", value);}
    }
    
    public System.DateTime Modified {
      get {return (System.DateTime)GetField("Modified");}
      set {SetField("Modified", value);}
    }
    
    public System.DateTime Startdate {
      get {return (System.DateTime)GetField("Startdate");}
      set {SetField("Startdate", value);}
    }

    public System.DateTime Enddate {
      get {return (System.DateTime)GetField("Enddate");}
      set {SetField("Enddate", value);}
    }
    
    public string Name {
      get {return (string)GetField("Name");}
      set {SetField("Name", value);}
    }
    
    public string ShortDescription {
      get {return (string)GetField("ShortDescription");}
      set {SetField("ShortDescription", value);}
    }
    
    public string LongDescription {
      get {return (string)GetField("LongDescription");}
      set {SetField("LongDescription", value);}
    }
    
    public string Editorial {
      get {return (string)GetField("Editorial");}
      set {SetField("Editorial", value);}
    }
    
    public string Admissions {
      get {return (string)GetField("Admissions");}
      set {SetField("Admissions", value);}
    }
    
    public string DefaultCategoryPath {
      get {return (string)GetField("DefaultCategoryPath");}
      set {SetField("DefaultCategoryPath", value);}
    }

    /// <summary>
    /// Holds venue ids separated by ';', with a trailing ';' when written through VenueIds.
    /// </summary>
    public string VenuesString {
      get {return (string)GetField("VenuesString");}
      set {SetField("VenuesString", value);}
    }

    public string FeatureImageURL {
      get {return (string)GetField("FeatureImageURL");}
      set {SetField("FeatureImageURL", value);}
    }

    public string WideThumbnailImageURL {
      get {return (string)GetField("WideThumbnailImageURL");}
      set {SetField("WideThumbnailImageURL", value);}
    }

    public string LargeThumbnailImageURL {
      get {return (string)GetField("LargeThumbnailImageURL");}
      set {SetField("LargeThumbnailImageURL", value);}
    }

    public string SmallThumbnailImageURL {
      get {return (string)GetField("SmallThumbnailImageURL");}
      set {SetField("SmallThumbnailImageURL", value);}
    }

    public bool IsTaggedMustSee {
      get {return (bool)GetField("IsTaggedMustSee");}
      set {SetField("IsTaggedMustSee",value);}
    }

    public bool IsTaggedSummerLikeNoOther {
      get {return (bool)GetField("IsTaggedSummerLikeNoOther");}
      set {SetField("IsTaggedSummerLikeNoOther",value);}
    }

    public bool IsTaggedFestival2012 {
      get {return (bool)GetField("IsTaggedFestival2012");}
      set {SetField("IsTaggedFestival2012",value);}
    }

    public bool IsTaggedLondonCultureDiary {
      get {return (bool)GetField("IsTaggedLondonCultureDiary");}
      set {SetField("IsTaggedLondonCultureDiary",value);}
    }

    public bool IsTaggedFree {
      get {return (bool)GetField("IsTaggedFree");}
      set {SetField("IsTaggedFree",value);}
    }

    public bool IsTaggedSupportedByMayor {
      get {return (bool)GetField("IsTaggedSupportedByMayor");}
      set {SetField("IsTaggedSupportedByMayor",value);}
    }

    public ApiSet EventSet {
      get;
      set;
    }

    /// <summary>
    /// Reading splits on ';' and drops empty pieces, so "12;34;" gives ["12","34"] and "" gives an
    /// empty array; VenuesString must not be null, because Split on null throws.
    /// </summary>
    public string[] VenueIds {
      get {
        return VenuesString.Split(new char[]{';'}, System.StringSplitOptions.RemoveEmptyEntries);
      }
      set {
        // Always appends a trailing ';', so ["12","34"] becomes "12;34;" and an empty array
        // becomes ";", which the getter reads back as no ids.
        VenuesString = string.Join(";",value) + ";";
      }
    }

    /// <summary>
    /// Filled separately from VenueIds; it stays null until assigned, which GetRectangleFromVenues
    /// tolerates but GetCurrentDistanceAsText does not, since it iterates this list directly.
    /// </summary>
    public System.Collections.Generic.List<Venue> Venues {
      get;
      set;
    }
 
    /// <summary>
    /// Loads EventCategory rows whose EventId column equals this event's Id.
    /// </summary>
    [Vici.CoolStorage.OneToMany(LocalKey = "Id", ForeignKey = "EventId")]
    public Vici.CoolStorage.CSList<EventCategory> Categories {
      get {return (Vici.CoolStorage.CSList<EventCategory>)GetField("Categories");}
    }

    public Category DefaultCategory {
      get {
        // Takes the first linked category flagged IsDefault; if several are flagged, list order
        // decides.
        EventCategory ec = Categories.FirstOrDefault(delegate(EventCategory ec2){
          return ec2.IsDefault;
        });
        // With no default category the result is null rather than a fallback category.
        if(ec == null) return null;
        // Resolves the stored path against the event category root; venues use a different root.
        return Category.FromPath(ec.CategoryPath, Category.RootCategoryEvent);
      }
    }

    public string DatesText {
      get {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        // Invariant culture keeps English month names whatever the device locale; "d MMMM yyyy"
        // prints the day without a leading zero, the full month name and a four-digit year.
        text.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:d MMMM yyyy}", Startdate);
        // A range is added only when the end falls strictly after the start and is below
        // DateTime.MaxValue, so same-day events and open-ended events show just the start date.
        if(Enddate > Startdate && Enddate < System.DateTime.MaxValue){
          text.Append(" to ");
          text.AppendFormat(System.Globalization.CultureInfo.InvariantCulture , "{0:d MMMM yyyy}", Enddate);
        }
        return text.ToString();
      }
    }   

    public string DatesTextShort {
      get {
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        // Short form keeps only the day and abbreviated month, with no year, and joins a range
        // with " - ".
        text.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0:d MMM}", Startdate);
        if(Enddate > Startdate && Enddate < System.DateTime.MaxValue){
          text.Append(" - ");
          text.AppendFormat(System.Globalization.CultureInfo.InvariantCulture , "{0:d MMM}", Enddate);
        }
        return text.ToString();
      }
    }   

    /// <summary>
    /// Returns the admissions text unchanged.
    /// </summary>
    public string TimesText {
      get {return Admissions;}
    }

    /// <summary>
    /// Checks run top to bottom and the first match wins, so the paired tags come before the single
    /// ones; an event tagged both SummerLikeNoOther and Festival2012 gets the first sentence, never
    /// the one for SummerLikeNoOther alone. IsTaggedMustSee is not consulted.
    /// </summary>
    public string DescriptionBasedOnTags {
      get {
        if(IsTaggedSummerLikeNoOther && IsTaggedFestival2012) return "Part of Mayor of London presents a summer like no other and the London 2012 Festival.";
        if(IsTaggedSupportedByMayor && IsTaggedFestival2012) return "Part of the London 2012 Festival and supported by the Mayor of London."; 
        if(IsTaggedLondonCultureDiary) return "This event is selected from the Mayor of London's Culture Diary to celebrate a summer like no other.";
        if(IsTaggedSummerLikeNoOther) return "Part of Mayor of London presents a summer like no other.";
        if(IsTaggedFestival2012) return "Part of the London 2012 Festival.";
        if(IsTaggedSupportedByMayor) return "Supported by the Mayor of London.";
        if(IsTaggedFree) return "Part of Mayor of London presents a summer like no other and the London 2012 Festival.";        

        // No matching tag yields an empty string, not null.
        return string.Empty;
      }
    }
    
    /// <summary>
    /// Listeners receive the event that changed; FireDataUpdated is the only way shown to raise it.
    /// </summary>
    public event System.Action<Event> DataUpdated;

    public void FireDataUpdated(){
      // The null check skips raising when nobody has subscribed.
      if(DataUpdated != null) DataUpdated(this);
    }    

    /// <summary>
    /// Takes the smallest distance over every location of every loaded venue. Starting from
    /// double.MaxValue means no venues or no locations leave d unchanged, so the text comes back
    /// empty.
    /// </summary>
    public string GetCurrentDistanceAsText(double currentLatitude, double currentLongitude){
      var d = double.MaxValue;
      foreach(var ven in Venues){
        foreach(var loc in ven.Locations){
          var distance = LocationManager.GetDistance(loc.Latitude, loc.Longitude, currentLatitude, currentLongitude);
          if(distance < d) d = distance;
        }
      }
      // Do not want unknown distances
      if(d > 100) return string.Empty;
      // Invariant culture keeps '.' as the decimal separator, and "0.0" rounds to one place, so
      // 2.34 prints as "2.3 km".
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0} km", d);
    }
  }

  /// <summary>
  /// Category link rows for events; each ties one event to one category path, flagged when it is
  /// the default.
  /// </summary>
  [Vici.CoolStorage.MapTo("EventCategory")]
  public class EventCategory : Vici.CoolStorage.CSObject<EventCategory,int> {
    public int Id {
      get {return (int)GetField("Id");}
      set {SetField("Id", value);}
    }
    public string CategoryPath {
      get {return (string)GetField("CategoryPath");}
      set {SetField("CategoryPath", value);}
    }
    public bool IsDefault {
      get {return (bool)GetField("IsDefault");}
      set {SetField("IsDefault", value);}
    }
  }

  public static class LocationManager {
    /// <summary>
    /// Scales the latitude difference by 111.2 and the longitude difference by 70, then takes the
    /// Euclidean length, which callers label as km. Example: differences of 0.01 in both give
    /// sqrt(1.112² + 0.7²) ≈ 1.31. Abs does not change the result, since each term is squared.
    /// </summary>
    public static double GetDistance(double latitudeA, double longitudeA, double latitudeB, double longitudeB) {
      return System.Math.Sqrt(System.Math.Pow(System.Math.Abs(latitudeA - latitudeB) * 111.2, 2) + System.Math.Pow(System.Math.Abs(longitudeA - longitudeB) * 70, 2));
    }

    /// <summary>
    /// Rectangles are in coordinate space, with latitude as X and longitude as Y, as built in
    /// GetRectangleFromLocations; itemMargin is passed down unchanged to each location.
    /// </summary>
    public static System.Drawing.RectangleF GetRectangleFromEvents(System.Collections.Generic.IEnumerable<Event> events, double itemMargin)
    {
        var rectangle = System.Drawing.RectangleF.Empty;
        foreach (var item in events) {
            var temp = GetRectangleFromVenues(item.Venues, itemMargin);
            if (!temp.IsEmpty) {
                // The first non-empty rectangle is taken as-is, because uniting with
                // RectangleF.Empty would stretch the result to include the origin.
                if (rectangle.IsEmpty) {
                    rectangle = temp;
                }
                else {
                    rectangle = System.Drawing.RectangleF.Union(rectangle, temp);
                }
            }
        }
        // Stays RectangleF.Empty when no event contributes a located venue.
        return rectangle;
    }

    public static System.Drawing.RectangleF GetRectangleFromVenues(System.Collections.Generic.IEnumerable<Venue> venues, double itemMargin)
    {
        var rectangle = System.Drawing.RectangleF.Empty;

        // Covers events whose Venues list was never assigned.
        if (venues == null)
        {
            return rectangle;
        }

        foreach (var item in venues)
        {
            var temp = GetRectangleFromLocations(item.Locations, itemMargin);
            if (!temp.IsEmpty)
            {
                if (rectangle.IsEmpty)
                {
                    rectangle = temp;
                }
                else
                {
                    rectangle = System.Drawing.RectangleF.Union(rectangle, temp);
                }
            }
        }
        return rectangle;
    }

    /// <summary>
    /// Each counted location becomes a square of side 2*itemMargin centred on its latitude and
    /// longitude. Example: latitude 10, longitude 20 and margin 0.5 give X 9.5, Y 19.5, width 1 and
    /// height 1.
    /// </summary>
    public static System.Drawing.RectangleF GetRectangleFromLocations(System.Collections.Generic.IEnumerable<VenueLocation> locations, double itemMargin)
    {
        var rectangle = System.Drawing.RectangleF.Empty;
        foreach (var loc in locations)
        {
            double lat = loc.Latitude;
            double lon = loc.Longitude;
  
            // Locations whose X and Y are both zero add no square.
            if(loc.X == 0 && loc.Y == 0) continue;

            var temp = new System.Drawing.RectangleF((float)lat - (float)itemMargin, (float)lon - (float)itemMargin, 2*(float)itemMargin, 2*(float)itemMargin);
            // RectangleF.IsEmpty is true when width or height is zero or less, so a margin of zero
            // or below makes every square empty and each one replaces the last rather than being
            // united.
            if (rectangle.IsEmpty)
            {
                rectangle = temp;
            }
            else
            {
                rectangle = System.Drawing.RectangleF.Union(rectangle, temp);
            }
        }
        return rectangle;
    }

  }

  /// <summary>
  /// Stores the same kinds of fields as Event plus a contact phone and an Olympic venue tag;
  /// locations and categories come from one-to-many links keyed on VenueId.
  /// </summary>
  [Vici.CoolStorage.MapTo("Venue")]
  public class Venue : Vici.CoolStorage.CSObject<Venue,int> {
    public bool Loaded {
      get;
      set;
    }

    public string Source {
      get {return (string)GetField("Source");}
      set {SetField("Source", value);}
    }

    [Vici.CoolStorage.ClientGenerated]
    public int Id {
      get {return (int)GetField("Id");}
      set {SetField("Id", value);}
    }
    
    public string Url {
      get {return (string)GetField("Url");}
      set {SetField("Url", value);}
    }
    
    public System.DateTime Modified {
      get {return (System.DateTime)GetField("Modified");}
      set {SetField("Modified", value);}
    }
    
    public string Name {
      get {return (string)GetField("Name");}
      set {SetField("Name", value);}
    }
    
    public string ShortDescription {
      get {return (string)GetField("ShortDescription");}
      set {SetField("ShortDescription", value);}
    }
    
    public string LongDescription {
      get {return (string)GetField("LongDescription");}
      set {SetField("LongDescription", value);}
    }
    
    public string DefaultCategoryPath {
      get {return (string)GetField("DefaultCategoryPath");}
      set {SetField("DefaultCategoryPath", value);}
    }

    public string FeatureImageURL {
      get {return (string)GetField("FeatureImageURL");}
      set {SetField("FeatureImageURL", value);}
    }

    public string WideThumbnailImageURL {
      get {return (string)GetField("WideThumbnailImageURL");}
      set {SetField("WideThumbnailImageURL", value);}
    }

    public string LargeThumbnailImageURL {
      get {return (string)GetField("LargeThumbnailImageURL");}
      set {SetField("LargeThumbnailImageURL", value);}
    }

    public string SmallThumbnailImageURL {
      get {return (string)GetField("SmallThumbnailImageURL");}
      set {SetField("SmallThumbnailImageURL", value);}
    }

    public string ContactPhone {
      get {return (string)GetField("ContactPhone");}
      set {SetField("ContactPhone", value);}
    }

    public bool IsTaggedMustSee {
      get {return (bool)GetField("IsTaggedMustSee");}
      set {SetField("IsTaggedMustSee",value);}
    }

    public bool IsTaggedSummerLikeNoOther {
      get {return (bool)GetField("IsTaggedSummerLikeNoOther");}
      set {SetField("IsTaggedSummerLikeNoOther",value);}
    }

    public bool IsTaggedFestival2012 {
      get {return (bool)GetField("IsTaggedFestival2012");}
      set {SetField("IsTaggedFestival2012",value);}
    }

    public bool IsTaggedLondonCultureDiary {
      get {return (bool)GetField("IsTaggedLondonCultureDiary");}
      set {SetField("IsTaggedLondonCultureDiary",value);}
    }

    public bool IsTaggedFree {
      get {return (bool)GetField("IsTaggedFree");}
      set {SetField("IsTaggedFree",value);}
    }

    public bool IsTaggedSupportedByMayor {
      get {return (bool)GetField("IsTaggedSupportedByMayor");}
      set {SetField("IsTaggedSupportedByMayor",value);}
    }    

    public bool IsTaggedOlympicVenue {
      get {return (bool)GetField("IsTaggedOlympicVenue");}
      set {SetField("IsTaggedOlympicVenue",value);}
    } 

    /// <summary>
    /// Loads VenueLocation rows whose VenueId column equals this venue's Id; distance, rectangle
    /// and address code all read this list.
    /// </summary>
    [Vici.CoolStorage.OneToMany(LocalKey = "Id", ForeignKey = "VenueId")]
    public Vici.CoolStorage.CSList<VenueLocation> Locations {
      get {return (Vici.CoolStorage.CSList<VenueLocation>)GetField("Locations");}
    }
   
    [Vici.CoolStorage.OneToMany(LocalKey = "Id", ForeignKey = "VenueId")]
    public Vici.CoolStorage.CSList<VenueCategory> Categories {
      get {return (Vici.CoolStorage.CSList<VenueCategory>)GetField("Categories");}
    }

    public ApiSet VenueSet {
      get;
      set;
    }

    public Category DefaultCategory {
      get {
        // Same default-category rule as Event: the first row flagged IsDefault wins, and none
        // gives null.
        VenueCategory vc = Categories.FirstOrDefault(delegate(VenueCategory vc2){
          return vc2.IsDefault;
        });
        if(vc == null) return null;
        // Resolved against the venue category root instead of the event one.
        return Category.FromPath(vc.CategoryPath, Category.RootCategoryVenue);
      }
    }

    public string AddressText {
      get {
        VenueLocation loc = null;
        // Only the first location feeds the address; any later locations are ignored here.
        if(Locations.Count > 0) loc = Locations[0];
        System.Text.StringBuilder text = new System.Text.StringBuilder();
        if(loc != null){
          // Each non-empty address part is followed by a line break, and missing parts are skipped
          // without leaving blank lines.
          if(!string.IsNullOrEmpty(loc.AddressLine1)) {text.Append(loc.AddressLine1);text.AppendLine();}
          if(!string.IsNullOrEmpty(loc.AddressLine2)) {text.Append(loc.AddressLine2);text.AppendLine();}
          if(!string.IsNullOrEmpty(loc.AdministrativeArea)) {text.Append(loc.AdministrativeArea);text.AppendLine();}
          if(!string.IsNullOrEmpty(loc.Postcode)) {text.Append(loc.Postcode);text.AppendLine();}
        }
        // The phone goes last with no trailing line break; no location and no phone give an empty
        // string.
        if(!string.IsNullOrEmpty(ContactPhone)) text.Append(ContactPhone);
        return text.ToString();
      }
    } 


    public event System.Action<Venue> DataUpdated;
    /// <summary>
    /// Raises DataUpdated with this venue, doing nothing when there are no subscribers.
    /// </summary>
    public void FireDataUpdated(){
      if(DataUpdated != null) DataUpdated(this);
    }    

    /// <summary>
    /// Same rule as the event version but over this venue's own locations only; no locations or a
    /// nearest point beyond 100 gives an empty string.
    /// </summary>
    public string GetCurrentDistanceAsText(double currentLatitude, double currentLongitude){
      var d = double.MaxValue;
      foreach(var loc in Locations){
        var distance = LocationManager.GetDistance(loc.Latitude, loc.Longitude, currentLatitude, currentLongitude);
        if(distance < d) d = distance;
      }
      // Do not want unknown distances
      if(d > 100) return string.Empty;
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0} km", d);
    }
  }

  /// <summary>
  /// Category link rows for venues, shaped like EventCategory and loaded through Venue.Categories
  /// by VenueId.
  /// </summary>
  [Vici.CoolStorage.MapTo("VenueCategory")]
  public class VenueCategory : Vici.CoolStorage.CSObject<VenueCategory,int> {
    public int Id {
      get {return (int)GetField("Id");}
      set {SetField("Id", value);}
    }
    public string CategoryPath {
      get {return (string)GetField("CategoryPath");}
      set {SetField("CategoryPath", value);}
    }
    public bool IsDefault {
      get {return (bool)GetField("IsDefault");}
      set {SetField("IsDefault", value);}
    }
  }

}
