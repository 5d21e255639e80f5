using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BraveZa.API
{
    /// <summary>
    /// Criteria to filter records by when using GetRecords
    /// </summary>
    public class SearchFilter
    {
        #region Public Properties

        /// <summary>
        /// SQL Offset - can be used to implement paging
        /// </summary>
        public int Offset { get; set; }
        /// <summary>
        /// SQL Limit for number of records to return - can be used to implement paging
        /// </summary>
        public int Limit { get; set; }
        /// <summary>
        /// Order to sort the results by
        /// </summary>
        public SortOrder SortBy { get; set; }
        /// <summary>
        /// If this is true, the results will be returned in descending order
        /// </summary>
        public bool SortDescending { get; set; }

        /// <summary>
        /// Tag/ list name.
        /// When this searchfilter is used for featured Events on the homepage 
        /// we just set editorialTag = "EventsFeatured"
        /// </summary>
        public string EditorialTag { get; set; }

        /// <summary>
        /// List of Category objects to filter on. Leave empty to include all categories.
        /// </summary>
        public List<Category> Categories
        {
            // There is no setter. Callers filter by adding to this live list.
            get
            {
                return _categories;
            }
        }

        /// <summary>
        /// List of Keywords to search for. Leave empty to include all keywords
        /// </summary>
        public List<string> Keywords
        {
            get
            {
                return _keywords;
            }
        }

        /// <summary>
        /// List of Facilities to search for. Leave empty to include all facilities.
        /// </summary>
        public List<string> Facilities
        {
            get
            {
                return _facilities;
            }
        }

        /// <summary>
        /// Area the records must be in. Leave null to get all.
        /// </summary>
        public Area Area { get; set; }

        /// <summary>
        /// Post Code searched for...
        /// </summary>
        public String PostCode { get; set; }

        /// <summary>
        /// Date range the records must fall in.
        /// </summary>
        public DateRange DateRange { get; set; }

        /// <summary>
        /// Venue the records must belong to.
        /// </summary>
        public int VenueId { get; set; }

        /// <summary>
        /// Latitude of the search position.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude of the search position.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Radius around the search position.
        /// </summary>
        public int Radius { get; set; }

        /// <summary>
        /// Partner category to filter on.
        /// </summary>
        public PartnerType Partner { get; set; }

        /// <summary>
        /// Image type to filter on.
        /// </summary>
        public ImageType ImageType { get; set; }

        /// <summary>
        /// All defaults live in Reset, so construction and reset always agree.
        /// </summary>
        public SearchFilter()
        {
            Reset();
        }

        /// <summary>
        /// Formatted human-readable display name for this filter.
        /// E.g. City of London - Hotel, B&B, Budget - "jazz" - 22/01/2012 - 23/01/2012
        /// </summary>
        public string DisplayName
        {
            get
            {
                int filterCount = 0;

                // A set date range counts as an active filter. Its display name is appended last,
                // without a separator.
                if (DateRange != DateRange.Anytime)
                {
                    filterCount++;
                }

                StringBuilder sb = new StringBuilder();

                // The root area counts as no area. A freshly reset filter, whose Area is RootArea,
                // adds nothing here.
                if ((Area != null) && (Area.Level != Area.AreaLevel.AllAreas)) //i.e. ignore the rootArea
                {
                    sb.Append(Area.DisplayName);
                    sb.Append(" - ");
                    filterCount++;
                }

                if (Categories.Count > 0)
                {
                    // Each category is followed by ", ". Since the list is non-empty here, the
                    // last two characters are always that separator and can be trimmed.
                    foreach (Category cat in Categories)
                    {
                        sb.Append(cat.DisplayName);
                        sb.Append(", ");
                    }

                    //remove last comma
                    sb.Remove(sb.Length - 2, 2);
                    sb.Append(" - ");
                    filterCount++;
                }

                if (Keywords.Count > 0)
                {
                    sb.Append("\"");
                    // Keywords are joined by single spaces inside one pair of quotes, so the last
                    // character is always the trailing space.
                    foreach (string keyword in Keywords)
                    {
                        sb.Append(keyword);
                        sb.Append(" ");
                    }

                    //remove last space and add ending quote
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append("\" - ");
                    filterCount++;
                }

                if (DateRange != DateRange.Anytime)
                {
                    sb.Append(DateRange.DisplayName);
                }
                else
                {
                    // In this branch DateRange is Anytime, so filterCount counts only the area,
                    // category and keyword sections, and each of those ends with " - ". Trimming
                    // three characters is therefore only done when such a separator is there. With
                    // area "City of London" and categories Hotel and B&B, the result is "City of
                    // London - Hotel, B&B".
                    if (filterCount > 0)
                    {
                        //remove the trailing " - ", if present
                        sb.Remove(sb.Length - 3, 3);
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Search filter is reset to its default state provided by the parameterless constructor
        /// </summary>
        public void Reset()
        {
            Offset = 0;
            // Default page size is 20, starting from the first record.
            Limit = 20;
            SortBy = SortOrder.Default;
            SortDescending = false;

            // Reset replaces the lists rather than clearing them, so a list obtained earlier from
            // Categories, Keywords or Facilities no longer belongs to this filter.
            _categories = new List<Category>();
            _keywords = new List<string>();
            _facilities = new List<string>();
            EditorialTag = null;
            Area = Area.RootArea;
            PostCode = null;
            DateRange = DateRange.Anytime;
            VenueId = 0;
            // The default here is double.MinValue rather than 0, so a real 0,0 position stays
            // distinct from one that was never set.
            Latitude = double.MinValue;
            Longitude = double.MinValue;
            Radius = 0;

            //default is no filter i.e. all items. set to images/ none
            ImageType = ImageType.NONE;
            Partner = PartnerType.None;
        }

        /// <summary>
        /// Returns a new instance of a SearchFilter which is a copy of this
        /// </summary>
        /// <returns></returns>
        public SearchFilter Clone()
        {
            // The constructor sets defaults, and every property is then overwritten. A new
            // property needs a line here as well, or the copy keeps its default.
            SearchFilter copy = new SearchFilter();
            
            copy.Offset = this.Offset;
            copy.Limit = this.Limit;
            copy.SortBy = this.SortBy;
            copy.SortDescending = this.SortDescending;

            // New lists stop edits to the copy's collections from reaching this filter. The
            // Category objects themselves are shared between both filters.
            copy._categories = new List<Category>();
            copy._categories.AddRange(this._categories);

            copy._keywords = new List<string>();
            copy._keywords.AddRange(this._keywords);

            copy._facilities = new List<string>();
            copy._facilities.AddRange(this._facilities);

            copy.EditorialTag = this.EditorialTag;
            // Area is the same object in both filters, not a copy.
            copy.Area = this.Area;

            copy.PostCode = this.PostCode;
            copy.DateRange = this.DateRange;
            copy.VenueId = this.VenueId;
            copy.Latitude = this.Latitude;
            copy.Longitude = this.Longitude;
            copy.Radius = this.Radius;

            copy.ImageType = this.ImageType;
            copy.Partner = this.Partner;

            return copy;
        }
        #endregion

        #region Private & Protected Variables

        private List<Category> _categories;
        private List<string> _keywords;
        private List<string> _facilities;
        #endregion

        #region Inner Classes & Enums

        /// <summary>
        /// Different categories of partners.
        /// 
        /// - None: no filtering is applied
        /// - Consumer: class CONSUMER_PARTNER or GB_CONSUMER_PARTNER (returns records with both)
        /// </summary>
        public enum PartnerType
        {
            None,
            Consumer
        }

        /// <summary>
        /// Sort Order options.
        /// 
        /// - Default: the most appropriate attribute
        /// - Name: sort by name
        /// - Date: sort by event date (or start date if event)
        /// - Updated: sort by last updated date
        /// - Random: pick any order
        /// - Distance: sort by distance
        /// </summary>
        public enum SortOrder
        {
            Default, Name, Date, Updated, Random, Distance
        }
        #endregion
    }
}
