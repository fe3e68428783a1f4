// 场景 "Launch"：待建。
namespace Example
{
	public static partial class Scenes
	{
		public static void Launch ()
		{
		}
	}
}
