// Stand-in for the namespace UnityEngine.UI.Extensions (plain .NET, written from this project's callers): src only has `using UnityEngine.UI.Extensions;`.
namespace UnityEngine.UI.Extensions
{
	// C# 不接受没有类型的命名空间的 using，故放一个占位类型；项目并不调用其中任何东西
	internal static class Namespace { }
}
