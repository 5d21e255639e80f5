#pragma warning disable 1591

namespace BraveZa.Droid {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
            Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		public partial class Attribute {
			
			static Attribute() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 2131034125
			public const int color_black = 2131034125;
			
			// aapt resource value: 2131034118
			public const int color_blue = 2131034118;
			
			// aapt resource value: 2131034121
			public const int color_dark_gray = 2131034121;
			
			// aapt resource value: 2131034120
			public const int color_darkdarkgray = 2131034120;
			
			// aapt resource value: 2131034122
			public const int color_gray = 2131034122;
			
			// aapt resource value: 2131034123
			public const int color_light_gray = 2131034123;
			
			// aapt resource value: 2131034116
			public const int color_lightblue = 2131034116;
			
			// aapt resource value: 2131034117
			public const int color_lightblue2 = 2131034117;
			
			// aapt resource value: 2131034119
			public const int color_red = 2131034119;
			
			// aapt resource value: 2131034124
			public const int color_white = 2131034124;
			
			// aapt resource value: 2131034126
			public const int color_yellow = 2131034126;
			
			// aapt resource value: 2131034113
			public const int gray_dark = 2131034113;
			
			// aapt resource value: 2131034112
			public const int gray_light = 2131034112;
			
			// aapt resource value: 2131034127
			public const int label_background = 2131034127;
			
			// aapt resource value: 2131034128
			public const int label_text = 2131034128;
			
			// aapt resource value: 2131034129
			public const int rupert = 2131034129;
			
			// aapt resource value: 2131034115
			public const int transparent_black = 2131034115;
			
			// aapt resource value: 2131034130
			public const int white = 2131034130;
			
			// aapt resource value: 2131034114
			public const int yellow = 2131034114;
			
			static Color() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Dimension {
			
			// aapt resource value: 2131099650
			public const int header_overlap = 2131099650;
			
			// aapt resource value: 2131099651
			public const int header_top_margin = 2131099651;
			
			// aapt resource value: 2131099649
			public const int margin_large = 2131099649;
			
			// aapt resource value: 2131099648
			public const int margin_small = 2131099648;
			
			// aapt resource value: 2131099653
			public const int page_title_margin = 2131099653;
			
			// aapt resource value: 2131099652
			public const int table_margin = 2131099652;
			
			static Dimension() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 2130837561
			public const int black = 2130837561;
			
			// aapt resource value: 2130837504
			public const int black_button = 2130837504;
			
			// aapt resource value: 2130837562
			public const int box_grey_nothingselectable = 2130837562;
			
			// aapt resource value: 2130837505
			public const int btn_add = 2130837505;
			
			// aapt resource value: 2130837506
			public const int btn_add_disabled = 2130837506;
			
			// aapt resource value: 2130837507
			public const int btn_add_states = 2130837507;
			
			// aapt resource value: 2130837508
			public const int btn_direction = 2130837508;
			
			// aapt resource value: 2130837509
			public const int btn_direction_disabled = 2130837509;
			
			// aapt resource value: 2130837510
			public const int btn_direction_states = 2130837510;
			
			// aapt resource value: 2130837511
			public const int btn_favourite = 2130837511;
			
			// aapt resource value: 2130837512
			public const int btn_favourite_selected = 2130837512;
			
			// aapt resource value: 2130837513
			public const int btn_favourite_states = 2130837513;
			
			// aapt resource value: 2130837514
			public const int btn_map = 2130837514;
			
			// aapt resource value: 2130837515
			public const int btn_map_disabled = 2130837515;
			
			// aapt resource value: 2130837516
			public const int btn_map_states = 2130837516;
			
			// aapt resource value: 2130837517
			public const int btn_share = 2130837517;
			
			// aapt resource value: 2130837518
			public const int button_center_normal = 2130837518;
			
			// aapt resource value: 2130837519
			public const int button_center_pressed = 2130837519;
			
			// aapt resource value: 2130837520
			public const int button_center_states = 2130837520;
			
			// aapt resource value: 2130837521
			public const int button_left_normal = 2130837521;
			
			// aapt resource value: 2130837522
			public const int button_left_pressed = 2130837522;
			
			// aapt resource value: 2130837523
			public const int button_left_states = 2130837523;
			
			// aapt resource value: 2130837524
			public const int button_right_normal = 2130837524;
			
			// aapt resource value: 2130837525
			public const int button_right_pressed = 2130837525;
			
			// aapt resource value: 2130837526
			public const int button_right_states = 2130837526;
			
			// aapt resource value: 2130837527
			public const int city_and_thames_at_night = 2130837527;
			
			// aapt resource value: 2130837563
			public const int community = 2130837563;
			
			// aapt resource value: 2130837564
			public const int currentLocation = 2130837564;
			
			// aapt resource value: 2130837565
			public const int def_block_blank = 2130837565;
			
			// aapt resource value: 2130837528
			public const int event_placeholder = 2130837528;
			
			// aapt resource value: 2130837566
			public const int eventplaceholdersmall = 2130837566;
			
			// aapt resource value: 2130837529
			public const int ic_pulltorefresh_arrow = 2130837529;
			
			// aapt resource value: 2130837530
			public const int Icon114 = 2130837530;
			
			// aapt resource value: 2130837531
			public const int Icon29 = 2130837531;
			
			// aapt resource value: 2130837532
			public const int Icon50 = 2130837532;
			
			// aapt resource value: 2130837533
			public const int Icon512 = 2130837533;
			
			// aapt resource value: 2130837534
			public const int Icon57 = 2130837534;
			
			// aapt resource value: 2130837535
			public const int Icon58 = 2130837535;
			
			// aapt resource value: 2130837536
			public const int Icon72 = 2130837536;
			
			// aapt resource value: 2130837537
			public const int locateMe = 2130837537;
			
			// aapt resource value: 2130837538
			public const int login = 2130837538;
			
			// aapt resource value: 2130837539
			public const int login_button = 2130837539;
			
			// aapt resource value: 2130837540
			public const int login_down = 2130837540;
			
			// aapt resource value: 2130837541
			public const int logout = 2130837541;
			
			// aapt resource value: 2130837542
			public const int logout_button = 2130837542;
			
			// aapt resource value: 2130837543
			public const int logout_down = 2130837543;
			
			// aapt resource value: 2130837544
			public const int map_pin_add = 2130837544;
			
			// aapt resource value: 2130837545
			public const int map_pin_current = 2130837545;
			
			// aapt resource value: 2130837546
			public const int map_popup = 2130837546;
			
			// aapt resource value: 2130837547
			public const int menu_button_colors = 2130837547;
			
			// aapt resource value: 2130837548
			public const int menuitem_selector = 2130837548;
			
			// aapt resource value: 2130837549
			public const int navigationBar = 2130837549;
			
			// aapt resource value: 2130837567
			public const int pin = 2130837567;
			
			// aapt resource value: 2130837550
			public const int reveal = 2130837550;
			
			// aapt resource value: 2130837551
			public const int rowselector = 2130837551;
			
			// aapt resource value: 2130837552
			public const int search_button = 2130837552;
			
			// aapt resource value: 2130837553
			public const int search_button2 = 2130837553;
			
			// aapt resource value: 2130837554
			public const int search_button_disabled = 2130837554;
			
			// aapt resource value: 2130837555
			public const int search_textbox = 2130837555;
			
			// aapt resource value: 2130837556
			public const int selected_state = 2130837556;
			
			// aapt resource value: 2130837568
			public const int selector_box = 2130837568;
			
			// aapt resource value: 2130837557
			public const int shadowx9 = 2130837557;
			
			// aapt resource value: 2130837558
			public const int splash = 2130837558;
			
			// aapt resource value: 2130837569
			public const int temp_event_banner = 2130837569;
			
			// aapt resource value: 2130837559
			public const int venue_placeholder = 2130837559;
			
			// aapt resource value: 2130837570
			public const int venueplaceholdersmall = 2130837570;
			
			// aapt resource value: 2130837560
			public const int white = 2130837560;
			
			static Drawable() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 2131296362
			public const int ActionMenuCalendar = 2131296362;
			
			// aapt resource value: 2131296363
			public const int ActionMenuFav = 2131296363;
			
			// aapt resource value: 2131296364
			public const int ActionMenuMap = 2131296364;
			
			// aapt resource value: 2131296365
			public const int ActionMenuRoute = 2131296365;
			
			// aapt resource value: 2131296366
			public const int ActionMenuShare = 2131296366;
			
			// aapt resource value: 2131296367
			public const int adBanner = 2131296367;
			
			// aapt resource value: 2131296368
			public const int adMobBannerEventDetail = 2131296368;
			
			// aapt resource value: 2131296369
			public const int adView_Bottom = 2131296369;
			
			// aapt resource value: 2131296370
			public const int back_button = 2131296370;
			
			// aapt resource value: 2131296371
			public const int btnAll = 2131296371;
			
			// aapt resource value: 2131296372
			public const int btnCloseMap = 2131296372;
			
			// aapt resource value: 2131296373
			public const int btnFree = 2131296373;
			
			// aapt resource value: 2131296374
			public const int btnMenuDirections = 2131296374;
			
			// aapt resource value: 2131296375
			public const int btnMenuFavourites = 2131296375;
			
			// aapt resource value: 2131296376
			public const int btnMenuMap = 2131296376;
			
			// aapt resource value: 2131296377
			public const int btnMenuMore = 2131296377;
			
			// aapt resource value: 2131296378
			public const int btnMenuReminder = 2131296378;
			
			// aapt resource value: 2131296379
			public const int btnMoreInfo = 2131296379;
			
			// aapt resource value: 2131296380
			public const int btnMustSee = 2131296380;
			
			// aapt resource value: 2131296381
			public const int busy_search_button = 2131296381;
			
			// aapt resource value: 2131296382
			public const int button_menu = 2131296382;
			
			// aapt resource value: 2131296383
			public const int CategoryPicker = 2131296383;
			
			// aapt resource value: 2131296384
			public const int content_container = 2131296384;
			
			// aapt resource value: 2131296343
			public const int ContentContainer = 2131296343;
			
			// aapt resource value: 2131296328
			public const int actionMenu_Layout = 2131296328;
			
			// aapt resource value: 2131296276
			public const int android_eventListView = 2131296276;
			
			// aapt resource value: 2131296350
			public const int android_venueListView = 2131296350;
			
			// aapt resource value: 2131296275
			public const int banner = 2131296275;
			
			// aapt resource value: 2131296331
			public const int btnActionMenu_Add = 2131296331;
			
			// aapt resource value: 2131296330
			public const int btnActionMenu_Direction = 2131296330;
			
			// aapt resource value: 2131296332
			public const int btnActionMenu_Favourite = 2131296332;
			
			// aapt resource value: 2131296329
			public const int btnActionMenu_Map = 2131296329;
			
			// aapt resource value: 2131296333
			public const int btnActionMenu_Share = 2131296333;
			
			// aapt resource value: 2131296315
			public const int btnClear = 2131296315;
			
			// aapt resource value: 2131296341
			public const int btnEventVenueAll = 2131296341;
			
			// aapt resource value: 2131296340
			public const int btnEventVenueFree = 2131296340;
			
			// aapt resource value: 2131296339
			public const int btnEventVenueMustSee = 2131296339;
			
			// aapt resource value: 2131296345
			public const int btnLeft = 2131296345;
			
			// aapt resource value: 2131296299
			public const int btnLocateMe = 2131296299;
			
			// aapt resource value: 2131296361
			public const int btnMap = 2131296361;
			
			// aapt resource value: 2131296335
			public const int btnMenu = 2131296335;
			
			// aapt resource value: 2131296271
			public const int btnMoreAboutEvent = 2131296271;
			
			// aapt resource value: 2131296349
			public const int btnMoreAboutVenue = 2131296349;
			
			// aapt resource value: 2131296360
			public const int btnPlaces = 2131296360;
			
			// aapt resource value: 2131296346
			public const int btnRight = 2131296346;
			
			// aapt resource value: 2131296294
			public const int btnSearch = 2131296294;
			
			// aapt resource value: 2131296359
			public const int btnWhatsOn = 2131296359;
			
			// aapt resource value: 2131296296
			public const int buttonsContainer = 2131296296;
			
			// aapt resource value: 2131296319
			public const int cmbAreaMajor = 2131296319;
			
			// aapt resource value: 2131296320
			public const int cmbAreaMinor = 2131296320;
			
			// aapt resource value: 2131296316
			public const int cmbCategory = 2131296316;
			
			// aapt resource value: 2131296326
			public const int cmbDateRange = 2131296326;
			
			// aapt resource value: 2131296321
			public const int cmbDistanceFilter = 2131296321;
			
			// aapt resource value: 2131296317
			public const int cmbSubcategory = 2131296317;
			
			// aapt resource value: 2131296385
			public const int DateRangePicker = 2131296385;
			
			// aapt resource value: 2131296290
			public const int deletePostButton = 2131296290;
			
			// aapt resource value: 2131296386
			public const int DistanceFilterPicker = 2131296386;
			
			// aapt resource value: 2131296327
			public const int editKeywords = 2131296327;
			
			// aapt resource value: 2131296325
			public const int editPostcode = 2131296325;
			
			// aapt resource value: 2131296387
			public const int event_btn = 2131296387;
			
			// aapt resource value: 2131296282
			public const int eventCategory = 2131296282;
			
			// aapt resource value: 2131296388
			public const int eventFilterRestButton = 2131296388;
			
			// aapt resource value: 2131296284
			public const int eventFree = 2131296284;
			
			// aapt resource value: 2131296278
			public const int eventImage = 2131296278;
			
			// aapt resource value: 2131296389
			public const int eventListView = 2131296389;
			
			// aapt resource value: 2131296281
			public const int eventTime = 2131296281;
			
			// aapt resource value: 2131296280
			public const int eventTitle = 2131296280;
			
			// aapt resource value: 2131296342
			public const int eventVenueTitle = 2131296342;
			
			// aapt resource value: 2131296292
			public const int favouritesList = 2131296292;
			
			// aapt resource value: 2131296390
			public const int filter = 2131296390;
			
			// aapt resource value: 2131296391
			public const int filter_layout = 2131296391;
			
			// aapt resource value: 2131296306
			public const int headerView = 2131296306;
			
			// aapt resource value: 2131296261
			public const int imageItem = 2131296261;
			
			// aapt resource value: 2131296301
			public const int imageView1 = 2131296301;
			
			// aapt resource value: 2131296392
			public const int imgMainEvent = 2131296392;
			
			// aapt resource value: 2131296334
			public const int imgMenuBackground = 2131296334;
			
			// aapt resource value: 2131296393
			public const int imgThumbnail = 2131296393;
			
			// aapt resource value: 2131296313
			public const int inner_content = 2131296313;
			
			// aapt resource value: 2131296394
			public const int Keyword_EditText = 2131296394;
			
			// aapt resource value: 2131296395
			public const int labelHeader = 2131296395;
			
			// aapt resource value: 2131296396
			public const int labelNoVenuesMessage = 2131296396;
			
			// aapt resource value: 2131296272
			public const int layoutNearby = 2131296272;
			
			// aapt resource value: 2131296322
			public const int layoutProximity = 2131296322;
			
			// aapt resource value: 2131296397
			public const int lblDescription = 2131296397;
			
			// aapt resource value: 2131296398
			public const int lblTitle = 2131296398;
			
			// aapt resource value: 2131296399
			public const int linCategories = 2131296399;
			
			// aapt resource value: 2131296256
			public const int linearLayout1 = 2131296256;
			
			// aapt resource value: 2131296283
			public const int linearLayout2 = 2131296283;
			
			// aapt resource value: 2131296318
			public const int linearLayout3 = 2131296318;
			
			// aapt resource value: 2131296260
			public const int linearLayout4 = 2131296260;
			
			// aapt resource value: 2131296262
			public const int linearLayout5 = 2131296262;
			
			// aapt resource value: 2131296279
			public const int linearText = 2131296279;
			
			// aapt resource value: 2131296400
			public const int linVenues = 2131296400;
			
			// aapt resource value: 2131296401
			public const int locate_me = 2131296401;
			
			// aapt resource value: 2131296285
			public const int login = 2131296285;
			
			// aapt resource value: 2131296402
			public const int MajorAreaPicker = 2131296402;
			
			// aapt resource value: 2131296403
			public const int MallFavouritesListItemHeaderText = 2131296403;
			
			// aapt resource value: 2131296404
			public const int map_button = 2131296404;
			
			// aapt resource value: 2131296302
			public const int mapPopup = 2131296302;
			
			// aapt resource value: 2131296305
			public const int mapPopupDescription = 2131296305;
			
			// aapt resource value: 2131296303
			public const int mapPopupItemImage = 2131296303;
			
			// aapt resource value: 2131296300
			public const int mapPopupMainLayout = 2131296300;
			
			// aapt resource value: 2131296304
			public const int mapPopupTitle = 2131296304;
			
			// aapt resource value: 2131296298
			public const int mapView = 2131296298;
			
			// aapt resource value: 2131296405
			public const int mapview = 2131296405;
			
			// aapt resource value: 2131296406
			public const int menuButton = 2131296406;
			
			// aapt resource value: 2131296307
			public const int menuListView = 2131296307;
			
			// aapt resource value: 2131296407
			public const int MinorAreaPicker = 2131296407;
			
			// aapt resource value: 2131296293
			public const int myButton = 2131296293;
			
			// aapt resource value: 2131296408
			public const int myTextView = 2131296408;
			
			// aapt resource value: 2131296274
			public const int panelRelatedCategories = 2131296274;
			
			// aapt resource value: 2131296268
			public const int panelVenues = 2131296268;
			
			// aapt resource value: 2131296409
			public const int PlaceListItemCategory = 2131296409;
			
			// aapt resource value: 2131296410
			public const int PlaceListItemDescription = 2131296410;
			
			// aapt resource value: 2131296411
			public const int PlaceListItemImage = 2131296411;
			
			// aapt resource value: 2131296412
			public const int PlaceListItemTitle = 2131296412;
			
			// aapt resource value: 2131296413
			public const int PlaceListItemTopPick = 2131296413;
			
			// aapt resource value: 2131296414
			public const int pnlDetail = 2131296414;
			
			// aapt resource value: 2131296289
			public const int postButton = 2131296289;
			
			// aapt resource value: 2131296415
			public const int Postcode_EditText = 2131296415;
			
			// aapt resource value: 2131296416
			public const int Proximity_SeekBar = 2131296416;
			
			// aapt resource value: 2131296417
			public const int Proximity_TextView = 2131296417;
			
			// aapt resource value: 2131296418
			public const int ProximityLayout = 2131296418;
			
			// aapt resource value: 2131296308
			public const int pull_to_refresh_header = 2131296308;
			
			// aapt resource value: 2131296310
			public const int pull_to_refresh_image = 2131296310;
			
			// aapt resource value: 2131296309
			public const int pull_to_refresh_progress = 2131296309;
			
			// aapt resource value: 2131296311
			public const int pull_to_refresh_text = 2131296311;
			
			// aapt resource value: 2131296312
			public const int pull_to_refresh_updated_at = 2131296312;
			
			// aapt resource value: 2131296258
			public const int relativeLayout1 = 2131296258;
			
			// aapt resource value: 2131296297
			public const int relativeLayout2 = 2131296297;
			
			// aapt resource value: 2131296288
			public const int requestButton = 2131296288;
			
			// aapt resource value: 2131296314
			public const int sample_button = 2131296314;
			
			// aapt resource value: 2131296259
			public const int scrollView1 = 2131296259;
			
			// aapt resource value: 2131296419
			public const int search_button = 2131296419;
			
			// aapt resource value: 2131296337
			public const int slidedout_cover = 2131296337;
			
			// aapt resource value: 2131296336
			public const int slideout_placeholder = 2131296336;
			
			// aapt resource value: 2131296324
			public const int sliderProximity = 2131296324;
			
			// aapt resource value: 2131296420
			public const int SubcategoryPicker = 2131296420;
			
			// aapt resource value: 2131296347
			public const int textAddressTitle = 2131296347;
			
			// aapt resource value: 2131296348
			public const int textAddressValue = 2131296348;
			
			// aapt resource value: 2131296263
			public const int textDateTitle = 2131296263;
			
			// aapt resource value: 2131296264
			public const int textDateValue = 2131296264;
			
			// aapt resource value: 2131296269
			public const int textDescription = 2131296269;
			
			// aapt resource value: 2131296338
			public const int textName = 2131296338;
			
			// aapt resource value: 2131296323
			public const int textProximity = 2131296323;
			
			// aapt resource value: 2131296273
			public const int textRelatedCategoriesTitle = 2131296273;
			
			// aapt resource value: 2131296270
			public const int textTagDescription = 2131296270;
			
			// aapt resource value: 2131296265
			public const int textTimeTitle = 2131296265;
			
			// aapt resource value: 2131296266
			public const int textTimeValue = 2131296266;
			
			// aapt resource value: 2131296257
			public const int textTitle = 2131296257;
			
			// aapt resource value: 2131296267
			public const int textVenueTitle = 2131296267;
			
			// aapt resource value: 2131296291
			public const int textView1 = 2131296291;
			
			// aapt resource value: 2131296421
			public const int textViewCategories = 2131296421;
			
			// aapt resource value: 2131296295
			public const int textViewSearch = 2131296295;
			
			// aapt resource value: 2131296344
			public const int titleListItemsText = 2131296344;
			
			// aapt resource value: 2131296422
			public const int topbar_menu_button = 2131296422;
			
			// aapt resource value: 2131296423
			public const int topLayout = 2131296423;
			
			// aapt resource value: 2131296286
			public const int txt = 2131296286;
			
			// aapt resource value: 2131296424
			public const int txtDates = 2131296424;
			
			// aapt resource value: 2131296425
			public const int txtDescription = 2131296425;
			
			// aapt resource value: 2131296426
			public const int txtMainDesc = 2131296426;
			
			// aapt resource value: 2131296427
			public const int txtOpeningTimes = 2131296427;
			
			// aapt resource value: 2131296428
			public const int txtPickerItem = 2131296428;
			
			// aapt resource value: 2131296429
			public const int txtPickerTitle = 2131296429;
			
			// aapt resource value: 2131296430
			public const int txtTitle = 2131296430;
			
			// aapt resource value: 2131296287
			public const int uploadButton = 2131296287;
			
			// aapt resource value: 2131296431
			public const int venue_btn = 2131296431;
			
			// aapt resource value: 2131296354
			public const int venueCategory = 2131296354;
			
			// aapt resource value: 2131296432
			public const int venueDetailAddressText = 2131296432;
			
			// aapt resource value: 2131296433
			public const int venueDetailDescText = 2131296433;
			
			// aapt resource value: 2131296434
			public const int venueDetailImageView = 2131296434;
			
			// aapt resource value: 2131296435
			public const int venueDetailWebsiteButton = 2131296435;
			
			// aapt resource value: 2131296355
			public const int venueFree = 2131296355;
			
			// aapt resource value: 2131296351
			public const int venueImage = 2131296351;
			
			// aapt resource value: 2131296436
			public const int VenueListCellIcon = 2131296436;
			
			// aapt resource value: 2131296437
			public const int VenueListCellLabelCategory = 2131296437;
			
			// aapt resource value: 2131296438
			public const int VenueListCellLabelDescription = 2131296438;
			
			// aapt resource value: 2131296439
			public const int VenueListCellLabelFree = 2131296439;
			
			// aapt resource value: 2131296440
			public const int VenueListCellLabelName = 2131296440;
			
			// aapt resource value: 2131296441
			public const int venueListView = 2131296441;
			
			// aapt resource value: 2131296353
			public const int venueTime = 2131296353;
			
			// aapt resource value: 2131296352
			public const int venueTitle = 2131296352;
			
			// aapt resource value: 2131296358
			public const int videoPreview = 2131296358;
			
			// aapt resource value: 2131296442
			public const int web_view = 2131296442;
			
			// aapt resource value: 2131296356
			public const int webView = 2131296356;
			
			// aapt resource value: 2131296357
			public const int welcomeTitle = 2131296357;
			
			// aapt resource value: 2131296277
			public const int widget28 = 2131296277;
			
			static Id() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 2130903040
			public const int BackgroundedTextView = 2130903040;
			
			// aapt resource value: 2130903041
			public const int BackgroundedTextView_Top = 2130903041;
			
			// aapt resource value: 2130903042
			public const int EventDetail = 2130903042;
			
			// aapt resource value: 2130903043
			public const int EventList = 2130903043;
			
			// aapt resource value: 2130903044
			public const int EventListItem = 2130903044;
			
			// aapt resource value: 2130903045
			public const int Facebook = 2130903045;
			
			// aapt resource value: 2130903046
			public const int Favourites = 2130903046;
			
			// aapt resource value: 2130903047
			public const int Main = 2130903047;
			
			// aapt resource value: 2130903071
			public const int main_header_top = 2130903071;
			
			// aapt resource value: 2130903072
			public const int MallFavouritesListItemHeader = 2130903072;
			
			// aapt resource value: 2130903048
			public const int Map = 2130903048;
			
			// aapt resource value: 2130903049
			public const int MapPopup = 2130903049;
			
			// aapt resource value: 2130903050
			public const int Menu = 2130903050;
			
			// aapt resource value: 2130903051
			public const int MenuItem = 2130903051;
			
			// aapt resource value: 2130903052
			public const int NoResultFoundListItem = 2130903052;
			
			// aapt resource value: 2130903073
			public const int NoVenues = 2130903073;
			
			// aapt resource value: 2130903074
			public const int PlaceListItem = 2130903074;
			
			// aapt resource value: 2130903053
			public const int pull_to_refresh_header = 2130903053;
			
			// aapt resource value: 2130903054
			public const int pulltorefreshlist = 2130903054;
			
			// aapt resource value: 2130903055
			public const int Sample = 2130903055;
			
			// aapt resource value: 2130903056
			public const int Search = 2130903056;
			
			// aapt resource value: 2130903057
			public const int Shared_ActionMenu = 2130903057;
			
			// aapt resource value: 2130903058
			public const int Shared_MenuButton = 2130903058;
			
			// aapt resource value: 2130903059
			public const int Shared_TitleLogo = 2130903059;
			
			// aapt resource value: 2130903060
			public const int Slideout = 2130903060;
			
			// aapt resource value: 2130903061
			public const int SpinnerItem = 2130903061;
			
			// aapt resource value: 2130903062
			public const int Template_EventVenue = 2130903062;
			
			// aapt resource value: 2130903063
			public const int Template_Title = 2130903063;
			
			// aapt resource value: 2130903064
			public const int TitleListItem = 2130903064;
			
			// aapt resource value: 2130903065
			public const int TwoButtonPanel = 2130903065;
			
			// aapt resource value: 2130903066
			public const int VenueDetail = 2130903066;
			
			// aapt resource value: 2130903067
			public const int VenueList = 2130903067;
			
			// aapt resource value: 2130903075
			public const int VenueListCell = 2130903075;
			
			// aapt resource value: 2130903068
			public const int VenueListItem = 2130903068;
			
			// aapt resource value: 2130903069
			public const int WebView = 2130903069;
			
			// aapt resource value: 2130903070
			public const int Welcome = 2130903070;
			
			static Layout() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Raw {
			
			// aapt resource value: 2130968576
			public const int welcomeVideo = 2130968576;
			
			static Raw() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 2131165185
			public const int app_name = 2131165185;
			
			// aapt resource value: 2131165193
			public const int delete = 2131165193;
			
			// aapt resource value: 2131165184
			public const int hello = 2131165184;
			
			// aapt resource value: 2131165192
			public const int post = 2131165192;
			
			// aapt resource value: 2131165186
			public const int pull_to_refresh_pull_label = 2131165186;
			
			// aapt resource value: 2131165188
			public const int pull_to_refresh_refreshing_label = 2131165188;
			
			// aapt resource value: 2131165187
			public const int pull_to_refresh_release_label = 2131165187;
			
			// aapt resource value: 2131165189
			public const int pull_to_refresh_tap_label = 2131165189;
			
			// aapt resource value: 2131165190
			public const int request = 2131165190;
			
			// aapt resource value: 2131165191
			public const int upload = 2131165191;
			
			static String() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 2131230736
			public const int Button_Blue = 2131230736;
			
			// aapt resource value: 2131230738
			public const int Button_Link_Category = 2131230738;
			
			// aapt resource value: 2131230732
			public const int Button_Segmented = 2131230732;
			
			// aapt resource value: 2131230735
			public const int Button_Segmented_Center = 2131230735;
			
			// aapt resource value: 2131230733
			public const int Button_Segmented_Left = 2131230733;
			
			// aapt resource value: 2131230734
			public const int Button_Segmented_Right = 2131230734;
			
			// aapt resource value: 2131230723
			public const int Cell_Text = 2131230723;
			
			// aapt resource value: 2131230722
			public const int Cell_Title = 2131230722;
			
			// aapt resource value: 2131230731
			public const int Label_Tag = 2131230731;
			
			// aapt resource value: 2131230728
			public const int Page_Description = 2131230728;
			
			// aapt resource value: 2131230729
			public const int Page_DescriptionSmall = 2131230729;
			
			// aapt resource value: 2131230730
			public const int Page_EventInfo = 2131230730;
			
			// aapt resource value: 2131230727
			public const int Page_Subheading = 2131230727;
			
			// aapt resource value: 2131230724
			public const int Page_Title = 2131230724;
			
			// aapt resource value: 2131230725
			public const int Page_Title_Blue = 2131230725;
			
			// aapt resource value: 2131230726
			public const int Page_Title_Blue_Big = 2131230726;
			
			// aapt resource value: 2131230737
			public const int Spinner_Blue = 2131230737;
			
			// aapt resource value: 2131230721
			public const int Theme_MapPopup = 2131230721;
			
			// aapt resource value: 2131230720
			public const int Theme_Splash = 2131230720;
			
			static Style() {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
