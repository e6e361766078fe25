/*
 * Sets the frame rate cap and landscape orientation on Awake and can start the game paused. It
 * also pauses, loads scene 0 or quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class TimeController : MonoBehaviour
{
	
	public int rate = 60;
	public bool pauseStartUp;
	
	public virtual void  Awake()
	{
		Application.targetFrameRate = rate;
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		if (pauseStartUp) Time.timeScale = 0f;
	}
	
	public virtual void  Pause( bool pause )
	{
		// A time scale of 0 freezes scaled time; unpausing always restores 1.
		if (pause) Time.timeScale = 0f;
		else Time.timeScale = 1f;
	}
	
	public virtual void  Play()
	{
		SceneManager.LoadScene(0);
	}
	
	public virtual void  Quit()
	{
		Application.Quit();
	}
}
