/*
 * Base for message popups. The OK and Cancel handlers report the choice to GameData.Message and
 * then destroy the popup; their object parameter matches button click callbacks.
 */
using UnityEngine;

public abstract class GUIMessage : MonoBehaviour {
    protected void Close() {
        Destroy(gameObject);
    }

    protected void MessageOK(System.Object arg) {
		GameData.Message.MessageOK();
		Close();
    }
    
    protected void MessageCancel(object arg) {
        GameData.Message.MessageCancel();
        Close();
    }
}
