// Stand-in for the Gurock SmartInspect logging library: the ready-made shared instance and its "Main" session.
namespace Gurock.SmartInspect
{
	public static class SiAuto
	{
		public static readonly SmartInspect Si = new SmartInspect("Auto");

		public static readonly Session Main = new Session(Si, "Main");
	}
}
