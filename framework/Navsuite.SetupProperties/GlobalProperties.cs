using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;

namespace Torrimex.Navsuite.SetupProperties
{
	/// <summary>
	/// The suite's navigation setup, from App.config.
	/// </summary>
	public class GlobalProperties
	{
		public static readonly GlobalProperties Instance = new GlobalProperties();

		public bool NavigationPhantomLoran
		{
			get { return bool.Parse(AppSettingsHelper.Text("NavigationPhantomLoran")); }
		}

		public short NavigationGRIIndex
		{
			get { return (short)AppSettingsHelper.Number("NavigationGRIIndex"); }
		}

		public string NavigationTDs
		{
			get { return AppSettingsHelper.Text("NavigationTDs"); }
		}
	}

	/// <summary>
	/// A window with a property grid of one object, to read and set its values by hand.
	/// </summary>
	public class PropertiesForm : Form
	{
		public PropertiesForm(object obj)
		{
			Text = "Test values: " + obj;
			Size = new Size(400, 600);
			PropertyGrid grid = new PropertyGrid();
			grid.Dock = DockStyle.Fill;
			grid.SelectedObject = obj;
			Controls.Add(grid);
		}
	}
}
