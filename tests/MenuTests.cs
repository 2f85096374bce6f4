using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using Torrimex.Navsuite.UI;
using Xunit;

namespace Torrimex.Tests
{
	public class MenuTests
	{
		private List<string> _Calls = new List<string>();

		private SoftKeyMenu Build()
		{
			ArrayList d = new ArrayList();
			for (int i = 0; i < 29; i++)
			{
				string s = i.ToString();
				int k = i >= 19 ? (i - 19) % 5 : i >= 6 && i <= 10 ? i - 6 : 0;
				if (k == 1)
				{
					d.Add(new MultiClickedEventHandler((o, e) => _Calls.Add(s)));
				}
				else if (k == 2 || k == 3)
				{
					d.Add(new ValueChangedEventHandler((o, e) => _Calls.Add(s + ":" + e.NewValue)));
				}
				else if (k == 4)
				{
					d.Add(new EventHandler((o, e) => _Calls.Add(s)));
				}
				else
				{
					d.Add(new MultiChangedEventHandler((o, e) => _Calls.Add(s + ":" + e.EventTemplate.DomainData)));
				}
			}
			return new MenuController().GetMenu(ApplicationMenu.Chart3D, d);
		}

		[Fact]
		public void ToggleSelectsNextChild()
		{
			MultiButton b = Build().GetButton("MainPanel", "btnShowBoat");
			b.PerformClick();
			b.PerformClick();
			Assert.Equal(new[] { "1:Off", "1:On" }, _Calls);
		}

		[Fact]
		public void SliderStartSlideCancel()
		{
			SoftKeyMenu menu = Build();
			MultiButton b = menu.GetButton("btnVerticalScale");
			b.PerformClick();
			b.Slide(4);
			Assert.True(menu.CancelSlider());
			Assert.False(menu.CancelSlider());
			Assert.Equal(new[] { "7", "8:4", "10" }, _Calls);
		}

		[Fact]
		public void SelectedBlocksClick()
		{
			MultiButton b = Build().GetButton("btnSync");
			b.State = ButtonState.Selected;
			b.PerformClick();
			Assert.Empty(_Calls);
		}

		[Fact]
		public void FeatureBMPutsVesselModeOnMainPanel()
		{
			SetFeatures("-BM");
			try
			{
				// Mono reads the configuration once per domain: a new domain sees the change.
				AppDomain d = AppDomain.CreateDomain("BM", null, AppDomain.CurrentDomain.SetupInformation);
				d.DoCallBack(ClickVesselMode);
				Assert.Equal("True 14:3D:From Fwd", d.GetData("Result"));
				AppDomain.Unload(d);
			}
			finally
			{
				SetFeatures("");
			}
		}

		private static void ClickVesselMode()
		{
			MenuTests t = new MenuTests();
			SoftKeyMenu menu = t.Build();
			menu.GetButton("btnShowVesselMode").PerformClick();
			AppDomain.CurrentDomain.SetData("Result", (menu.GetButton("btnSettings") == null) + " " + string.Join(",", t._Calls));
		}

		private static void SetFeatures(string value)
		{
			Configuration c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			c.AppSettings.Settings["Features"].Value = value;
			c.Save();
			ConfigurationManager.RefreshSection("appSettings");
		}
	}
}
