// Stands in for the host framework's applets, windows and grid state; not the product's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] args);
}

namespace Welririx.UI.Web
{
	public class CompList
	{
		private readonly Dictionary<string, object> components = new Dictionary<string, object>();

		public void Add(object component, string id)
		{
			components[id] = component;
		}

		public object GetByID(string id)
		{
			object component;
			components.TryGetValue(id, out component);
			return component;
		}
	}

	public class Command
	{
		public Command(string script)
		{
			Script = script;
		}

		public string Script { get; private set; }
	}

	public class CmdSetInternalButtonDisabled : Command
	{
		public CmdSetInternalButtonDisabled(string buttonId, bool disabled)
			: base("var b = document.getElementById('" + buttonId + "'); if (b) b.disabled = " + disabled.ToString().ToLowerInvariant() + ";")
		{
		}
	}

	public class GridCell
	{
		public object Value { get; set; }
	}

	public class GridCells : Dictionary<string, GridCell>
	{
		public GridCell GetByInternalColumnID(string id)
		{
			return this[id];
		}
	}

	public class GridRow
	{
		public GridCells Cells { get; } = new GridCells();
	}

	public class GridState
	{
		private readonly Grid grid;

		public GridState(Grid grid)
		{
			this.grid = grid;
		}

		public List<GridRow> SelectedRows { get; } = new List<GridRow>();

		public void Refresh(bool rebind)
		{
			grid.Bind();
		}
	}

	public abstract class VisualApplet
	{
		private readonly Dictionary<string, object> state = new Dictionary<string, object>();
		private readonly List<Func<Result>> callbacks = new List<Func<Result>>();
		private VisualApplet parent;
		private EventDelegate onClose;

		private static readonly Hashtable windows = new Hashtable();

		public User CurrentUser { get; set; }
		public Page Page { get; set; }
		public CompList CompList { get; } = new CompList();
		public string WindowTitle { get; private set; }

		protected abstract string PageUrl { get; }

		protected string PagePath
		{
			get { return (HttpRuntime.AppDomainAppVirtualPath ?? "").TrimEnd('/'); }
		}

		/// <summary>
		/// The applet of an open window, by page URL: from the session, or outside a request from the process.
		/// </summary>
		public static VisualApplet GetWindow(string url)
		{
			return (VisualApplet)(HttpContext.Current != null ? HttpContext.Current.Session[url] : windows[url]);
		}

		private static void SetWindow(string url, VisualApplet applet)
		{
			if (HttpContext.Current != null)
			{
				HttpContext.Current.Session[url] = applet;
			}
			else
			{
				windows[url] = applet;
			}
		}

		/// <summary>
		/// Creates an applet by full type name for the current page and sets its default values.
		/// </summary>
		public static VisualApplet Create(string typeName, Page page)
		{
			VisualApplet applet = (VisualApplet)Activator.CreateInstance(ServerApplication.FindType(typeName));
			applet.CurrentUser = ServerApplication.CurrentUser;
			applet.Page = page;
			applet.SetDefaultValues();
			return applet;
		}

		public abstract Result InitView(object key);

		protected internal virtual Result SetDefaultValues()
		{
			return Result.Success;
		}

		protected internal virtual Result InitialLoad()
		{
			return Result.Success;
		}

		protected internal virtual void CleanUpStateSettings()
		{
		}

		protected object NewComponent(string moniker, User user)
		{
			return ServerApplication.NewComponent(moniker, user);
		}

		protected internal void SaveStateValue(string name, object value)
		{
			state[name] = value;
		}

		protected internal object GetStateValue(string name)
		{
			object value;
			state.TryGetValue(name, out value);
			return value;
		}

		protected internal void ClearStateValue(string name)
		{
			state.Remove(name);
		}

		protected Result OpenWindow(string url, int width, int height)
		{
			SetWindow(url, this);
			return Page.AddCommand(new Command("window.open('" + url + "', '_blank', 'width=" + width + ",height=" + height + "');"));
		}

		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			WindowTitle = title;
			return OpenWindow(url, width, height);
		}

		/// <summary>
		/// Clears the state, unregisters and closes the window; a child's onClose runs on its parent's page.
		/// </summary>
		public Result CloseView(params object[] args)
		{
			CleanUpStateSettings();
			SetWindow(PageUrl, null);
			if (parent != null)
			{
				parent.callbacks.Add(() => onClose(args));
			}
			return Page.AddCommand(new Command("if (window.opener && !window.opener.closed) window.opener.document.forms[0].submit(); window.close();"));
		}

		internal Result RunCallbacks()
		{
			Result result = Result.Success;
			List<Func<Result>> pending = new List<Func<Result>>(callbacks);
			callbacks.Clear();
			foreach (Func<Result> callback in pending)
			{
				result += callback();
			}
			return result;
		}

		protected Result CallChildApplet(string typeName, EventDelegate onClose, params object[] args)
		{
			return StartChild(Create(typeName, Page), onClose, args.Length > 0 ? args[0] : null);
		}

		protected Result OpenGenericSearchWindow(EventDelegate onClose, bool modal, bool singleSelect)
		{
			GenericSearchApplet search = (GenericSearchApplet)Create(typeof(GenericSearchApplet).FullName, Page);
			search.Sql = ConfigurationManager.AppSettings[GetType().Name + ".GenericSearch"];
			return StartChild(search, onClose, null);
		}

		private Result StartChild(VisualApplet child, EventDelegate onClose, object key)
		{
			child.parent = this;
			child.onClose = onClose;
			return child.InitView(key);
		}

		protected Control FindControl(string id)
		{
			return Page.FindControl(id);
		}

		protected string GetDecoratedName(string name)
		{
			return name;
		}

		protected object GetControlValueContaining(string text)
		{
			Control control = Page.FindControlContaining(Page, text);
			Grid grid = control as Grid;
			ITextControl textControl = control as ITextControl;
			return grid != null ? (object)grid.State : textControl != null ? textControl.Text : null;
		}

		protected void SetControlValueContaining(string text, object value)
		{
			ITextControl control = Page.FindControlContaining(Page, text) as ITextControl;
			if (control != null)
			{
				control.Text = Converter.CastToString(value);
			}
		}

		protected bool ValidatePageControls()
		{
			Page.Validate();
			return Page.IsValid;
		}

		protected void OpenMessageBox(string message)
		{
			Page.Alert(message);
		}
	}

	public abstract class ChildVisualApplet : VisualApplet
	{
	}

	public abstract class InfoViewerApplet : VisualApplet
	{
		private int position = -1;
		private string mainComponentId;

		/// <summary>
		/// The keys that Next and Previous step through.
		/// </summary>
		public object[] Keys { get; set; } = new object[0];

		public object NextKey
		{
			get { return position + 1 < Keys.Length ? Keys[position + 1] : null; }
		}

		public object PreviousKey
		{
			get { return position > 0 ? Keys[position - 1] : null; }
		}

		protected Result InitInfoViewer(object key, string componentId)
		{
			mainComponentId = componentId;
			return LoadMain(key);
		}

		public virtual Result InfoNextButtonClicked(object key, bool isWindowClosed)
		{
			return LoadMain(key);
		}

		public virtual Result InfoPreviousButtonClicked(object key, bool isWindowClosed)
		{
			return LoadMain(key);
		}

		private Result LoadMain(object key)
		{
			Result result = Result.Success;
			if (key != null)
			{
				result += ((IBusinessComponent)CompList.GetByID(mainComponentId)).Load(key);
				if (result.IsSuccess)
				{
					position = Array.IndexOf(Keys, key);
				}
			}
			return result;
		}
	}

	/// <summary>
	/// The generic search window's applet: lists the rows of its SQL and hands the chosen row to onClose.
	/// </summary>
	public class GenericSearchApplet : ChildVisualApplet
	{
		public string Sql { get; set; }

		protected override string PageUrl
		{
			get { return PagePath + "/GenericSearch.aspx"; }
		}

		public override Result InitView(object key)
		{
			return OpenWindow(PageUrl, 400, 400);
		}

		protected internal override Result InitialLoad()
		{
			DataTable table = new DataTable();
			using (var connection = Database.Open())
			using (var command = connection.CreateCommand())
			{
				command.CommandText = Sql;
				table.Load(command.ExecuteReader());
			}
			CompList.Add(table, "Search");
			return Result.Success;
		}

		/// <summary>
		/// The grid state of the chosen row, as onClose receives it.
		/// </summary>
		internal GridState Choose(int index)
		{
			GridState state = new GridState(null);
			DataRow row = ((DataTable)CompList.GetByID("Search")).Rows[index];
			GridRow chosen = new GridRow();
			foreach (DataColumn column in row.Table.Columns)
			{
				chosen.Cells[column.ColumnName] = new GridCell { Value = row[column] };
			}
			state.SelectedRows.Add(chosen);
			return state;
		}
	}
}
