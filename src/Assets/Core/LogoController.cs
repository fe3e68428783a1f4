/*
 * Hides the system cursor and shows HomeController's cursor image while the logo is hovered, and
 * reverses this on leave. Because HomeController calls these every frame, each change is guarded.
 */
using UnityEngine;

public class LogoController : MonoBehaviour {

	public void OnPointerEnter(){
		if (Cursor.visible){
			Cursor.visible = false;
		} 
			
		if (!HomeController.Instence.CursorIamge.gameObject.activeSelf) {
			HomeController.Instence.CursorIamge.gameObject.SetActive (true);
		}
	}

	public void OnPointerExit(){
		if (!Cursor.visible){
			Cursor.visible = true;
		} 

		if (HomeController.Instence.CursorIamge.gameObject.activeSelf) {
			HomeController.Instence.CursorIamge.gameObject.SetActive (false);
		}
	}
}
