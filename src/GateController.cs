/*
 * Decides, when the gate object is enabled, whether the gate opens. Awake caches the player's
 * stats and the main camera's shake and sound components, and each OnEnable checks progress until
 * the gate has opened. When progress equals 36, it plays a quake, shakes the camera, swaps the
 * texts and shows the level and effects. Otherwise it keeps them hidden.
 */
using UnityEngine;

[System.Serializable]
public class GateController : MonoBehaviour
{
    public bool awaken;
    public GameObject player;
    public GameObject level;
    public GameObject fx;
    public GameObject enableText;
    public GameObject disableText;
    private PlayerStats playerStats;
    private SoundController sound;
    private SmoothFollow cameraShake;

    public virtual void Awake()
    {
        this.playerStats = (PlayerStats)this.player.GetComponent(typeof(PlayerStats));
        this.cameraShake = (SmoothFollow)Camera.main.GetComponent(typeof(SmoothFollow));
        this.sound = (SoundController)Camera.main.GetComponent(typeof(SoundController));
    }

    public virtual void OnEnable()
    {
        if (!this.awaken) 
        {
            if (this.playerStats.progress == 36)
            {
                this.sound.EventQuake();
                this.cameraShake.Shake(1);
                this.disableText.SetActive(false);
                this.enableText.SetActive(true);
                this.level.SetActive(true);
                this.fx.SetActive(true);
                // Later enables skip the check entirely, so the opened state stays in place.
                this.awaken = true;
            }
            else
            {
                this.disableText.SetActive(true);
                this.enableText.SetActive(false);
                this.level.SetActive(false);
                this.fx.SetActive(false);
            }
        }
    }
}
