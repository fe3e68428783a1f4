// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction): plain .NET, written from
// this project's callers. Listeners run in the order added; one added during an Invoke runs from the next.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction> ();
		public void AddListener (UnityAction call) => listeners.Add (call);
		public void RemoveAllListeners () => listeners.Clear ();
		public void Invoke ()
		{
			foreach (var call in listeners.ToArray ())
				call ();
		}
	}

	public abstract class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>> ();
		public void AddListener (UnityAction<T0> call) => listeners.Add (call);
		public void RemoveAllListeners () => listeners.Clear ();
		public void Invoke (T0 arg0)
		{
			foreach (var call in listeners.ToArray ())
				call (arg0);
		}
	}
}
