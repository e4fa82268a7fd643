/*
 * Wraps one row of t_package, with columns bound to properties through DataSource attributes, and
 * gives access to the package's child packages, elements and diagrams. Each child list stays null
 * until its property is first read, then is loaded once through Repository.GetItems and kept for
 * later reads. Elements and Element share one query: GetElements splits its rows into the
 * package's own element and the ordinary elements, filling both caches at once. Child packages and
 * diagrams are only queried when the repository's DBHashTable lists this package's ID; otherwise
 * they come back empty. The static methods find a single package by ID or GUID, or list the
 * top-level models.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace RepositoryAccess
{
	public class EAPackage : RepositoryItem
	{
		/// <summary>
		/// Each list is null until its property first reads it; after that, the same list is handed
		/// out read-only.
		/// </summary>
		private List<EAPackage> _Packages;
		private List<EAElement> _Elements;
		private List<EADiagram> _Diagrams;
		/// <summary>
		/// Holds at most one item: the Package-type element whose PData1 equals this package's ID.
		/// </summary>
		private List<EAElement> _PackageElements;

		[Description("Package ID.")]
		[DataSource(DBTableName.t_package, "package_id", true)]
		public string ID { get; internal set; }

		[Description("The ID of the parent package. Zero indicates that the evaluated package is a model and has no parent.")]
		[DataSource(DBTableName.t_package, "parent_id")]
		public string ParentID { get; internal set; }

		[Description("Package GUID.")]
		[DataSource(DBTableName.t_package, "ea_guid")]
		public string GUID { get; internal set; }

		[Description("The name of the package.")]
		[DataSource(DBTableName.t_package, "name")]
		public string Name { get; internal set; }

		/// <summary>
		/// Raw notes column. Notes and NotesHtml convert it through the repository on every read,
		/// and nothing is cached.
		/// </summary>
		[DataSource(DBTableName.t_package, "notes")]
		internal string _Notes { get; set; }
		[Description("Notes in plain text format (i.e. without formatting).")]
		public string Notes { get { return Repository.GetFormatFromField(EAFieldFormat.TXT, _Notes); } }
		[Description("Notes in HTML format.")]
		public string NotesHtml { get { return Repository.GetFormatFromField(EAFieldFormat.HTML, _Notes); } }

		[Description("The date the package was created.")]
		[DataSource(DBTableName.t_package, "createddate")]
		public string CreatedDate { get; internal set; }

		[Description("The date the package was modified.")]
		[DataSource(DBTableName.t_package, "modifieddate")]
		public string ModifiedDate { get; internal set; }

		[Description("Indicates if the package has been marked as Controlled.")]
		[DataSource(DBTableName.t_package, "iscontrolled")]
		public bool IsControlled { get; internal set; }

		[Description("The version of the package.")]
		[DataSource(DBTableName.t_package, "version")]
		public string Version { get; internal set; }

		[Description("Indicates if the package has been marked as Protected.")]
		[DataSource(DBTableName.t_package, "protected")]
		public bool IsProtected { get; internal set; }

		[DataSource(DBTableName.t_package, "tpos")]
		public string TreePos { get; internal set; }

		/// <summary>
		/// ParentID is compared as text, so only the exact string "0" makes a package a model.
		/// </summary>
		[Description("Indicates if the package is a model.")]
		public bool IsModel { get { if (ParentID == "0") { return true; } return false; } }

		[Description("Indicates that the package is a Namespace root.")]
		[DataSource(DBTableName.t_package, "namespace")]
		public bool IsNamespace { get; internal set; }

		[DataSource(DBTableName.t_package, "packageflags")]
		public string Flags { get; internal set; }

		[Description("The package owner when using controlled packages.")]
		[DataSource(DBTableName.t_package, "pkgowner")]
		public string Owner { get; internal set; }

		[Description("List of child packages of the package.")]
		public IReadOnlyList<EAPackage> Packages { get { if (_Packages == null) { _Packages = GetPackages(); } return _Packages.AsReadOnly(); } }

		/// <summary>
		/// Only _Elements is tested for null, but GetElements fills _PackageElements in the same
		/// call, so reading Element afterwards does not query again.
		/// </summary>
		[Description("List of child elements of the package.")]
		public IReadOnlyList<EAElement> Elements { get { if (_Elements == null) { GetElements(out _PackageElements, out _Elements); } return _Elements.AsReadOnly(); } }

		[Description("List of child diagrams of the package.")]
		public IReadOnlyList<EADiagram> Diagrams { get { if (_Diagrams == null) { _Diagrams = GetDiagrams(); } return _Diagrams.AsReadOnly(); } }

		/// <summary>
		/// For a model, GetElements leaves the list empty, so this returns null.
		/// </summary>
		[Description("The associated element object (so called package element). Use this property to get common information such as stereotype, complexity, author, constraints, tagged values and scenarios. Contains null, if the package is a model.")]
		public EAElement Element { get { if (_PackageElements == null) { GetElements(out _PackageElements, out _Elements); } if (_PackageElements.Count > 0) { return _PackageElements[0]; } return null; } }

		/// <summary>
		/// Reading Alias can start the element query through Element; a model gives "".
		/// </summary>
		[Description("Package alias.")]
		public string Alias { get { if (Element == null) { return ""; } return Element.Alias; } }



		internal EAPackage(EARepository repository)
			: base(repository)
		{}

		internal EAPackage(EAPackage parent)
			: base(parent)
		{}



		internal static EAPackage GetPackageByID(EARepository repository, int id)
		{
			if (repository == null) { throw new ArgumentNullException("repository"); }
			EAPackage package;
			// id is an int, so it goes into the SQL text as a plain number.
			string where = "WHERE package_id=" + id;
			List<object> items = repository.GetItems(typeof(EAPackage), repository, where, "", false);
			// No row gives null and one row gives the package; more than one throws.
			if (items.Count > 1) { throw new Exception("Unexpected number of packages retrieved. Expected 1 got " + items.Count.ToString() + "."); }
			else if (items.Count == 1) { package = (EAPackage)items[0]; } else { package = null; }
			return package;
		}



		internal static EAPackage GetPackageByGUID(EARepository repository, string guid)
		{
			if (repository == null) { throw new ArgumentNullException("repository"); }
			if (guid == null) { throw new ArgumentNullException("guid"); }
			EAPackage package;
			// Single quotes are doubled so the GUID stays inside the SQL string literal.
			string where = "WHERE ea_guid='" + guid.Replace("'", "''") + "'";
			List<object> items = repository.GetItems(typeof(EAPackage), repository, where, "", false);
			if (items.Count > 1) { throw new Exception("Unexpected number of packages retrieved. Expected 1 got " + items.Count.ToString() + "."); }
			else if (items.Count == 1) { package = (EAPackage)items[0]; } else { package = null; }
			return package;
		}



		internal static List<EAPackage> GetModels(EARepository repository)
		{
			if (repository == null) { throw new ArgumentNullException("repository"); }
			return repository.GetItems(typeof(EAPackage), repository, "WHERE parent_id=0", "ORDER BY tpos,name", false).Cast<EAPackage>().ToList();
		}



		private List<EAPackage> GetPackages()
		{
			List<EAPackage> packages = new List<EAPackage>();
			// ID is parsed as an int, so a non-numeric ID throws here. If the ID is not in the
			// set, no query runs and the list stays empty.
			if (Repository.DBHashTable.PackagesHavingChildPackage.Contains(int.Parse(ID)))
			{
				string where = "WHERE " + DBTableName.t_package.ToString() + ".parent_id=" + ID;
				string orderBy = "ORDER BY " + DBTableName.t_package.ToString() + ".tpos," + DBTableName.t_package.ToString() + ".name";
				foreach (EAPackage p in Repository.GetItems(typeof(EAPackage), this, where, orderBy, true))
				{
					packages.Add(p);
				}
			}
			return packages;
		}



		private void GetElements(out List<EAElement> packageElements, out List<EAElement> elements)
		{
			packageElements = new List<EAElement>();
			elements = new List<EAElement>();
			if (this.IsModel == false)
			{
				// Two branches: ordinary top-level elements (parentid=0) stored in this package,
				// and the Package-type element that stands for this package, found through pdata1,
				// which is compared as text and so quoted.
				string where = "WHERE (object_type<>'Package' AND package_id=" + ID + " AND parentid=0) OR (object_type='Package' AND pdata1='" + ID + "')";
				// short.MaxValue is the fallback for tpos, so rows with no tpos sort after the
				// positioned ones, then by name.
				string orderBy = "ORDER BY " + Repository.DBFunctions.Coalesce("tpos", short.MaxValue) + ",name";
				foreach (EAElement element in Repository.GetItems(typeof(EAElement), this, where, orderBy, true))
				{
					// The C# check repeats the second WHERE branch, so the package element is kept
					// apart from the ordinary elements.
					if (element.Type == "Package" && element.PData1 == ID)
					{
						packageElements.Add(element);
						// A second match throws, which keeps _PackageElements at no more than one
						// item.
						if (packageElements.Count > 1) { throw new Exception("Package " + this.GUID + " has more than one package element."); }
					}
					else
					{
						elements.Add(element);
					}
				}
			}
		}



		private List<EADiagram> GetDiagrams()
		{
			List<EADiagram> diagrams = new List<EADiagram>();
			// Uses the same guard as GetPackages, so a package that is not listed gets an empty
			// list without a query.
			if (Repository.DBHashTable.PackagesHavingChildDiagram.Contains(int.Parse(ID)))
			{
				// Only top-level diagrams (parentid=0) are taken, ordered by tpos then name.
				foreach (EADiagram d in Repository.GetItems(typeof(EADiagram), this, "WHERE package_id="+ID+" AND parentid=0", "ORDER BY tpos,name", true))
				{
					diagrams.Add(d);
				}
			}
			return diagrams;
		}
	}
}
