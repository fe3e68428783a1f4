namespace almevel
{
	/// <summary>
	/// 带一个参数的回调
	/// </summary>
	public delegate void Action<T> (T arg);
}
