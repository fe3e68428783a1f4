// 场景 "Checker"：待建。
namespace Example
{
	public static partial class Scenes
	{
		public static void Checker ()
		{
		}
	}
}
