using UnityEngine;

namespace almevel
{
	/// <summary>
	/// 路径工具
	/// </summary>
	public static class Path
	{
		/// <summary>
		/// StreamingAssets 下文件的地址（可交给 WWW 读取）
		/// </summary>
		public static string StreamingAssets (string file)
		{
			string path = Application.streamingAssetsPath + "/" + file;
			// Android 上 streamingAssetsPath 已是 jar:file:// 地址；其他平台是磁盘路径，WWW 需要 file:// 前缀
			return path.Contains ("://") ? path : "file://" + path;
		}
	}
}
