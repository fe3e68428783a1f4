// 场景 "Meridian"：待建。
namespace Example
{
	public static partial class Scenes
	{
		public static void Meridian ()
		{
		}
	}
}
