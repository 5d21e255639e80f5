using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveZa.API
{
	/// <summary>
	/// A category in a path tree such as "/venue/x/y". Equality and hashing go by Path.
	/// </summary>
	public class Category : IPickerItem
	{
		#region Root Categories
		/// <summary>
		/// Both roots compare equal to each other through Path, so code that must tell them apart
		/// uses reference checks.
		/// </summary>
		public static Category RootCategoryEvent = new Category(string.Empty, string.Empty);
		public static Category RootCategoryVenue = new Category(string.Empty, string.Empty);
		#endregion

		#region Internal Categories
		/// <summary>
		/// Internal categories that should not be displayed in the list of filters
		/// </summary>
		public static string[] InternalCategoriesPaths = new string[] { "/partner", "/corporate-supplier" };
		#endregion

		#region Properties
		private List<Category> subcategories;

		private string m_FilterPath;
		public string FilterPath
		{
			get { return m_FilterPath; }
			set { m_FilterPath = value; }
		}

		private string m_Name;
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		private Category m_Parent;
		public Category Parent
		{
			get { return m_Parent; }
			set { m_Parent = value; }
		}

		private string m_DisplayNameOverriden;
		public string DisplayNameOverriden
		{
			get { return m_DisplayNameOverriden; }
			set { m_DisplayNameOverriden = value; }
		}

		public Category[] SubCategories
		{
			get
			{
				if (subcategories == null)
				{
					// Loaded once and cached. Internal paths are removed through the path-based
					// Equals.
					subcategories = APIWrapper.Instance.ReadSubCategories(this);
					//skip internal categories
					foreach (var url in InternalCategoriesPaths)
						subcategories.Remove(Category.FromPath(url, this));
				}
				return subcategories.ToArray();
			}
		}

		public Category[] SubCategoriesWithAllOption
		{
			get
			{
				if (subcategories == null)
				{
					//force read subcategories
					var dummySubcategories = SubCategories;
				}

				var categoryList = new List<Category>();
				categoryList.AddRange(subcategories);
				// The "All" entry always goes first.
				categoryList.Insert(0, AllOfCategory(this));
				return categoryList.ToArray();
			}
		}
		#endregion

		#region Constructors
		private Category(string name, string filterPath)
		{
			Name = name;
			FilterPath = filterPath;
		}
		/// <summary>
		/// Create new instance of category object
		/// </summary>
		/// <param name="name">Name e.g. "apples"</param>
		/// <param name="filterPath">Path from root category e.g. "/venue/fruits- and - vegs/apples"</param>
		public Category(string name, string filterPath, Category parentCategory)
		{
			Name = name;
			FilterPath = filterPath;
			Parent = parentCategory;
		}
		#endregion

		#region public static functions

		/// <summary>
		/// Create new instance of category using path with unknown parentCategory
		/// </summary>
		/// <param name="path">full path to category</param>
		public static Category FromPath(string path, Category rootCategory)
		{
			return FromPath(path, rootCategory, null);
		}

		/// <summary>
		/// Create new instance of category using path with unknown ParentCategory
		/// <param name="path">full path to category</param>
		/// <param name="displayName">display name that should override the name from API</param>
		/// </summary>
		public static Category FromPath(string path, Category rootCategory, string displayName)
		{
			// The two root paths map onto the shared roots, which ends the recursion through
			// parents.
			if (path == "/event")
				return Category.RootCategoryEvent;
			if (path == "/venue")
				return Category.RootCategoryVenue;

			int index = path.LastIndexOf('/');

			// "/venue/food/pizza" gives "pizza", with parent "food" and grandparent
			// RootCategoryVenue.
			if (index >= 0)
				return new Category(path.Substring(index + 1), path) { Parent = Category.FromPath(path.Substring(0, index), rootCategory), DisplayNameOverriden = displayName };
			return rootCategory;
		}

		/// <summary>
		/// Get all-of-category category object
		/// </summary>
		public static Category AllOfCategory(Category parentCategory)
		{
			return new Category(String.Empty, string.Empty, parentCategory);
		}
		#endregion

		#region Other properties
		public bool IsAllOfCategory
		{
			get
			{
				return this.Name == String.Empty;
			}
		}
		#endregion

		#region Calculated properties
		/// <summary>
		/// Return category complete path
		/// </summary>
		public string Path
		{
			get
			{
				// An "All" entry takes its parent's path, so it compares equal to that parent.
				if (IsAllOfCategory && Parent != null)
				{
					return Parent.Path;
				}
				if (this == RootCategoryVenue)
					return string.Empty;
				if (this == RootCategoryEvent)
					return string.Empty;
				if (this.FilterPath != null)
					return FilterPath;
				if (Parent == null)
					return "/" + Name;
				if (IsAllOfCategory)
					return Parent.Path;
				return (Parent.Path + "/" + Name);
			}
		}

		/// <summary>
		/// Return display name string for category or for All category
		/// </summary>
		public string DisplayName
		{

			get
			{
				if (!String.IsNullOrEmpty(DisplayNameOverriden))
					return DisplayNameOverriden;
				if (this == RootCategoryVenue)
					return "All Places";
				if (this == RootCategoryEvent)
					return "All What's On";


				if (IsAllOfCategory)
				{
					// Equals goes by path, so the two roots and any "All" entry under them match
					// each other here.
					if (Parent.Equals(RootCategoryEvent))
						return Parent.DisplayName == null ? "All What's On" : Parent.DisplayName;
					if (Parent.Equals(RootCategoryVenue))
						return Parent.DisplayName == null ? "All Places" : Parent.DisplayName;
					return "All " + Parent.DisplayName;
				}
				return NameToUppercase();
			}
		}

		/// <summary>
		/// Return full path to category using display names
		/// </summary>
		public string DisplayNameFullPath(Category rootCategory)
		{
			if (Parent == null || Parent.IsAllOfCategory || Parent == rootCategory)
			{
				return NameToUppercase();
			}
			else
				return Parent.DisplayNameFullPath(rootCategory) + " > " + NameToUppercase();
		}

		/// <summary>
		/// "fish-and-chips" becomes "Fish &amp; Chips". This throws when Name is empty, since the
		/// first part has no character 0.
		/// </summary>
		private string NameToUppercase()
		{
			string ret = Name.Replace("-and-","-&-");
			string[] split = ret.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < split.Length; i++)
			{
				split[i] = char.ToUpper(split[i][0]) + split[i].Substring(1);
			}
			return String.Join(" ", split);
		}
		#endregion


		public override bool Equals(object obj)
		{
			var compareObj = obj as Category;
			if (compareObj == null)
				return false;
			return this.Path == compareObj.Path;
		}

		public override string ToString()
		{
			return this.Path;
		}
	}
}
