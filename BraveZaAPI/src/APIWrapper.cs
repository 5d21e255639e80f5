/*
 * Wraps an XML listings web service for an Android app. It builds query-string URLs from the api
 * base and signature constants, downloads the responses with WebClient or Java's URLConnection,
 * and turns the XML into Category, Area, Event and Venue objects. Search results pass through
 * ParseEvents and ParseVenues, which reuse rows already stored through CoolStorage unless the
 * response carries a newer modified date. The full-read paths fill in descriptions, categories,
 * tags and locations, then save the objects on the UI thread of CurrentContext, so CurrentContext
 * must be set before any full-data read. Areas come from a bundled CSV that LoadAreas must read
 * before GetAreas, and most network or parse failures are logged and turned into empty lists plus
 * a user-facing error string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using Android.App;
using Activity = Android.App.Activity;
using Android.Content;
using Java.Net;
using Vici.CoolStorage;

namespace BraveZa.API
{
    /// <summary>
    /// A single shared instance holds the two pieces of state that outlive a call: the Activity
    /// used for saving and the cached area list. Every other value is built fresh inside each
    /// method.
    /// </summary>
    public class APIWrapper
    {
        #region -- public members --

        /// <summary>
        /// This Activity is used only to run local saves on the UI thread in ParseEvent and
        /// ParseVenue. While it is null, any full-data parse throws, and the per-node catch blocks
        /// in the callers log that event or venue and skip it.
        /// </summary>
        public Activity CurrentContext
        {
            get { return currentContext; }
            set { currentContext = value; }
        }

        #endregion

        #region -- private members and methods --

        #region singleton stuff

        private Activity currentContext;
        /// <summary>
        /// This field stays null until the Instance getter runs for the first time.
        /// </summary>
        private static APIWrapper instance;

        private APIWrapper()
        {
        }

        /// <summary>
        /// The instance is created on the first read and then returned on every later read, so
        /// CurrentContext and the loaded areas are shared by all callers.
        /// </summary>
        public static APIWrapper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new APIWrapper();
                }
                return instance;
            }
        }

        #endregion

        #region Categories

        /// <summary>
        /// The two root sentinels are compared with == and sent to ReadSubCategoriesRoot with their
        /// root names. Any other category is looked up through its Path in the node parameter.
        /// Children built here get a null path, because only the name attribute is read. Any
        /// failure, including a node with no name attribute, is logged and gives an empty list
        /// rather than a partial one.
        /// </summary>
        public List<Category> ReadSubCategories(Category parentCategory)
        {
            if (parentCategory == Category.RootCategoryEvent)
            {
                return ReadSubCategoriesRoot(parentCategory, "consumer-event");
            } else if (parentCategory == Category.RootCategoryVenue)
            {
                return ReadSubCategoriesRoot(parentCategory, "consumer-venue");
            }


            try
            {
                WebClient wc = new WebClient();
                // For example, a parent whose Path is p produces api + "category?" + signature +
                // "&node=p".
                string search = api + "category?" + signature;
                search += "&node=";
                search += parentCategory.Path;

                string xml = wc.DownloadString(search);

                XmlDocument doc = new XmlDocument();
                // With the resolver cleared, LoadXml does not fetch any DTD or external entity
                // named in the downloaded text.
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                // Each node element under any category element becomes one child category, in
                // document order.
                XmlNodeList eventNodes = doc.SelectNodes("//category/node");
                List<Category> list = new List<Category>();
                foreach (XmlNode categoryNode in eventNodes)
                {
                    // Category Name
                    list.Add(new Category(categoryNode.Attributes["name"].Value, null, parentCategory));
                }

                return list;
            } catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<Category>();
            }
        }

        /// <summary>
        /// This uses the same request shape as ReadSubCategories but asks for a top-level tree with
        /// root=. It also keeps each node's path attribute, so these top-level children can later
        /// be passed to ReadSubCategories, which builds its query from Path. A node missing either
        /// name or path throws, and the whole call then returns an empty list.
        /// </summary>
        public List<Category> ReadSubCategoriesRoot(Category parentCategory, string root)
        {
            try
            {
                WebClient wc = new WebClient();
                string search = api + "category?" + signature + "&root=" + root;
                string xml = wc.DownloadString(search);

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                XmlNodeList eventNodes = doc.SelectNodes("//category/node");
                List<Category> list = new List<Category>();
                foreach (XmlNode categoryNode in eventNodes)
                {
                    // Category Name
                    list.Add(new Category(categoryNode.Attributes["name"].Value, categoryNode.Attributes["path"].Value, parentCategory));
                }

                return list;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<Category>();
            }
        }

        #endregion

        #region Areas

        /// <summary>
        /// Loads the area definitions from the areas.csv asset
        /// </summary>
        public void LoadAreas(object context)
        {
            // Loading happens once. A second call returns at once, even when given a different
            // context. Because the field is assigned before parsing starts, a load that throws
            // part way leaves the partial list in place, and that list is never reloaded.
            if (areas != null)
            {
                return;
            }

            areas = new List<Area>();

            // The argument must be an Android Context, such as an Activity. Anything else fails
            // the cast with InvalidCastException.
            Context androidContext = (Context)context;
            using Stream areasCsv = androidContext.Assets.Open("areas.csv");
            using StreamReader reader = new StreamReader(areasCsv);

            // Splitting on newlines with RemoveEmptyEntries drops blank lines, including a
            // trailing one. Every remaining line must therefore hold at least three
            // semicolon-separated fields, or values[2] throws.
            string[] csv = reader.ReadToEnd().Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string str in csv)
            {
                // For example, the line x;south;X Area gives Name x, MajorArea South and
                // DisplayName X Area. Any fields after the third are ignored.
                string[] values = str.Split(';');
                Area.LondonArea area;
                // Matching is exact and case-sensitive, so any other word falls to Central,
                // including North written with a capital letter.
                switch (values[1])
                {
                    case "north":
                        area = Area.LondonArea.North;
                        break;
                    case "south":
                        area = Area.LondonArea.South;
                        break;
                    case "east":
                        area = Area.LondonArea.East;
                        break;
                    case "west":
                        area = Area.LondonArea.West;
                        break;
                    default:
                        area = Area.LondonArea.Central;
                        break;
                }

                // Each CSV row becomes a MinorArea. The root entry for each major area is not
                // stored here; GetAreas adds it from Area.GetRootAreaForMajorArea.
                areas.Add(new Area { Name = values[0], MajorArea = area, DisplayName = values[2], Level = Area.AreaLevel.MinorArea });
            }
        }

        /// <summary>
        /// This field is null until LoadAreas runs, and it serves as both the cache and the flag
        /// that loading has happened.
        /// </summary>
        private List<Area> areas;

        /// <summary>
        /// Returns a list of minor areas for the major area specified
        /// </summary>
        public List<Area> GetAreas(Area.LondonArea majorArea)
        {
            try
            {
                // Calling before LoadAreas throws here, but the catch below only logs the
                // exception. The caller therefore sees an empty list, not the exception.
                if (areas == null)
                {
                    throw new InvalidOperationException("Areas not loaded (use APIWrapper.Instance.LoadAreas method)");
                }

                List<Area> list = new List<Area>();
                // The root area for the major area always comes first, followed by its minor areas
                // in CSV order. For example, East with two east rows in the CSV gives a list of
                // three entries.
                list.Add(Area.GetRootAreaForMajorArea(majorArea));
                list.AddRange(areas.Where(a => a.MajorArea == majorArea));

                return list;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return new List<Area>();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// This builds one events/search URL from the filter, fetches it and hands the XML to
        /// ParseEvents in summary mode, so descriptions, categories and venue ids stay unfilled
        /// until ReadFullEventData or ReadEventVenues runs. error stays null on success.
        /// ParseEvents sets it when the response holds only errors, and any thrown exception sets
        /// eventErrorText and returns an empty list.
        /// </summary>
        public List<Event> SearchEvents(SearchFilter filter, out string error)
        {
            error = null;

            try
            {
                StringBuilder search = new StringBuilder();

                search.Append(api);
                search.Append("events/search?");
                search.Append(signature);
                search.Append("&format=xml");
                // format=xml and free=true are sent on every search. limit is always sent, but
                // offset only when it is positive, so an offset of 0 adds nothing.
                search.Append("&free=true");

                if (filter.Offset > 0)
                {
                    search.Append("&offset=");
                    search.Append(filter.Offset);
                }

                search.Append("&limit=");
                search.Append(filter.Limit);

                // For example, categories with paths a and b/c append &categories=a,b/c, and
                // Remove then drops the trailing comma. The Count check keeps Remove from cutting
                // a character off the URL when the list is empty.
                if (filter.Categories != null && filter.Categories.Count > 0)
                {
                    search.Append("&categories=");

                    foreach (Category category in filter.Categories)
                    {
                        search.Append(category.Path);
                        search.Append(",");
                    }

                    search.Remove(search.Length - 1, 1);
                }

                // An area whose level is AllAreas means no restriction, so it adds no area
                // parameter.
                if (filter.Area != null && filter.Area.Level != Area.AreaLevel.AllAreas)
                {
                    search.Append("&area=");
                    search.Append(filter.Area.Name);
                }

                if (filter.VenueId > 0)
                {
                    search.Append("&venue-id=");
                    search.Append(filter.VenueId);
                }

                // Coordinates use the invariant culture, so the decimal separator is a dot
                // whatever the device locale; y carries latitude and x carries longitude. A radius
                // search also overwrites SortBy on the caller's filter. The same filter object
                // then keeps Distance sorting in later searches, even after Radius is cleared.
                if (filter.Radius > 0)
                {
                    search.AppendFormat(
                        "&projection=latlng&y={0}&x={1}&radius={2}",
                        filter.Latitude.ToString(CultureInfo.InvariantCulture),
                        filter.Longitude.ToString(CultureInfo.InvariantCulture),
                        filter.Radius
                        );

                    filter.SortBy = SearchFilter.SortOrder.Distance;
                }

                // The enum name is lower-cased, so Distance is sent as sort=distance. Default
                // sends no sort parameter.
                if (filter.SortBy != SearchFilter.SortOrder.Default)
                {
                    search.Append("&sort=");
                    search.Append(filter.SortBy.ToString().ToLower());
                }

                if (filter.SortDescending)
                {
                    search.Append("&sort-descending=true");
                }

                if (!string.IsNullOrEmpty(filter.PostCode))
                {
                    search.Append("&postcode=");
                    search.Append(Uri.EscapeDataString(filter.PostCode));
                }

                // Each keyword is escaped on its own before joining, so a comma inside a keyword
                // becomes %2C and only the joining commas separate values. For example, rock and
                // "jazz, blues" become rock,jazz%2C%20blues.
                if (filter.Keywords != null && filter.Keywords.Count > 0)
                {
                    search.Append("&keywords=");
                    search.Append(string.Join(",", filter.Keywords.Select(Uri.EscapeDataString)));
                }

                // must-see is sent as its own must-see=true flag below, so it is excluded here.
                // Any other non-empty tag goes out as an editorial tag-name/tag-value pair.
                if (!string.IsNullOrEmpty(filter.EditorialTag) && filter.EditorialTag != "must-see")
                {
                    search.Append("&tag-name=editorial&tag-value=");
                    search.Append(filter.EditorialTag);
                }

                if (filter.EditorialTag == "must-see")
                {
                    search.Append("&must-see=true");
                }

                // Both bounds use day-month-year without leading zeros. For example, the fifth day
                // of the third month is written 5-3 followed by the four-digit year.
                if (filter.DateRange != null && filter.DateRange != DateRange.Anytime)
                {
                    search.Append("&start-date=");
                    search.AppendFormat("{0:d-M-yyyy}", filter.DateRange.StartDate);
                    search.Append("&end-date=");
                    search.AppendFormat("{0:d-M-yyyy}", filter.DateRange.EndDate);
                }

                // Each image type asks for its own asset purpose plus medium-image. NONE adds no
                // asset-purpose, and ParseEvent then ignores any image attribute.
                if (filter.ImageType != ImageType.NONE)
                {
                    switch (filter.ImageType)
                    {
                        case ImageType.feature_image:
                            search.Append("&asset-purpose=feature-image,medium-image");
                            break;
                        case ImageType.large_thumbnail_image:
                            search.Append("&asset-purpose=large-thumbnail-image,medium-image");
                            break;
                        case ImageType.small_thumbnail_image:
                            search.Append("&asset-purpose=small-thumbnail-image,medium-image");
                            break;
                        case ImageType.wide_thumbnail_image:
                            search.Append("&asset-purpose=wide-thumbnail-image,medium-image");
                            break;
                    }
                }

                // The signature text is replaced before logging, so the user and token values do
                // not appear in console output.
                Console.WriteLine("Load events: " + search.ToString().Replace(signature, "[credentials]"));

                // The using declarations close the stream and reader when the method exits,
                // whether it returns normally or throws into the catch.
                URL searchURL = new URL(search.ToString());
                URLConnection searchConnection = searchURL.OpenConnection();
                using Stream searchStream = searchConnection.InputStream;
                using StreamReader searchReader = new StreamReader(searchStream);

                string xml = searchReader.ReadToEnd();

                // With fullData false, only source, url, name, the image and the dates are parsed,
                // and Loaded is set to false for events that are new or changed.
                return ParseEvents(xml, false, filter.ImageType, out error);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                error = eventErrorText;
                return new List<Event>();
            }
        }

        /// <summary>
        /// This makes sure one event has full data, with wide thumbnails, and then its venues.
        /// Venues are fetched only when the event has none yet, so a later call reuses the list
        /// already attached. A null event returns with error null. ReadFullEventData swallows its
        /// own failures, so error reports only the venue request.
        /// </summary>
        public void ReadEventVenues(Event evt, out string error)
        {
            error = null;

            if (evt == null)
            {
                return;
            }

            ReadFullEventData(evt, ImageType.wide_thumbnail_image);

            if (evt.Venues == null || evt.Venues.Count == 0)
            {
                // ReadVenues returns an empty list for null or empty ids. An event without venue
                // ids therefore ends with an empty Venues list and still fires DataUpdated.
                evt.Venues = ReadVenues(evt.VenueIds, ImageType.wide_thumbnail_image, out error);
                evt.FireDataUpdated();
            }
        }

        /// <summary>
        /// This batch form loads full data for all the events in one events/read request. It then
        /// fetches every distinct venue in one venues/read request and gives each event its own
        /// venues. Unlike the single-event form, it replaces each event's Venues list even when one
        /// was already set.
        /// </summary>
        public void ReadEventVenues(System.Collections.Generic.IEnumerable<Event> events, out string error)
        {
            error = null;

            if (events == null)
            {
                return;
            }

            try
            {
                ReadFullEventData(events, ImageType.wide_thumbnail_image);

                // Distinct ids are kept in first-seen order. For example, events with venue ids
                // [1,2] and [2,3] lead to a single request for 1,2,3.
                List<string> venueIDs = new List<string>();
                List<Venue> venues = new List<Venue>();

                foreach (Event evt in events)
                {
                    foreach (string evtVenueID in evt.VenueIds)
                    {
                        if (!venueIDs.Contains(evtVenueID))
                        {
                            venueIDs.Add(evtVenueID);
                        }
                    }
                }

                venues = ReadVenues(venueIDs.ToArray(), ImageType.wide_thumbnail_image, out error);

                // The keys are strings so they match the string VenueIds of the events. A venue
                // returned twice makes Add throw, which jumps to the catch and sets
                // venueErrorText, leaving the events without new venue lists.
                SortedList<string, Venue> venuesByID = new SortedList<string, Venue>();

                foreach (Venue venue in venues)
                {
                    venuesByID.Add(venue.Id.ToString(), venue);
                }

                foreach (Event evt in events)
                {
                    evt.Venues = new List<Venue>();

                    // Ids that the venue request did not return are skipped. An event can
                    // therefore end with fewer venues than it has VenueIds, or none if the venue
                    // request failed.
                    foreach (string evtVenueID in evt.VenueIds)
                    {
                        if (venuesByID.ContainsKey(evtVenueID))
                        {
                            evt.Venues.Add(venuesByID[evtVenueID]);
                        }
                    }

                    evt.FireDataUpdated();
                }
            }
            catch (Exception)
            {
                // Exceptions from collecting ids, reading venues or mapping them all land here.
                // They are not logged, only reported through error.
                error = venueErrorText; // in this case we are concerned with venues
            }
        }

        public void ReadFullEventData(Event evt)
        {
            ReadFullEventData(evt, ImageType.NONE);
        }

        /// <summary>
        /// One event is wrapped in a list so that single and batch reads share the same request and
        /// parsing code.
        /// </summary>
        public void ReadFullEventData(Event evt, ImageType imageType)
        {
            List<Event> events = new List<Event>();
            events.Add(evt);
            ReadFullEventData(events, imageType);
        }

        public void ReadFullEventData(IEnumerable<Event> events)
        {
            ReadFullEventData(events, ImageType.NONE);
        }

        /// <summary>
        /// This sends one events/read request covering every event not yet Loaded. Each returned
        /// node is parsed with fullData true into the caller's own Event object, and DataUpdated is
        /// fired on it. Events already Loaded are left out entirely. All failures are logged and
        /// swallowed, and there is no error output, so a caller can tell a failed read only by
        /// Loaded staying false.
        /// </summary>
        public void ReadFullEventData(IEnumerable<Event> events, ImageType imageType)
        {
            try
            {
                StringBuilder search = new StringBuilder(api + "events/read?" + signature + "&ids=");
                // The map links each id to the caller's object, so response nodes update those
                // same instances. Passing the same event twice, or two events with one id, makes
                // Add throw, and the outer catch abandons the whole read.
                SortedList<int, Event> eventsById = new SortedList<int, Event>();

                foreach (Event evt in events)
                {
                    if (evt.Loaded) continue;
                    search.Append(evt.Id);
                    search.Append(",");
                    eventsById.Add(evt.Id, evt);
                }

                // This drops the comma after the last id. For example, ids 7 and 9 give &ids=7,9.
                search.Remove(search.Length - 1, 1);

                switch (imageType)
                {
                    case ImageType.feature_image:
                        search.Append("&asset-purpose=feature-image,medium-image");
                        break;
                    case ImageType.large_thumbnail_image:
                        search.Append("&asset-purpose=large-thumbnail-image,medium-image");
                        break;
                    case ImageType.small_thumbnail_image:
                        search.Append("&asset-purpose=small-thumbnail-image,medium-image");
                        break;
                    case ImageType.wide_thumbnail_image:
                        search.Append("&asset-purpose=wide-thumbnail-image,medium-image");
                        break;
                }

                // The check comes after the URL is built but before any network call, so no
                // request is made when every event is already Loaded.
                if (eventsById.Count == 0) return;

                URL searchURL = new URL(search.ToString());
                URLConnection searchConnection = searchURL.OpenConnection();
                using Stream searchStream = searchConnection.InputStream;
                using StreamReader searchReader = new StreamReader(searchStream);

                string xml = searchReader.ReadToEnd();

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                XmlNode eventsNode = doc.SelectSingleNode("//events");
                // Every child of the events element is tried. A child with no id attribute, or
                // with an id that was not requested, throws inside the inner try and is only
                // logged, so the remaining events still load.
                XmlNodeList eventNodes = eventsNode.ChildNodes;

                int eventId;
                foreach (XmlNode node in eventNodes)
                {
                    try
                    {
                        if (Int32.TryParse(node.Attributes["id"].Value, out eventId))
                        {
                            Event evt = eventsById[eventId];
                            ParseEvent(evt, node, true, imageType);
                            evt.FireDataUpdated();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        /// <summary>
        /// This turns a search or read response into Event objects, reusing the locally stored
        /// event with the same id. A new id is created and parsed. A stored event is parsed again
        /// only when the response's modified date is later than the stored one; otherwise the
        /// stored copy is returned unchanged and marked Loaded.
        /// </summary>
        private List<Event> ParseEvents(string xmlResponse, bool fullData, ImageType imageType, out string error)
        {
            error = null;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null; // Prevent external entities attack (OWASP WSF3)
                doc.LoadXml(xmlResponse);

                XmlNode eventsNode = doc.SelectSingleNode("//events");
                
                // One ApiSet is shared by every event from this response. TotalCount takes the
                // count attribute when it is present. A non-numeric count throws, and the outer
                // catch then returns an empty list with eventErrorText.
                ApiSet set = new ApiSet();
                if (eventsNode.Attributes["count"] != null)
                {
                    set.TotalCount = Int32.Parse(eventsNode.Attributes["count"].Value);
                }

                XmlNodeList eventNodes = eventsNode.ChildNodes;
                List<Event> result = new List<Event>();

                foreach (XmlNode eventNode in eventNodes)
                {
                    try
                    {
                        // Whitespace, comments and other elements between the event elements are
                        // skipped.
                        if (eventNode.Name != "event") continue;

                        DateTime lastModifiedDate;
                        // A missing or unparsable modified date counts as MinValue. That value is
                        // never later than a stored date, so a stored event is then kept as it is.
                        if (eventNode.Attributes["modified"] != null &&
                            DateTime.TryParse(eventNode.Attributes["modified"].Value, out lastModifiedDate))
                        {
                        }
                        else
                        {
                            lastModifiedDate = DateTime.MinValue;
                        }

                        int eventId;
                        if (Int32.TryParse(eventNode.Attributes["id"].Value, out eventId))
                        {
                            // A null result here is taken to mean the id is not yet in the local
                            // database.
                            Event evt = CSObject<Event, int>.ReadSafe(eventId);

                            if (evt == null)
                            {
                                // Event isn't stored in our local database, parse it and save it
                                evt = Event.New();
                                // The id and modified date are set before parsing, because the
                                // save inside ParseEvent uses the id to check for an existing row.
                                evt.Id = eventId;
                                evt.Modified = lastModifiedDate;
                                ParseEvent(evt, eventNode, fullData, imageType);
                            }
                            else if (lastModifiedDate > evt.Modified)
                            {
                                // The event has been modified since we last downloaded it, so re-parse it
                                ParseEvent(evt, eventNode, fullData, imageType);
                            }
                            else
                            {
                                // The event is already stored locally and its data is already complete,
                                // so don't bother re-parsing
                                evt.Loaded = true;
                            }

                            // Prevent null events appearing in the list, in the case that our last modified date is the same
                            if (evt != null)
                            {
                                // The shared set is attached to each returned event, replacing any
                                // set left from an earlier response.
                                evt.EventSet = set;                                
                                result.Add(evt);
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }
                                
                // The errors element is checked only when no event could be built. A response that
                // carries some events alongside errors still counts as success, and an empty
                // result with no errors element is a plain empty search that leaves error null.
                if (result.Count == 0)
                {
                    XmlNode errorsNode = doc.SelectSingleNode("//errors");
                    if (errorsNode != null && errorsNode.ChildNodes.Count > 0)
                    {
                        error = eventErrorText;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                error = eventErrorText;
                return new List<Event>();
            }
        }

        /// <summary>
        /// This overload parses without storing any image URL.
        /// </summary>
        private void ParseEvent(Event evt, XmlNode node, bool fullData)
        {
            ParseEvent(evt, node, fullData, ImageType.NONE);
        }

        /// <summary>
        /// This copies one event element onto evt. The source and url attributes and the name child
        /// are required, and a missing one throws to the caller's catch. With fullData false, only
        /// these, the image and the dates are set. With fullData true it also rebuilds
        /// descriptions, categories, venue ids and tag flags, then saves the event.
        /// </summary>
        private void ParseEvent(Event evt, XmlNode node, bool fullData, ImageType imageType)
        {
            evt.Source = node.Attributes["source"].Value;
            evt.Url = node.Attributes["url"].Value;
            evt.Name = node.SelectSingleNode("name").InnerText;

            // The single image attribute is stored only in the field for the requested type. For
            // example, wide_thumbnail_image fills WideThumbnailImageURL and leaves the other image
            // fields as they were.
            if (imageType != ImageType.NONE && node.Attributes["image"] != null)
            {
                switch (imageType)
                {
                    case ImageType.feature_image:
                        evt.FeatureImageURL = node.Attributes["image"].Value;
                        break;
                    case ImageType.large_thumbnail_image:
                        evt.LargeThumbnailImageURL = node.Attributes["image"].Value;
                        break;
                    case ImageType.small_thumbnail_image:
                        evt.SmallThumbnailImageURL = node.Attributes["image"].Value;
                        break;
                    case ImageType.wide_thumbnail_image:
                        evt.WideThumbnailImageURL = node.Attributes["image"].Value;
                        break;
                }
            }

            DateTime dateValue;

            // A missing or unparsable start date becomes MinValue, and the same for an end date
            // becomes MaxValue. An event with no dates therefore spans every possible range.
            if (node.Attributes["startdate"] != null)
            {
                if (DateTime.TryParse(node.Attributes["startdate"].Value, out dateValue))
                {
                    evt.Startdate = dateValue;
                }
                else
                {
                    evt.Startdate = DateTime.MinValue;
                }
            }
            else
            {
                evt.Startdate = DateTime.MinValue;
            }

            if (node.Attributes["enddate"] != null)
            {
                if (DateTime.TryParse(node.Attributes["enddate"].Value, out dateValue))
                {
                    evt.Enddate = dateValue;
                }
                else
                {
                    evt.Enddate = DateTime.MaxValue;
                }
            }
            else
            {
                evt.Enddate = DateTime.MaxValue;
            }

            if (fullData)
            {
                // The short and long descriptions must be English. For editorial and admission
                // text, the first match in any language is used. A missing description is stored
                // as an empty string, not null.
                XmlNode shortDescNode = node.SelectSingleNode("descriptions/description[@name='short' and @lang='en']");
                XmlNode longDescNode = node.SelectSingleNode("descriptions/description[@name='long' and @lang='en']");
                XmlNode editorialNode = node.SelectSingleNode("descriptions/description[@name='editorial']");
                XmlNode admissionNode = node.SelectSingleNode("descriptions/description[@name='extra-admission']");

                evt.ShortDescription = shortDescNode == null ? string.Empty : shortDescNode.InnerText;
                evt.LongDescription = longDescNode == null ? string.Empty : longDescNode.InnerText;
                evt.Editorial = editorialNode == null ? string.Empty : editorialNode.InnerText;
                evt.Admissions = admissionNode == null ? string.Empty : admissionNode.InnerText;

                // Category hierarchy
                XmlNodeList categoryNodes = node.SelectNodes("categories/category");
                // Existing category rows are deleted first, so a re-parse replaces the list
                // instead of appending duplicates.
                evt.Categories.DeleteAll();

                foreach (XmlNode catNode in categoryNodes)
                {
                    EventCategory cat = EventCategory.New();

                    cat.CategoryPath = catNode.Attributes["name"].InnerText;                    

                    // Only the exact text true marks the default category. An absent attribute or
                    // any other value gives false.
                    cat.IsDefault =
                        catNode.Attributes["default"] != null ? catNode.Attributes["default"].InnerText == "true" : false;

                    evt.Categories.Add(cat);
                }

                List<string> venueIds = new List<string>();

                XmlNodeList venueNodes = node.SelectNodes("venues/venue");

                foreach (XmlNode venueNode in venueNodes)
                {
                    venueIds.Add(venueNode.Attributes["id"].InnerText);
                }

                // VenueIds holds the ids as strings in response order, which ReadEventVenues later
                // matches against venue ids converted to strings.
                evt.VenueIds = venueIds.ToArray();

                XmlNodeList tagNodes = node.SelectNodes("tags/tag[@type='editorial']/value");

                // Read tags

                foreach (XmlNode tagNode in tagNodes)
                {
                    // Tag matching ignores case through ToLower. Flags are only ever set to true
                    // here, never cleared, so a flag already set on a stored event stays set even
                    // when the tag no longer appears. Two of the tags also mark the event as free.
                    switch (tagNode.InnerText.ToLower())
                    {
                        case "must-see":
                            evt.IsTaggedMustSee = true;
                            break;
                        case "a-summer-like-no-other":
                            evt.IsTaggedSummerLikeNoOther = true;
                            evt.IsTaggedFree = true;
                            break;
                        case "2012-festival":
                            evt.IsTaggedFestival2012 = true;
                            break;
                        case "london-culture-diary":
                            evt.IsTaggedLondonCultureDiary = true;
                            evt.IsTaggedFree = true;
                            break;
                        case "free-attractions":
                            evt.IsTaggedFree = true;
                            break;
                        case "supported-by-mayor-of-london":
                            evt.IsTaggedSupportedByMayor = true;
                            break;
                    }
                }

                // RunOnUiThread runs the block at once when already on the UI thread and queues it
                // otherwise. When called from a background thread, the save can therefore happen
                // after this method has returned and after Loaded is set below.
                CurrentContext.RunOnUiThread(() =>
                {
                    // Save the event and make sure it doesn't already exist
                    try
                    {
                        // For a new object, the id is checked again first so that two parses of
                        // the same id, such as overlapping searches, do not both insert it. An
                        // existing row is simply updated. Any exception from the save is
                        // swallowed.
                        if (evt.IsNew)
                        {
                            Event testEvent = Event.ReadSafe(evt.Id);
                            if (testEvent == null)
                            {
                                evt.Save();
                            }
                        }
                        else
                        {
                            evt.Save();
                        }
                    }
                    catch
                    {
                        return;
                    }                   
                });
            }

            // Loaded is set after the save is posted. A summary parse of a stored, changed event
            // therefore clears Loaded, so the next full read fetches it again.
            evt.Loaded = fullData;
        }

        #endregion

        #region Venues

        /// <summary>
        /// This is the venue version of SearchEvents, with the same URL rules for paging,
        /// categories, area, radius, sorting, postcode, keywords, editorial tag and images. It adds
        /// partner type and facilities and has no venue-id or date range. Results come from
        /// ParseVenues in summary mode.
        /// </summary>
        public List<Venue> SearchVenues(SearchFilter filter, out string error)
        {
            try
            {
                // error is assigned inside the try, and the catch assigns it too, so every exit
                // path sets the out parameter.
                error = null;

                StringBuilder search = new StringBuilder();

                search.Append(api);
                search.Append("venues/search?");
                search.Append(signature);
                search.Append("&format=xml");
                search.Append("&free=true");

                if (filter.Offset > 0)
                {
                    search.Append("&offset=");
                    search.Append(filter.Offset);
                }

                search.Append("&limit=");
                search.Append(filter.Limit);

                if (filter.Categories != null && filter.Categories.Count > 0)
                {
                    search.Append("&categories=");

                    foreach (Category category in filter.Categories)
                    {
                        search.Append(category.Path);
                        search.Append(",");
                    }

                    search.Remove(search.Length - 1, 1);
                }

                // Only Consumer adds a partner-type parameter. Any other value sends nothing.
                if (filter.Partner == SearchFilter.PartnerType.Consumer)
                {
                    search.Append("&partner-type=consumer");
                }

                if (filter.Area != null && filter.Area.Level != Area.AreaLevel.AllAreas)
                {
                    search.Append("&area=");
                    search.Append(filter.Area.Name);
                }

                if (filter.Radius > 0)
                {
                    search.AppendFormat(
                        "&projection=latlng&y={0}&x={1}&radius={2}",
                        filter.Latitude.ToString(CultureInfo.InvariantCulture),
                        filter.Longitude.ToString(CultureInfo.InvariantCulture),
                        filter.Radius
                        );

                    // As in SearchEvents, a radius search leaves SortBy set to Distance on the
                    // caller's filter.
                    filter.SortBy = SearchFilter.SortOrder.Distance;
                }

                if (filter.SortBy != SearchFilter.SortOrder.Default)
                {
                    search.Append("&sort=");
                    search.Append(filter.SortBy.ToString().ToLower());
                }

                if (filter.SortDescending)
                {
                    search.Append("&sort-descending=true");
                }

                if (!string.IsNullOrEmpty(filter.PostCode))
                {
                    search.Append("&postcode=");
                    search.Append(Uri.EscapeDataString(filter.PostCode));
                }

                if (filter.Keywords != null && filter.Keywords.Count > 0)
                {
                    search.Append("&keywords=");
                    search.Append(string.Join(",", filter.Keywords.Select(Uri.EscapeDataString)));
                }

                if (!string.IsNullOrEmpty(filter.EditorialTag) && filter.EditorialTag != "must-see")
                {
                    search.Append("&tag-name=editorial&tag-value=");
                    search.Append(filter.EditorialTag);
                }

                if (filter.EditorialTag == "must-see")
                {
                    search.Append("&must-see=true");
                }

                // Facility names are joined with commas. For example, a and b give
                // &facilities=a,b.
                if (filter.Facilities != null && filter.Facilities.Count > 0)
                {
                    search.Append("&facilities=");
                    search.Append(string.Join(",", filter.Facilities));
                }

                if (filter.ImageType != ImageType.NONE)
                {
                    switch (filter.ImageType)
                    {
                        case ImageType.feature_image:
                            search.Append("&asset-purpose=feature-image,medium-image");
                            break;
                        case ImageType.large_thumbnail_image:
                            search.Append("&asset-purpose=large-thumbnail-image,medium-image");
                            break;
                        case ImageType.small_thumbnail_image:
                            search.Append("&asset-purpose=small-thumbnail-image,medium-image");
                            break;
                        case ImageType.wide_thumbnail_image:
                            search.Append("&asset-purpose=wide-thumbnail-image,medium-image");
                            break;
                    }
                }

                Console.WriteLine("Load venues: " + search.ToString().Replace(signature, "[credentials]"));

                URL searchURL = new URL(search.ToString());
                URLConnection searchConnection = searchURL.OpenConnection();
                using Stream searchStream = searchConnection.InputStream;
                using StreamReader searchReader = new StreamReader(searchStream);

                string xml = searchReader.ReadToEnd();

                return ParseVenues(xml, false, filter.ImageType, out error);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                error = venueErrorText;
                return new List<Venue>();
            }
        }

        public void ReadFullVenueData(Venue venue)
        {
            ReadFullVenueData(venue, ImageType.NONE);
        }

        public void ReadFullVenueData(Venue venue, ImageType imageType)
        {
            List<Venue> venues = new List<Venue>();
            venues.Add(venue);
            ReadFullVenueData(venues, imageType);
        }

        public void ReadFullVenueData(IEnumerable<Venue> venues)
        {
            ReadFullVenueData(venues, ImageType.NONE);
        }

        /// <summary>
        /// This is the venue version of ReadFullEventData. It sends one venues/read request for
        /// every venue not yet Loaded, parses each returned node with fullData true into the
        /// caller's object, fires DataUpdated, and logs and swallows every failure.
        /// </summary>
        public void ReadFullVenueData(IEnumerable<Venue> venues, ImageType imageType)
        {
            try
            {
                StringBuilder search = new StringBuilder(api + "venues/read?" + signature + "&ids=");
                // Passing the same venue twice, or two venues with one id, makes Add throw, and
                // the outer catch then abandons the whole read.
                SortedList<int, Venue> venuesById = new SortedList<int, Venue>();

                foreach (Venue venue in venues)
                {
                    if (venue.Loaded) continue;
                    search.Append(venue.Id);
                    search.Append(",");
                    venuesById.Add(venue.Id, venue);
                }

                search.Remove(search.Length - 1, 1);

                switch (imageType)
                {
                    case ImageType.feature_image:
                        search.Append("&asset-purpose=feature-image,medium-image");
                        break;
                    case ImageType.large_thumbnail_image:
                        search.Append("&asset-purpose=large-thumbnail-image,medium-image");
                        break;
                    case ImageType.small_thumbnail_image:
                        search.Append("&asset-purpose=small-thumbnail-image,medium-image");
                        break;
                    case ImageType.wide_thumbnail_image:
                        search.Append("&asset-purpose=wide-thumbnail-image,medium-image");
                        break;
                }

                // When every venue is already Loaded, this returns before any request is made.
                if (venuesById.Count == 0) return;

                URL searchURL = new URL(search.ToString());
                URLConnection searchConnection = searchURL.OpenConnection();
                using Stream searchStream = searchConnection.InputStream;
                using StreamReader searchReader = new StreamReader(searchStream);

                string xml = searchReader.ReadToEnd();

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(xml);

                XmlNode venuesNode = doc.SelectSingleNode("//venues");
                XmlNodeList venueNodes = venuesNode.ChildNodes;

                int venueId;
                foreach (XmlNode node in venueNodes)
                {
                    try
                    {
                        // A node with no id attribute, or with an id that was not requested,
                        // throws into the inner catch and only that node is skipped.
                        if (Int32.TryParse(node.Attributes["id"].Value, out venueId))
                        {
                            Venue venue = venuesById[venueId];
                            ParseVenue(venue, node, true, imageType);
                            venue.FireDataUpdated();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        public List<Venue> ReadVenues(string[] venueIds, out string error)
        {
            return ReadVenues(venueIds, ImageType.NONE, out error);
        }

        /// <summary>
        /// This fetches venues by id and parses them with fullData true, so unlike SearchVenues the
        /// results come back with descriptions, categories, tags, phone and locations, and are
        /// saved locally. No asset-purpose is sent, so imageType only chooses which field receives
        /// an image attribute if the response has one. Null or empty ids give an empty list with
        /// error null.
        /// </summary>
        public List<Venue> ReadVenues(string[] venueIds, ImageType imageType, out string error)
        {
            error = null;

            try
            {
                if (venueIds == null || venueIds.Length == 0) return new List<Venue>();

                StringBuilder search = new StringBuilder();
                search.Append(api);
                search.Append("venues/read?");
                search.Append(signature);
                search.Append("&ids=");
                // Ids are joined in the order given. For example, ["4","8"] gives &ids=4,8.
                search.Append(string.Join(",", venueIds));

                URL searchURL = new URL(search.ToString());
                URLConnection searchConnection = searchURL.OpenConnection();
                using Stream searchStream = searchConnection.InputStream;
                using StreamReader searchReader = new StreamReader(searchStream);

                string xml = searchReader.ReadToEnd();

                return ParseVenues(xml, true, imageType, out error);
            }
            catch
            {
                // Any thrown exception ends here without being logged, giving an empty list and
                // the venue error text.
                error = venueErrorText;
                return new List<Venue>();
            }

        }

        /// <summary>
        /// The reuse rules match ParseEvents, with one difference: a re-parsed venue also has its
        /// Modified date advanced. A later response carrying that same date then keeps the stored
        /// copy.
        /// </summary>
        private List<Venue> ParseVenues(string xmlResponse, bool fullData, ImageType imageType, out string error)
        {
            error = null;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null; // Prevent external entities attack (OWASP WSF3)
                doc.LoadXml(xmlResponse);

                XmlNode venuesNode = doc.SelectSingleNode("//venues");

                // One ApiSet is shared by every venue from this response. A non-numeric count
                // throws to the outer catch, which returns an empty list with venueErrorText.
                ApiSet set = new ApiSet();

                if (venuesNode.Attributes["count"] != null)
                {
                    set.TotalCount = Int32.Parse(venuesNode.Attributes["count"].Value);
                }

                XmlNodeList venueNodes = venuesNode.ChildNodes;
                List<Venue> result = new List<Venue>();

                foreach (XmlNode venueNode in venueNodes)
                {
                    try
                    {
                        // Nodes other than venue elements, such as whitespace, are skipped.
                        if (venueNode.Name != "venue") continue;

                        DateTime lastModifiedDate;
                        if (venueNode.Attributes["modified"] != null &&
                            DateTime.TryParse(venueNode.Attributes["modified"].Value, out lastModifiedDate))
                        {
                        }
                        else
                        {
                            // A missing or unparsable date becomes MinValue, so a venue already
                            // stored is returned without re-parsing.
                            lastModifiedDate = DateTime.MinValue;
                        }

                        int venueId;
                        if (Int32.TryParse(venueNode.Attributes["id"].Value, out venueId))
                        {
                            Venue venue = CSObject<Venue, int>.ReadSafe(venueId);

                            if (venue == null)
                            {
                                // Venue isn't stored in our local database, parse it and save it
                                venue = Venue.New();
                                // The id and modified date are set before parsing, because the
                                // save inside ParseVenue checks the local store by id.
                                venue.Id = venueId;
                                venue.Modified = lastModifiedDate;
                                ParseVenue(venue, venueNode, fullData, imageType);
                            }
                            else if (lastModifiedDate > venue.Modified)
                            {
                                // The venue has been modified since we last downloaded it, so re-parse it
                                venue.Modified = lastModifiedDate;
                                ParseVenue(venue, venueNode, fullData, imageType);
                            }
                            else
                            {
                                // The venue is already stored locally and its data is already complete,
                                // so don't bother re-parsing
                                venue.Loaded = true;
                            }

                            // Prevent null venues appearing in the list, in the case that our last modified date is the same
                            if (venue != null)
                            {
                                // Each returned venue gets the shared set, replacing one left from
                                // an earlier response.
                                venue.VenueSet = set;
                                result.Add(venue);
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }
                }

                // As with events, the errors element matters only when no venue could be built. An
                // empty result with no errors leaves error null.
                if (result.Count == 0)
                {
                    XmlNode errorsNode = doc.SelectSingleNode("//errors");
                    if (errorsNode != null && errorsNode.ChildNodes.Count > 0)
                    {
                        error = venueErrorText;
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                error = venueErrorText;
                return new List<Venue>();
            }
        }

        private void ParseVenue(Venue venue, XmlNode node, bool fullData)
        {
            ParseVenue(venue, node, fullData, ImageType.NONE);
        }

        /// <summary>
        /// This copies one venue element onto venue. The source and url attributes and the name
        /// child are required, and the image goes into the field for the requested type. With
        /// fullData true it also rebuilds descriptions, categories, tags, the public phone, the
        /// outdoor flag and locations, then saves the venue. Venues get no start or end dates here.
        /// </summary>
        private void ParseVenue(Venue venue, XmlNode node, bool fullData, ImageType imageType)
        {
            venue.Source = node.Attributes["source"].Value;
            venue.Url = node.Attributes["url"].Value;
            venue.Name = node.SelectSingleNode("name").InnerText;

            if (imageType != ImageType.NONE && node.Attributes["image"] != null)
            {
                switch (imageType)
                {
                    case ImageType.feature_image:
                        venue.FeatureImageURL = node.Attributes["image"].Value;
                        break;
                    case ImageType.large_thumbnail_image:
                        venue.LargeThumbnailImageURL = node.Attributes["image"].Value;
                        break;
                    case ImageType.small_thumbnail_image:
                        venue.SmallThumbnailImageURL = node.Attributes["image"].Value;
                        break;
                    case ImageType.wide_thumbnail_image:
                        venue.WideThumbnailImageURL = node.Attributes["image"].Value;
                        break;
                }
            }

            if (fullData)
            {
                // Fields
                XmlNode shortDescNode = node.SelectSingleNode("descriptions/description[@name='short' and @lang='en']");
                XmlNode longDescNode = node.SelectSingleNode("descriptions/description[@name='long' and @lang='en']");

                // A missing English description is stored as an empty string, not null.
                venue.ShortDescription = shortDescNode == null ? string.Empty : shortDescNode.InnerText;
                venue.LongDescription = longDescNode == null ? string.Empty : longDescNode.InnerText;

                // Category hierarchy
                XmlNodeList categoryNodes = node.SelectNodes("categories/category");
                // Existing category rows are removed first, so a re-parse does not append
                // duplicates.
                venue.Categories.DeleteAll();

                foreach (XmlNode catNode in categoryNodes)
                {
                    VenueCategory cat = VenueCategory.New();

                    cat.CategoryPath = catNode.Attributes["name"].InnerText;
                    cat.IsDefault =
                        catNode.Attributes["default"] != null ? catNode.Attributes["default"].InnerText == "true" : false;

                    venue.Categories.Add(cat);
                }

                XmlNodeList tagNodes = node.SelectNodes("tags/tag[@type='editorial']/value");

                foreach (XmlNode tagNode in tagNodes)
                {
                    // This uses the same case-insensitive, set-only handling as events, with
                    // olympic_venue as an extra tag. For venues, no tag also sets the free flag.
                    switch (tagNode.InnerText.ToLower())
                    {
                        case "must-see":
                            venue.IsTaggedMustSee = true;
                            break;
                        case "a-summer-like-no-other":
                            venue.IsTaggedSummerLikeNoOther = true;
                            break;
                        case "2012-festival":
                            venue.IsTaggedFestival2012 = true;
                            break;
                        case "london-culture-diary":
                            venue.IsTaggedLondonCultureDiary = true;
                            break;
                        case "free-attractions":
                            venue.IsTaggedFree = true;
                            break;
                        case "supported-by-mayor-of-london":
                            venue.IsTaggedSupportedByMayor = true;
                            break;
                        case "olympic_venue":
                            venue.IsTaggedOlympicVenue = true;
                            break;
                    }
                }

                // Contacts/public/telephone
                XmlNode phoneNode = node.SelectSingleNode("contacts/contact[@type='public']/telephone");

                // Only a public contact's telephone is read. When it is absent, the phone already
                // on the venue is kept.
                if (phoneNode != null)
                {
                    venue.ContactPhone = phoneNode.InnerText;
                }

                // Facilities - check for outdoor seating
                XmlNodeList facilitiesNodes = node.SelectNodes("facilities/facility");

                foreach (XmlNode facilityNode in facilitiesNodes)
                {
                    // An outdoors facility, compared without regard to case, sets the same flag as
                    // the a-summer-like-no-other tag. Each facility element needs a name
                    // attribute, or reading it throws and ParseVenues skips the venue.
                    if (facilityNode.Attributes["name"].Value != null && facilityNode.Attributes["name"].Value.ToLower() == "outdoors")
                    {
                        venue.IsTaggedSummerLikeNoOther = true;
                    }
                }

                // Locations with address and co-ordinates
                XmlNodeList locationNodes = node.SelectNodes("locations/location");
                // Locations are rebuilt like categories. Each location needs all ten child
                // elements; a missing one throws out of ParseVenue before the save, after
                // categories and tags have already been changed in memory.
                venue.Locations.DeleteAll();

                foreach (XmlNode locationNode in locationNodes)
                {
                    VenueLocation vl = VenueLocation.New();
                    vl.AddressLine1 = locationNode.SelectSingleNode("addressline1").InnerText;
                    vl.AddressLine2 = locationNode.SelectSingleNode("addressline2").InnerText;
                    vl.Locality = locationNode.SelectSingleNode("locality").InnerText;
                    vl.AdministrativeArea = locationNode.SelectSingleNode("administrativearea").InnerText;
                    vl.Postcode = locationNode.SelectSingleNode("postcode").InnerText;
                    vl.Countrycode = locationNode.SelectSingleNode("countrycode").InnerText;
                    vl.Latitude = Conversions.ToDouble(locationNode.SelectSingleNode("latitude").InnerText);
                    vl.Longitude = Conversions.ToDouble(locationNode.SelectSingleNode("longitude").InnerText);
                    vl.X = Conversions.ToDouble(locationNode.SelectSingleNode("x").InnerText);
                    vl.Y = Conversions.ToDouble(locationNode.SelectSingleNode("y").InnerText);

                    venue.Locations.Add(vl);
                }

                // The save is posted to the UI thread, as for events, so it may run after this
                // method returns. An exception thrown by Save is not caught inside this block.
                CurrentContext.RunOnUiThread(() =>
                {
                    // Save the venue; a new venue only if it isn't already stored
                    if (venue.IsNew)
                    {
                        Venue testVenue = Venue.ReadSafe(venue.Id);
                        if (testVenue == null)
                        {
                            venue.Save();
                        }
                    }
                    else
                    {
                        venue.Save();
                    }
                });
            }

            // Loaded is true only after a full parse, so a summary parse of a changed stored venue
            // marks it for another full read.
            venue.Loaded = fullData;
        }

        #endregion

        #region constants

        // All our constants centralized in one place
        static readonly string api = Environment.GetEnvironmentVariable("BRAVEZA_API") ?? "https://api.citylistings.example/";
        /// <summary>
        /// These credentials are appended after every endpoint's question mark, and the search
        /// methods replace this exact text before writing URLs to the console.
        /// </summary>
        const string signature = "user=YOUR_USER_ID&token=YOUR_API_TOKEN";

        /// <summary>
        /// These messages go back to callers through the error out parameters. The same text covers
        /// both network failures and error-only responses.
        /// </summary>
        static readonly string eventErrorText = "Error searching events." + Environment.NewLine + "Please check your internet connection.";
        static readonly string venueErrorText = "Error searching venues." + Environment.NewLine + "Please check your internet connection.";

        #endregion

        #endregion

        #region Connectivity Routines

        const string offlineText = "Please connect to the internet.";
        const string venueOfflineText = "Please connect to the internet.";

        #endregion

    }
}
