using UnityEngine;

/// <summary>
/// Holds the home item label set on click, on the object named noDestory.
/// </summary>
public class NoDestoryController : MonoBehaviour
{

	public string SwitchName;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
