using System;
using System.Windows.Forms;

namespace Torrimex.Navsuite.Common.UI
{
	/// <summary>
	/// A dialog of a pane; the count of open ones tells whether any dialog is open.
	/// </summary>
	public class NavDialog : Form
	{
		public static int OpenCount { get; private set; }

		public readonly string Id;

		public NavDialog(string id)
		{
			Id = id;
			Text = id;
		}

		protected override void OnShown(EventArgs e)
		{
			OpenCount++;
			base.OnShown(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			OpenCount--;
			base.OnFormClosed(e);
		}
	}
}
