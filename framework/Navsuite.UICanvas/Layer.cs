using System.Collections.Generic;
using Torrimex.Navsuite.Geo;

namespace Torrimex.Navsuite.UICanvas
{
	/// <summary>
	/// A named layer of shapes on a canvas.
	/// </summary>
	public class Layer
	{
		public readonly string Name;
		private readonly List<VirtualShape> _Shapes = new List<VirtualShape>();

		public Layer(string name)
		{
			Name = name;
		}

		public void Add(VirtualShape shape)
		{
			_Shapes.Add(shape);
		}

		public void Draw(IGlobeContext g)
		{
			foreach (VirtualShape shape in _Shapes)
				shape.Draw(g);
		}
	}

	/// <summary>
	/// A shape that a mediator shows (an object of a 3D view, say): drawing it while it is dirty
	/// hands its geometry to the mediator, once.
	/// </summary>
	public abstract class VirtualShape
	{
		private readonly IShapeMediator _Mediator;
		private readonly string _Id;
		private bool _Dirty = true;

		protected VirtualShape(IShapeMediator mediator, string id)
		{
			_Mediator = mediator;
			_Id = id;
		}

		protected abstract IGeometry GetGeometry();

		public void SetDirty()
		{
			_Dirty = true;
		}

		public void Draw(IGlobeContext g)
		{
			if (_Dirty)
			{
				_Dirty = false;
				_Mediator.Update(_Id, GetGeometry(), g);
			}
		}
	}

	/// <summary>
	/// Shows shapes by id in something other than the canvas's own drawing.
	/// </summary>
	public interface IShapeMediator
	{
		void Initialize(object implementation);
		void Remove(string id);
		void Update(string id, IGeometry geom, IGlobeContext ctx);
		void Show(string id, bool visible);
		void RemoveAll();
	}
}
