CREATE TABLE Setting (
	Id INTEGER PRIMARY KEY AUTOINCREMENT,
	Name TEXT,
	Value TEXT
)
/* GO */
CREATE TABLE Event (
	Id INTEGER PRIMARY KEY,
	Source TEXT,
	Url TEXT,
	Modified TEXT,
	Startdate TEXT,
	Enddate TEXT,
	Name TEXT,
	ShortDescription TEXT,
	LongDescription TEXT,
	Editorial TEXT,
	Admissions TEXT,
	DefaultCategoryPath TEXT,
	VenuesString TEXT,
	FeatureImageURL TEXT,
	WideThumbnailImageURL TEXT,
	LargeThumbnailImageURL TEXT,
	SmallThumbnailImageURL TEXT,
	IsTaggedMustSee INTEGER,
	IsTaggedSummerLikeNoOther INTEGER,
	IsTaggedFestival2012 INTEGER,
	IsTaggedLondonCultureDiary INTEGER,
	IsTaggedFree INTEGER,
	IsTaggedSupportedByMayor INTEGER
)
/* GO */
CREATE TABLE EventCategory (
	Id INTEGER PRIMARY KEY AUTOINCREMENT,
	EventId INTEGER,
	CategoryPath TEXT,
	IsDefault INTEGER
)
/* GO */
CREATE TABLE Venue (
	Id INTEGER PRIMARY KEY,
	Source TEXT,
	Url TEXT,
	Modified TEXT,
	Name TEXT,
	ShortDescription TEXT,
	LongDescription TEXT,
	DefaultCategoryPath TEXT,
	FeatureImageURL TEXT,
	WideThumbnailImageURL TEXT,
	LargeThumbnailImageURL TEXT,
	SmallThumbnailImageURL TEXT,
	ContactPhone TEXT,
	IsTaggedMustSee INTEGER,
	IsTaggedSummerLikeNoOther INTEGER,
	IsTaggedFestival2012 INTEGER,
	IsTaggedLondonCultureDiary INTEGER,
	IsTaggedFree INTEGER,
	IsTaggedSupportedByMayor INTEGER,
	IsTaggedOlympicVenue INTEGER
)
/* GO */
CREATE TABLE VenueCategory (
	Id INTEGER PRIMARY KEY AUTOINCREMENT,
	VenueId INTEGER,
	CategoryPath TEXT,
	IsDefault INTEGER
)
/* GO */
CREATE TABLE VenueLocation (
	Id INTEGER PRIMARY KEY AUTOINCREMENT,
	VenueId INTEGER,
	AddressLine1 TEXT,
	AddressLine2 TEXT,
	Locality TEXT,
	AdministrativeArea TEXT,
	Postcode TEXT,
	Countrycode TEXT,
	Latitude REAL,
	Longitude REAL,
	X REAL,
	Y REAL
)
