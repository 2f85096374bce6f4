namespace Torrimex.Navsuite.ServerStatusTracking
{
	/// <summary>
	/// Whether this node works online; it is offline only when the program is started offline.
	/// </summary>
	public class NodeStatusRegister
	{
		public static readonly NodeStatusRegister Instance = new NodeStatusRegister();

		private bool _Online = true;

		public bool Online
		{
			get { return _Online; }
			set { _Online = value; }
		}
	}
}
