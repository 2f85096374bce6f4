/*
 * Reads an application's menu file line by line into a SoftKeyMenu of MultiButtons. Each button's
 * handlers come from the caller's delegate list, picked by the indexes the line gives.
 */
using System;
using System.Collections;
using System.IO;
using Torrimex.Navsuite.Common;
using Torrimex.Toolkit.LanguageTranslation;

namespace Torrimex.Navsuite.UI
{
	/// <summary>
	/// Builds a menu from Menus/&lt;app&gt;.menu beside the program; the file's header tells its format.
	/// </summary>
	public class MenuController
	{
		public SoftKeyMenu GetMenu(ApplicationMenu app, ArrayList delegates)
		{
			SoftKeyMenu menu = new SoftKeyMenu();
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Menus", app + ".menu");
			foreach (string line in File.ReadAllLines(file))
			{
				// Fields split on '|': 0 panel, 1 name, 2 caption key, 3 feature, 4 Changed index,
				// 5 slide indexes (start, move, end, cancel), 6 range "min..max", 7 children.
				string[] f = line.Split('|');
				// A feature written "!x" keeps the line only while x is off, and a plain "x" only
				// while x is on; an empty field always keeps it.
				if (line.Length == 0 || line[0] == '#' || (f[3].Length > 0 && AppSettingsHelper.Feature(f[3].TrimStart('!')) == f[3].StartsWith("!")))
				{
					continue;
				}
				MultiButton b = new MultiButton(menu, f[1], LT.Get(f[2]));
				b.Changed = (MultiChangedEventHandler)delegates[int.Parse(f[4])];
				if (f[6].Length > 0)
				{
					string[] s = f[5].Split(',');
					string[] r = f[6].Split(new string[] { ".." }, StringSplitOptions.None);
					b.Min = int.Parse(r[0]);
					b.Max = int.Parse(r[1]);
					b.SlideStart = (MultiClickedEventHandler)delegates[int.Parse(s[0])];
					b.SlideMove = (ValueChangedEventHandler)delegates[int.Parse(s[1])];
					b.SlideEnd = (ValueChangedEventHandler)delegates[int.Parse(s[2])];
					b.SlideCancel = (EventHandler)delegates[int.Parse(s[3])];
				}
				foreach (string c in f[7].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					// A child without '=' uses its one part as both data and text key, since
					// t[t.Length - 1] is then t[0].
					string[] t = c.Split('=');
					b.GetChildren().Add(new EventTemplate { DomainData = t[0], Text = LT.Get(t[t.Length - 1]) });
				}
				menu.Add(f[0], b);
			}
			return menu;
		}
	}
}
