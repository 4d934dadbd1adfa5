/*
 * Edits the stored player name: the field starts with the saved name, and ChangeName saves it,
 * updates the settings popup and hides this popup.
 */
using RTLTMPro;
using TMPro;
using UnityEngine;

public class ChangeUsername : MonoBehaviour
{
	public RTLTextMeshPro placeHolder;

	public TMP_InputField newUsername;

	private void Awake()
	{
		newUsername.text = PlayerPrefsManager.Instance.PlayerUsername;
	}

	public void ChangeName()
	{
		Debug.Log(newUsername.text);
		PlayerPrefsManager.Instance.PlayerUsername = newUsername.text;
		UIManager.Instance.ChangeUsernameInSettingsPopup(newUsername.text);
		GetComponent<Doozy.Engine.UI.UIPopup>().Hide(true);
	}
}
