/*
 * Wires a cell's Button so that a click reads the cell's Text and stores it in SwitchName on the
 * object named noDestory. It then acts on that label: some labels load scene index 2 or 1, 更多
 * opens HomeController's More panel, and any other label is only stored.
 */
using UnityEngine;

public class HomeItemController : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		transform.Find ("Button").GetComponent<UnityEngine.UI.Button> ().onClick.AddListener (delegate {
			// The label is read at click time, so text changed after Start still routes by its
			// current value.
			UnityEngine.UI.Text nameText=transform.Find("Text").GetComponent<UnityEngine.UI.Text>();

			GameObject.Find("noDestory").GetComponent<NoDestoryController>().SwitchName=nameText.text;
			switchSceen(nameText.text);
		});
	}

	private void switchSceen(string name){
		switch (name) {
		case "中医穴位经络":
			{
			UnityEngine.SceneManagement.SceneManager.LoadScene(2);
				break;
			}
		case "心血管系统":
			{
                UnityEngine.SceneManagement.SceneManager.LoadScene(1);
                break;
			}
		case "消化系统":
			{
                UnityEngine.SceneManagement.SceneManager.LoadScene(1);
                break;
			}
		case "妇产科讲解":
			{
                UnityEngine.SceneManagement.SceneManager.LoadScene(1);
                break;
			}
		case "妊娠系统讲解":
			{
                UnityEngine.SceneManagement.SceneManager.LoadScene(1);
                break;
			}
        case "更多":
            {
                HomeController.Instence.ShowMore();
                break;
            }
		}
	}
	// Update is called once per frame
	void Update ()
	{
		
	}
}
