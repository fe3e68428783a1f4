using UnityEngine;

public class CanvasController : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Expects "width-height", such as "1280-720", and switches to windowed mode. Input without a
	/// dash or with non-numeric parts throws.
	/// </summary>
	public void SetScreenSize(string size)
	{
		var parts = size.Split(new char[]{'-'});

		Screen.SetResolution(int.Parse(parts[0]), int.Parse(parts[1]), false);
	}
}
