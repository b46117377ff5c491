using System;
using System.Collections;
using SqlBuddy.App;
using SqlBuddy.App.DatabaseShema;
using SqlBuddy.GUI.Selector;
using System.Windows.Forms;
using ICSharpCode.TextEditor;

namespace SqlBuddy.GUI.SessionUI
{
	/// <summary>
	/// This class will fetch suggestions for the helper automatically, through
	/// manual invoke on a sql buffer.
	/// 
	/// This class is what will be scoping the Sql buffer for context.
	/// </summary>
	public class SqlHelperLoader
	{
		SelectorPresenter _selectorPresenter;
		DataDictionary dictionary;
		TextAreaControl _control;
		Catalogue _catalogue;
		Schema _schema;
		
		/// <summary>
		/// Init SqlHelperLoader
		/// </summary>
		/// <param name="selector">The helper to be loaded</param>
		/// <param name="dict">the DataDictionary to use</param>
		/// <param name="control">the TextAreaControl to load context from</param>
		/// <param name="schema">The database schema in use</param>
		/// <param name="catalogue">The database catalogue in use</param>
		public SqlHelperLoader(SelectorPresenter selector,DataDictionary dict,TextAreaControl control,Schema schema, Catalogue catalogue)
		{
			_selectorPresenter = selector;
			dictionary = dict;
			_control = control;
			_catalogue = catalogue;
			_schema = schema;
		}

		/// <summary>
		/// The schema and catalogue passed in replace the stored ones, so later calls use them as
		/// well. Returns true only when the immediate list was built.
		/// </summary>
		public bool LoadHelperItems(string sql, int caretOffset,bool showImmediate,SqlBuddy.App.DatabaseShema.Schema schema, Catalogue catalogue)
		{	
			_schema = schema;
			_catalogue = catalogue;

			ImmediateScoper scoper = new ImmediateScoper();
			scoper.Sql = sql;
			scoper.CaretPosition = caretOffset;

			HelperList immediate = new HelperList();
			_selectorPresenter.ClearList();
			
			if (showImmediate)
			{
				if (scoper.CategoriesInScope.Contains(ImmediateScoper.SqlObjectCategories.ObjectChildren))
				{
					// Trims the dot that made the scoper choose ObjectChildren, so "Orders." gives
					// "Orders".
					string objectname = scoper.LastWord.Trim('.');
					DatabaseObject o = DatabaseObject.Parse(objectname,dictionary);
					if (o.Children != null)
					{
						immediate.AddRange((string[])o.Children.ToArray(typeof(string)),1);
					}
				}
				
				if (scoper.CategoriesInScope.Contains(ImmediateScoper.SqlObjectCategories.SetOptions))
				{
					immediate.Merge(dictionary.SetOptions);
				}
				
				if (scoper.CategoriesInScope.Contains(ImmediateScoper.SqlObjectCategories.Selectables))
				{
					immediate.AddRange(GetSelectables());
				}
				
				if (scoper.CategoriesInScope.Contains(ImmediateScoper.SqlObjectCategories.Databases))
				{
					foreach(Catalogue c in _schema.Catalogues)
					{
						immediate.Add(new HelperListItem(c.Name,c.Name,"",6));
					}
				}
				
				if (scoper.CategoriesInScope.Contains(ImmediateScoper.SqlObjectCategories.Sprocs))
				{
					foreach(StoredProcedure sp in _catalogue.StoredProcedures)
					{
						immediate.Add(new HelperListItem(sp.Name,sp.Name,"",5));
					}
				}
				
				if (scoper.CategoriesInScope.Contains(ImmediateScoper.SqlObjectCategories.Columns))
				{
					immediate.AddRange(GetColumnsList(),1);
				}
				
				// An empty Immediate list is not added, so no empty tab appears.
				if (immediate.Count >0)
				{
					_selectorPresenter.AddList(immediate,"Immediate");
				}

				// The common lists are added after Immediate, so Immediate comes first.
				AddCommon(_selectorPresenter);
				return true;
			}
			else
			{
				AddCommon(_selectorPresenter);
				return false;
			}
		}	

		/// <summary>
		/// Gets a list of columns for the current context.
		/// This method will extract table names and get their columns
		/// from the data dictionary.
		/// </summary>
		/// <returns>An array of matching column names</returns>
		private string[] GetColumnsList()
		{
			// Scans the whole editor text rather than the text before the caret, so tables named
			// anywhere contribute columns.
			string[] tables = ObjectFinder.Find(_control.Text, (string[])dictionary.Tables.ToArray(typeof(string)));
			
			ArrayList columns = new ArrayList();
			for (int i=0;i<tables.Length;i++)
			{
				columns.AddRange(dictionary.GetColumnsFor(tables[i]));
			}
			return (string[]) columns.ToArray(typeof(string));
		}

		/// <summary>
		/// The columns are scanned again here even if Immediate already scanned them.
		/// </summary>
		private void AddCommon(SelectorPresenter p)
		{
			HelperList selectables = new HelperList();
			selectables.AddRange(GetSelectables());
			p.AddList(selectables,"Tables/Views");
			p.AddList(HelperList.Build(dictionary.StoredProcedures,"Sprocs",5),"Sprocs");

			HelperList functionList = new HelperList();
			foreach(Function f in _catalogue.Functions)
			{
				functionList.Add(new HelperListItem(f.Name,f.Name,"",7));
			}
			
			p.AddList(functionList,"Functions");
			p.AddList(HelperList.Build(dictionary.Databases,"Databases",6),"Databases");
			p.AddList(HelperList.Build(GetColumnsList(),"Columns"),"Columns");
		}

		/// <summary>
		/// Tables and views get different image indexes: 3 for tables, 4 for views.
		/// </summary>
		private HelperListItem[] GetSelectables()
		{
			ArrayList ls = new ArrayList();
			foreach (Table t in _catalogue.Tables)
			{
				ls.Add(new HelperListItem(t.Name,t.Name,"",3));
			}

			foreach (View v in _catalogue.Views)
			{
				ls.Add(new HelperListItem(v.Name,v.Name,"",4));
			}
			
			return (HelperListItem[])ls.ToArray(typeof(HelperListItem));
		}
	}
}
