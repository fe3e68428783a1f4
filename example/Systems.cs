// 场景 "Systems"：待建。
namespace Example
{
	public static partial class Scenes
	{
		public static void Systems ()
		{
		}
	}
}
