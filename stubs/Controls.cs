// Stands in for the host framework's pages and controls; not the product's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public interface IBoundControl
	{
		/// <summary>
		/// "ComponentID.Property.Path" of the value that the control shows.
		/// </summary>
		string BoundTo { get; }
	}

	public class EditBox : TextBox, IBoundControl
	{
		public string BoundTo { get; set; }
	}

	public class HTMLComments : EditBox
	{
	}

	public class DropDownBox : DropDownList, IBoundControl
	{
		public string BoundTo { get; set; }
		public string DefaultValue { get; set; }

		protected override void OnPreRender(EventArgs e)
		{
			if (!Page.IsPostBack && DefaultValue != null)
			{
				SelectedValue = DefaultValue;
			}
			base.OnPreRender(e);
		}
	}

	public class Label : System.Web.UI.WebControls.Label
	{
	}

	public class GroupArea : Panel
	{
	}

	public class NavigationBar : Panel
	{
	}

	public class Button : System.Web.UI.WebControls.Button
	{
		/// <summary>
		/// The applet method that a click calls.
		/// </summary>
		public string Method { get; set; }

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			((Page)Page).ButtonClicked(this);
		}
	}

	public class Grid : GridView
	{
		public string ComponentID { get; set; }

		public GridState State
		{
			get { return new GridState(this); }
		}

		public void Bind()
		{
			DataSource = ((Page)Page).Applet.CompList.GetByID(ComponentID);
			DataBind();
		}
	}

	public class GridColumn : BoundField
	{
		protected override object GetValue(Control controlContainer)
		{
			return DataBinder.Eval(DataBinder.GetDataItem(controlContainer), DataField);
		}
	}

	public class Page : System.Web.UI.Page
	{
		private readonly Dictionary<Control, string> loaded = new Dictionary<Control, string>();

		public List<Command> Commands { get; } = new List<Command>();
		public VisualApplet Applet { get; set; }

		public Result AddCommand(Command command)
		{
			Commands.Add(command);
			return Result.Success;
		}

		public void Alert(string message)
		{
			AddCommand(new Command("alert(" + HttpUtility.JavaScriptStringEncode(message, true) + ");"));
		}

		public void ShowResult(Result result)
		{
			if (!result.IsSuccess)
			{
				Alert(result.Message);
			}
		}

		public static Control FindControlContaining(Control root, string text)
		{
			foreach (Control control in root.Controls)
			{
				Control found = control.ID != null && control.ID.Contains(text) ? control : FindControlContaining(control, text);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public virtual void ButtonClicked(Button button)
		{
			ShowResult((Result)Applet.GetType().GetMethod(button.Method).Invoke(Applet, null));
		}

		protected override void OnLoad(EventArgs e)
		{
			Applet = VisualApplet.GetWindow(Request.Path);
			if (Applet != null)
			{
				Applet.Page = this;
				if (!IsPostBack)
				{
					ShowResult(Applet.InitialLoad());
				}
				else
				{
					CopyControls(this, true);
					ShowResult(Applet.RunCallbacks());
				}
			}
			base.OnLoad(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			if (Applet != null)
			{
				if (!string.IsNullOrEmpty(Applet.WindowTitle))
				{
					Title = Applet.WindowTitle;
				}
				CopyControls(this, false);
			}
			ClientScript.RegisterStartupScript(GetType(), "commands", string.Join("\n", Commands.Select(c => c.Script)), true);
			base.OnPreRender(e);
		}

		/// <summary>
		/// Copies bound controls into their components, or components that changed since then into controls (so an
		/// entry that did not convert stays for its validator); binds grids from their components.
		/// </summary>
		private void CopyControls(Control root, bool toComponents)
		{
			foreach (Control control in root.Controls)
			{
				IBoundControl bound = control as IBoundControl;
				if (bound != null && !string.IsNullOrEmpty(bound.BoundTo))
				{
					string[] path = bound.BoundTo.Split(new[] { '.' }, 2);
					object component = Applet.CompList.GetByID(path[0]);
					ITextControl text = (ITextControl)control;
					if (toComponents)
					{
						SetValue(component, path[1], text.Text);
						loaded[control] = Shown(component, path[1]);
					}
					else if (!loaded.ContainsKey(control) || loaded[control] != Shown(component, path[1]))
					{
						text.Text = Shown(component, path[1]);
					}
				}
				else if (control is Grid && !toComponents)
				{
					((Grid)control).Bind();
				}
				CopyControls(control, toComponents);
			}
		}

		private static string Shown(object component, string path)
		{
			object value = DataBinder.Eval(component, path);
			return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd") : Converter.CastToString(value);
		}

		private static void SetValue(object component, string path, string text)
		{
			int last = path.LastIndexOf('.');
			object target = last < 0 ? component : DataBinder.Eval(component, path.Substring(0, last));
			var property = target.GetType().GetProperty(path.Substring(last + 1));
			try
			{
				Type type = property.PropertyType;
				property.SetValue(target, type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
			}
			catch (Exception)
			{
				// A value that does not convert is left to the page's validators.
			}
		}
	}

	public class InfoViewerPage : Page
	{
		public override void ButtonClicked(Button button)
		{
			InfoViewerApplet viewer = (InfoViewerApplet)Applet;
			switch (button.ID)
			{
				case "btnNext":
					ShowResult(viewer.InfoNextButtonClicked(viewer.NextKey, false));
					break;
				case "btnPrevious":
					ShowResult(viewer.InfoPreviousButtonClicked(viewer.PreviousKey, false));
					break;
				case "btnClose":
					ShowResult(viewer.CloseView());
					break;
				default:
					base.ButtonClicked(button);
					break;
			}
		}
	}

	/// <summary>
	/// The generic search window, mapped in Web.config.
	/// </summary>
	public class GenericSearchPage : Page, IRequiresSessionState
	{
		private readonly Grid grid = new Grid { ID = "gdSearch", ComponentID = "Search", AutoGenerateSelectButton = true };

		protected override void FrameworkInitialize()
		{
			base.FrameworkInitialize();
			System.Web.UI.WebControls.Button close = new System.Web.UI.WebControls.Button { ID = "btnClose", Text = "Close" };
			close.Click += (sender, e) => ShowResult(Applet.CloseView());
			grid.SelectedIndexChanged += (sender, e) => ShowResult(Applet.CloseView(((GenericSearchApplet)Applet).Choose(grid.SelectedIndex)));
			HtmlForm form = new HtmlForm();
			form.Controls.Add(grid);
			form.Controls.Add(close);
			Controls.Add(form);
		}
	}
}
