// Stand-in for DOTween's namespace DG.Tweening (plain .NET, written from this project's callers): src only has `using DG.Tweening;`.
namespace DG.Tweening
{
	// C# 不接受没有类型的命名空间的 using，故放一个占位类型；项目并不调用 DOTween
	internal static class Namespace { }
}
