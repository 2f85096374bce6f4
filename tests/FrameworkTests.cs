/*
 * Checks framework rules with xUnit: settings saved and loaded through a temp file, event delivery
 * through the static EventMediatorFacade, an offline-handling wrapper that reads
 * NodeStatusRegister.Instance, and a Layer that passes only dirty shapes to their mediator. The
 * facade and register are process-wide, so these tests depend on the assembly running without test
 * parallelization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torrimex.Navsuite.EventMediator;
using Torrimex.Navsuite.EventMediatorInterface;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.OfflineHandling;
using Torrimex.Navsuite.ServerStatusTracking;
using Torrimex.Navsuite.SharedLocalModules;
using Torrimex.Navsuite.UICanvas;
using Xunit;

namespace Torrimex.Tests
{
	/// <summary>
	/// The rules of the framework that the jobs rest on.
	/// </summary>
	public class FrameworkTests
	{
		[Fact]
		public void SettingsSavedAreReadBackByAFreshLoad()
		{
			// A new Guid name means no file exists yet, so the first Load must fall back to
			// defaults, here a MapScale of 10000.
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			Assert.Equal(10000, Chart3DSettings.Load(file).MapScale);

			Chart3DSettings saved = new Chart3DSettings();
			saved.Center = new GlobePoint(-0.6, 3.0);
			saved.Bathymetric = BathyModeEnum.Smooth;
			saved.ZScale = 2.5;
			saved.SyncToChart = true;
			saved.Save(file);
			Chart3DSettings read = Chart3DSettings.Load(file);
			Assert.True(read.Center.Equals(saved.Center, 9));
			Assert.Equal(BathyModeEnum.Realistic, read.Bathymetric);
			Assert.Equal(2.5, read.ZScale);
			Assert.True(read.SyncToChart);
		}

		private class Listener
		{
			public readonly List<string> Calls = new List<string>();

			/// <summary>
			/// Handler parameters are filled by name from the event args, so scale and center must
			/// match names on LocalSyncChartEventArgs.
			/// </summary>
			[EventHandler(typeof(LocalSyncChartEventArgs), true)]
			private void OnSync(double scale, GlobePoint center)
			{
				Calls.Add(scale + " " + center.LatDeg);
			}
		}

		[Fact]
		public void AnEventReachesASubscriberByParameterNameUntilItUnsubscribes()
		{
			Listener l = new Listener();
			EventMediatorFacade.Subscribe(l);
			EventMediatorFacade.Publish(new LocalSyncChartEventArgs(new GlobePoint(-0.5, 3), Angle.Deg(1), 5000));
			EventMediatorFacade.Unsubscribe(l);
			EventMediatorFacade.Publish(new LocalSyncChartEventArgs(new GlobePoint(-0.5, 3), Angle.Deg(1), 6000));
			// Only the first publish, at scale 5000, is recorded, with the -0.5 rad center shown
			// as LatDeg, about -28.648.
			Assert.Equal(new[] { "5000 " + (-0.5 * 180 / Math.PI) }, l.Calls);
		}

		[Fact]
		public void AnOfflineWrapperSkipsItsHandlerWhileOffline()
		{
			int calls = 0;
			// The bool picks whether the handler is skipped while offline; adding 1 versus 10
			// tells the two handlers apart in the total.
			EventHandler skipping = new OfflineHandlingEventHandler(delegate { calls += 1; }, true).EventHandler;
			EventHandler always = new OfflineHandlingEventHandler(delegate { calls += 10; }, false).EventHandler;
			NodeStatusRegister.Instance.Online = false;
			skipping(null, EventArgs.Empty);
			always(null, EventArgs.Empty);
			NodeStatusRegister.Instance.Online = true;
			skipping(null, EventArgs.Empty);
			// While offline the skipping handler does nothing and the other adds 10. Back online,
			// the skipping one adds 1, giving 11, and the register is left online.
			Assert.Equal(11, calls);
		}

		private class Recorder : IShapeMediator
		{
			public int Updates;
			public void Initialize(object implementation) { }
			public void Remove(string id) { }
			public void Update(string id, IGeometry geom, IGlobeContext ctx) { Updates++; }
			public void Show(string id, bool visible) { }
			public void RemoveAll() { }
		}

		private class Shape : VirtualShape
		{
			public Shape(IShapeMediator m) : base(m, "s") { }
			protected override IGeometry GetGeometry() { return new GlobeLine(new GlobePoint(), new GlobePoint()); }
		}

		[Fact]
		public void ADirtyShapeReachesItsMediatorOncePerRedraw()
		{
			Recorder r = new Recorder();
			Shape shape = new Shape(r);
			Layer layer = new Layer("L");
			layer.Add(shape);
			layer.Draw(null);
			layer.Draw(null);
			shape.SetDirty();
			layer.Draw(null);
			// The first Draw updates the new shape and the second finds it clean. SetDirty makes
			// the third update it again, giving 2.
			Assert.Equal(2, r.Updates);
		}
	}
}
