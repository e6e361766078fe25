/*
 * Translates a UI Text when the scene starts. Its current string is used as the key for
 * TextManager.RequestText, and the result replaces it. The font comes from PlayerInfo: the CN font
 * when the decided language is "CN", otherwise the English font. Needs objects tagged "Player" and
 * "Manager".
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TextHelper : MonoBehaviour
{
	private GameObject player;
	private PlayerInfo playerInfo;
	private GameObject localizationManager;
	private TextManager textManager;
	private Text thisText;
	private string newText;
	
	public virtual void  Start()
	{
		player = GameObject.FindWithTag("Player");
		playerInfo = (PlayerInfo)player.GetComponent(typeof(PlayerInfo));
		
		localizationManager = GameObject.FindWithTag("Manager");
		textManager = (TextManager)localizationManager.GetComponent(typeof(TextManager));
		
		thisText = (Text)GetComponent(typeof(Text));
		newText = textManager.RequestText(thisText.text);
		thisText.text = newText;
		if (textManager.decidedLanguage == "CN") thisText.font = playerInfo.cnFont;
		else thisText.font = playerInfo.enFont;
	}
}
