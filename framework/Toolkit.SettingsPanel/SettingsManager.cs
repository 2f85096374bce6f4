using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Torrimex.Toolkit.SettingsPanel
{
	/// <summary>
	/// Marks a property that the settings panel shows and edits.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class SettingAttribute : Attribute
	{
	}

	/// <summary>
	/// Keeps the objects whose [Setting] properties the settings panel shows.
	/// </summary>
	public class SettingsManager
	{
		public static readonly SettingsManager Instance = new SettingsManager();

		private readonly List<object> _Registered = new List<object>();

		public void Register(object obj)
		{
			_Registered.Add(obj);
		}

		public void Unregister(object obj)
		{
			_Registered.Remove(obj);
		}

		/// <summary>
		/// A panel with one page for each registered object that has settings, each page
		/// showing those settings alone.
		/// </summary>
		public Form CreatePanel()
		{
			Form panel = new Form();
			panel.Text = "Settings";
			panel.Size = new Size(420, 520);
			TabControl tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			AttributeCollection settingsOnly = new AttributeCollection(new SettingAttribute());
			foreach (object obj in _Registered)
			{
				if (TypeDescriptor.GetProperties(obj, new Attribute[] { new SettingAttribute() }).Count == 0)
					continue;
				PropertyGrid grid = new PropertyGrid();
				grid.Dock = DockStyle.Fill;
				// Mono's grid keeps the attributes set only once its default ones have been read.
				if (grid.BrowsableAttributes != settingsOnly)
					grid.BrowsableAttributes = settingsOnly;
				grid.SelectedObject = obj;
				TabPage page = new TabPage(obj.ToString());
				page.Controls.Add(grid);
				tabs.TabPages.Add(page);
			}
			panel.Controls.Add(tabs);
			return panel;
		}
	}
}
