/*
 * Drives the in-game heads-up display. Awake caches components from Inspector-assigned objects and
 * hides every popup canvas, and Update then refreshes the health, mana, hire-cooldown and revive
 * bars about four times a second. Other scripts call the public methods to show timed messages,
 * level banners, tutorial instructions with arrows, end-game and introduction screens, and
 * ad-reward results; the timed ones are coroutines and only run when started with StartCoroutine.
 * State is read from PlayerController, the leader's HireController and PlayerStats, play is paused
 * and resumed through the camera's TimeController, and message strings come from TextManager by
 * key. Awake fills every cached reference, so nothing here works before it has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

/// <summary>
/// Awake reads PlayerStats from this same GameObject, so that component has to sit beside this one.
/// </summary>
[Serializable]
public class PlayerInfo : MonoBehaviour
{

    // Declaration
    // GameObject for UI (Set them by Unity Editor)
    public Font enFont;
    public Font cnFont;
    public GameObject logoObject;
    public GameObject hpTextObject;
    public GameObject mpTextObject;
    public GameObject hireTextObject;
    public GameObject hireTextObject01;
    public GameObject hireTextObject02;
    public GameObject hireTextObject03;
    public GameObject statTextObject;
    public GameObject messageTextObject;
    public GameObject instructionTextObject;
    public GameObject levelTextObject;
    public GameObject dpsTextObject;
    public GameObject healthFillObject;
    public GameObject manaFillObject;
    public GameObject hireFillObject;
    public GameObject statFillObject;
    public GameObject reviveFillObject;
    public GameObject extraPoint;
    public GameObject arrowGroup;
    public GameObject arrowSingle;
    public GameObject messageObject;
    public GameObject instructionObject;
    public GameObject levelObject;
    public GameObject reviveObject;
    public GameObject statObject;
    public GameObject menuObject;
    public GameObject endGameObject;
    public GameObject introductionObject;
    public GameObject watchAdObject;
    public GameObject donateObject;
    public GameObject hireUI01;
    public GameObject hireUI02;
    public GameObject hireUI03;
    public GameObject skillUI01;
    public GameObject skillUI02;
    public GameObject skillUI03;
    public GameObject trapUI01;
    public GameObject trapUI02;
    public GameObject trapUI03;
    public GameObject statUI01;
    public GameObject statUI02;
    public GameObject statUI03;
    public GameObject statUI04;
    public GameObject statUI05;
    public GameObject statUI06;

    /// <summary>
    /// Seconds left until the next UpdateInfo refresh; it starts at 0, so the first Update
    /// refreshes at once.
    /// </summary>
    float updateInterval;
    /// <summary>
    /// Scratch value for the hire bar, recomputed and clamped at zero in every UpdateInfo.
    /// </summary>
    float hireCoolDown;
    /// <summary>
    /// These three tints are written into a button's normal and highlighted colors; they change
    /// only the look, not whether the button can be clicked.
    /// </summary>
    Color normalColor;
    Color disabledColor;
    Color activatedColor;
    Animator logoAnim;

    // UI Components
    Button[] hireButtons;
    /// <summary>
    /// The same three buttons are also gathered into hireButtons, in the order that matches
    /// hireList01 to hireList03.
    /// </summary>
    Button hireButton01;
    Button hireButton02;
    Button hireButton03;
    Text hpText;
    Text mpText;
    Text hireText;
    Text hireText01;
    Text hireText02;
    Text hireText03;
    Text statText;
    Text messageText;
    Text instructionText;
    Text levelText;
    Image healthImage;
    Image manaImage;
    Image hireImage;
    Image statImage;
    Image reviveImage;
    Canvas messageCanvas;
    Canvas instructionCanvas;
    Canvas levelCanvas;
    Canvas reviveCanvas;
    Canvas statCanvas;
    Canvas menuCanvas;
    Canvas endGameCanvas;
    Canvas introductionCanvas;
    Canvas watchAdCanvas;
    Canvas donateCanvas;
    RectTransform groupTransform;
    RectTransform singleTransform;

    // Control Components
    GameObject localizationManager;
    /// <summary>
    /// The player is found by the "Player" tag, and the leader is whatever its PlayerController
    /// holds.
    /// </summary>
    GameObject player;
    GameObject leader;
    PlayerStats playerStats;
    PlayerController playerController;
    HireController leaderController;
    TimeController timeController;
    TextManager textManager;
    SoundController sound;

    // Initialize
    public void Awake()
    {
        // Color intialization
        normalColor = new Color(1, 1, 1, 1);
        // Disabled is dark grey and activated is blue, both fully opaque.
        disabledColor = new Color(0.3f, 0.3f, 0.3f, 1);
        activatedColor = new Color(0, 0.6f, 1, 1);
        // Get Components
        logoAnim = logoObject.GetComponent<Animator>();
        // Every public GameObject field above must be set in the Editor, or the matching lookup
        // here fails.
        hireButton01 = hireUI01.GetComponent<Button>();
        hireButton02 = hireUI02.GetComponent<Button>();
        hireButton03 = hireUI03.GetComponent<Button>();
        // The array is built only after the three buttons are fetched, so DisableHire at the end
        // of Awake can loop over it.
        hireButtons = new Button[] { hireButton01, hireButton02, hireButton03 };
        hpText = hpTextObject.GetComponent<Text>();
        mpText = mpTextObject.GetComponent<Text>();
        hireText = hireTextObject.GetComponent<Text>();
        hireText01 = hireTextObject01.GetComponent<Text>();
        hireText02 = hireTextObject02.GetComponent<Text>();
        hireText03 = hireTextObject03.GetComponent<Text>();
        statText = statTextObject.GetComponent<Text>();
        messageText = messageTextObject.GetComponent<Text>();
        instructionText = instructionTextObject.GetComponent<Text>();
        levelText = levelTextObject.GetComponent<Text>();
        healthImage = healthFillObject.GetComponent<Image>();
        manaImage = manaFillObject.GetComponent<Image>();
        hireImage = hireFillObject.GetComponent<Image>();
        statImage = statFillObject.GetComponent<Image>();
        reviveImage = reviveFillObject.GetComponent<Image>();
        messageCanvas = messageObject.GetComponent<Canvas>();
        instructionCanvas = instructionObject.GetComponent<Canvas>();
        levelCanvas = levelObject.GetComponent<Canvas>();
        reviveCanvas = reviveObject.GetComponent<Canvas>();
        statCanvas = statObject.GetComponent<Canvas>();
        menuCanvas = menuObject.GetComponent<Canvas>();
        endGameCanvas = endGameObject.GetComponent<Canvas>();
        introductionCanvas = introductionObject.GetComponent<Canvas>();
        watchAdCanvas = watchAdObject.GetComponent<Canvas>();
        donateCanvas = donateObject.GetComponent<Canvas>();
        groupTransform = arrowGroup.GetComponent<RectTransform>();
        singleTransform = arrowSingle.GetComponent<RectTransform>();
        // Find Components
        player = GameObject.FindWithTag("Player");
        playerStats = GetComponent<PlayerStats>();
        playerController = player.GetComponent<PlayerController>();
        leader = playerController.leader;
        leaderController = leader.GetComponent<HireController>();
        timeController = Camera.main.GetComponent<TimeController>();
        localizationManager = GameObject.FindWithTag("Manager");
        textManager = localizationManager.GetComponent<TextManager>();
        sound = Camera.main.GetComponent<SoundController>();
        // Disable Messages at first
        messageCanvas.enabled = false;
        instructionCanvas.enabled = false;
        levelCanvas.enabled = false;
        reviveCanvas.enabled = false;
        statCanvas.enabled = false;
        menuCanvas.enabled = false;
        endGameCanvas.enabled = false;
        introductionCanvas.enabled = false;
        watchAdCanvas.enabled = false;
        donateCanvas.enabled = false;
        arrowGroup.SetActive(false);
        arrowSingle.SetActive(false);
        // Disable Buttons at first
        DisableHire();
    }

    // Choose font by language and show the logo
    public virtual void Start()
    {
        // Only the message, level and instruction texts change font; the match is the exact string
        // "CN", and any other value gets the English font.
        if (textManager.decidedLanguage == "CN")
        {
            messageText.font = cnFont;
            levelText.font = cnFont;
            instructionText.font = cnFont;
        }
        else
        {
            messageText.font = enFont;
            levelText.font = enFont;
            instructionText.font = enFont;
        }
        // Sets the "Ready" bool on the logo's Animator.
        logoAnim.SetBool("Ready", true);
    }

    // Button Update
    public void DisableButton(Button button)
    {
        // ColorBlock is a struct, so it has to be copied, edited and assigned back; editing
        // button.colors.normalColor in place will not compile.
        ColorBlock colors = button.colors;
        colors.normalColor = disabledColor;
        colors.highlightedColor = disabledColor;
        button.colors = colors;
    }
    /// <summary>
    /// Same copy-edit-assign pattern as DisableButton, with the white tint.
    /// </summary>
    public void NormalButton(Button button)
    {

        ColorBlock colors = button.colors;
        colors.normalColor = normalColor;
        colors.highlightedColor = normalColor;
        button.colors = colors;
    }
    /// <summary>
    /// Same pattern, with the blue tint.
    /// </summary>
    public void ActivateButton(Button button)
    {
        ColorBlock colors = button.colors;
        colors.normalColor = activatedColor;
        colors.highlightedColor = activatedColor;
        button.colors = colors;
    }

    // Enable or Disable Buttons
    public void EnableHire()
    {
        // Enable the maximum is 5
        if (leaderController.hireList01 < 5) NormalButton(hireButton01);
        else DisableButton(hireButton01);

        // Each list is checked on its own: a count of 4 leaves the button white, while 5 or more
        // greys it.
        if (leaderController.hireList02 < 5) NormalButton(hireButton02);
        else DisableButton(hireButton02);

        if (leaderController.hireList03 < 5) NormalButton(hireButton03);
        else DisableButton(hireButton03);
    }
    public void DisableHire()
    {
        // Greys all three buttons whatever their counts are.
        foreach (Button hireButton in hireButtons) DisableButton(hireButton);
    }

    // Buffful Message
    public virtual IEnumerator RewardSuccess(int mode)
    {
        // Play resumes first, even when mode is neither 1 nor 2 and nothing else happens.
        timeController.Pause(false);
        if (mode == 1)
        {
            // Random buff
            watchAdCanvas.enabled = false;
            // The coin button is hidden along with the ad popup.
            HideExtraPoint();
            yield return new WaitForSeconds(1);
            sound.EventBuff();
            // Random.value lies in [0, 1], so each buff gets about a third: 0.2 gives heal (1),
            // 0.5 gives regen (2) and 0.9 gives avoid (3).
            float buffMode = UnityEngine.Random.value;
            if (buffMode < 0.33f)
            {
                StartCoroutine(ShowMessage("buff heal"));
                playerController.Buff(1);
            }
            else if (buffMode < 0.67f)
            {
                StartCoroutine(ShowMessage("buff regen"));
                playerController.Buff(2);
            }
            else
            {
                StartCoroutine(ShowMessage("buff avoid"));
                playerController.Buff(3);
            }
        }
        else if (mode == 2)
        {
            // Revive
            reviveCanvas.enabled = false;
            // The revive popup closes at once, and the player is revived one second later.
            yield return new WaitForSeconds(1);
            sound.EventBuff();
            StartCoroutine(ShowMessage("You recovered!"));
            playerController.ApplyRevive(false);
        }
    }
    public virtual void RewardReady()
    {
        // Pauses play; RewardSuccess and RewardFail are the calls here that resume it.
        timeController.Pause(true);
    }

    // Ads have been failed
    public virtual void RewardFail()
    {
        timeController.Pause(false);
        StartCoroutine(ShowMessage("reward fail"));
    }

    // Pop Up Message (duration)
    public virtual IEnumerator ShowMessage(string message)
    {
        // The argument is a TextManager key, not display text. If a second message starts within 4
        // seconds, it replaces the text, but the first coroutine still hides the canvas on its own
        // timer, so the later message can show for less than 4 seconds.
        messageText.text = textManager.RequestText(message);
        messageCanvas.enabled = true;
        yield return new WaitForSeconds(4);
        messageCanvas.enabled = false;
    }

    // Show Coin Button
    public virtual void ShowExtraPoint()
    {
        // The coin button is toggled as a whole GameObject; RewardSuccess mode 1 also hides it.
        extraPoint.SetActive(true);
    }
    public virtual void HideExtraPoint()
    {
        extraPoint.SetActive(false);
    }

    // Instruction
    public virtual void ShowInstruction(int type)
    {
        // Types 1, 2 and 4 move the group arrow and type 3 moves the single arrow, changing only
        // the local x so y and z stay put. An arrow shown by an earlier call stays active, and any
        // other type shows the canvas with its old text.
        if (type == 1)
        {
            instructionText.text = textManager.RequestText("instruction 01");
            int xPosition = 0;
            Vector3 instructionPosition = groupTransform.localPosition;
            instructionPosition.x = xPosition;
            groupTransform.localPosition = instructionPosition;
            arrowGroup.SetActive(true);
        }
        else if (type == 2)
        {
            instructionText.text = textManager.RequestText("instruction 02");
            int xPosition = -480;
            Vector3 instructionPosition = groupTransform.localPosition;
            instructionPosition.x = xPosition;
            groupTransform.localPosition = instructionPosition;
            arrowGroup.SetActive(true);
        }
        else if (type == 3)
        {
            instructionText.text = textManager.RequestText("instruction 03");
            int xPosition = 735;
            Vector3 instructionPosition = singleTransform.localPosition;
            instructionPosition.x = xPosition;
            singleTransform.localPosition = instructionPosition;
            arrowSingle.SetActive(true);
        }
        else if (type == 4)
        {
            instructionText.text = textManager.RequestText("instruction 04");
            int xPosition = 0;
            Vector3 instructionPosition = groupTransform.localPosition;
            instructionPosition.x = xPosition;
            groupTransform.localPosition = instructionPosition;
            arrowGroup.SetActive(true);
        }
        instructionCanvas.enabled = true;
    }
    public virtual void HideInstruction()
    {
        // Hides both arrows whichever one was shown.
        instructionCanvas.enabled = false;
        arrowGroup.SetActive(false);
        arrowSingle.SetActive(false);
    }

    // End Game
    public virtual void EndGame()
    {
        // Shows the end screen and pauses; nothing in this class resumes play afterwards.
        endGameCanvas.enabled = true;
        timeController.Pause(true);
    }
    // Introduction
    public virtual void Introduction()
    {
        // Shown only while progress is exactly 0, so any later progress skips it without pausing.
        if (playerStats.progress != 0) return;
        timeController.Pause(true);
        introductionCanvas.enabled = true;
    }

    // Level and round banner (ID 100 and above is the Hidden Level)
    public virtual IEnumerator ShowLevel(EnemySpawner spawner)
    {
        // For spawnerID 3 and round 2 the text is the level prefix, "3", the level suffix, the
        // round prefix, "2" and the round suffix. IDs of 100 or more use the "Hidden Level" text
        // instead and show no ID.
        if (spawner.spawnerID < 100) levelText.text = textManager.RequestText("level prefix") + spawner.spawnerID + textManager.RequestText("level suffix") 
            + textManager.RequestText("round prefix") + spawner.round + textManager.RequestText("round suffix");
        else levelText.text = textManager.RequestText("Hidden Level") + textManager.RequestText("round prefix") + spawner.round + textManager.RequestText("round suffix");
        levelCanvas.enabled = true;
        // ShowLevelComplete uses the same canvas and text, so whichever call runs last decides
        // what is shown.
        yield return new WaitForSeconds(2);
        levelCanvas.enabled = false;
    }
    public virtual IEnumerator ShowLevelComplete()
    {
        levelText.text = textManager.RequestText("Level Cleared");
        levelCanvas.enabled = true;
        yield return new WaitForSeconds(2);
        levelCanvas.enabled = false;
    }

    // A Canvas: Revive Option
    public virtual void ShowReviveMenu()
    {
        // RewardSuccess mode 2 hides this canvas again.
        reviveCanvas.enabled = true;
    }

    // Stat Points
    public virtual IEnumerator StatRefill()
    {
        // The bar rises 2 per second, filling in about half a second; Image clamps fillAmount to
        // [0, 1], so the loop stops at exactly 1.
        statImage.fillAmount = 0;
        while (statImage.fillAmount < 1)
        {
            statImage.fillAmount += Time.deltaTime * 2;
            yield return null;
        }
        UpdateStatButton();
    }
    public virtual IEnumerator StatUnfill()
    {
        // Drains from its current value to 0 at the same speed, then snaps back to full before the
        // count is refreshed.
        while (statImage.fillAmount > 0)
        {
            statImage.fillAmount -= Time.deltaTime * 2;
            yield return null;
        }
        statImage.fillAmount = 1;
        UpdateStatButton();
    }

    // Update Number Texts
    public virtual void UpdateStatButton()
    {
        // Shows the player's unspent stat points.
        statText.text = playerController.statPoint.ToString();
    }
    public virtual void UpdateHireButton()
    {
        // hireSlot is floored before display, so hireNumber 3 with hireSlot 4.7 shows "3/4".
        hireText.text = leaderController.hireNumber.ToString() + "/" + Mathf.Floor(leaderController.hireSlot);
        hireText01.text = leaderController.hireList01.ToString();
        hireText02.text = leaderController.hireList02.ToString();
        hireText03.text = leaderController.hireList03.ToString();
    }

    // Update All UI
    public virtual void UpdateInfo()
    {
        // The interval is reset first, so Update waits a quarter second before the next refresh.
        updateInterval = 0.25f;

        // Basic Status
        hpText.text = playerController.life.ToString("0") + "/" + playerController.maxLife.ToString();
        // Current values use the "0" format, so 42.6 shows as "43"; the maximums print as they
        // are.
        mpText.text = playerController.mana.ToString("0") + "/" + playerController.maxMana.ToString();
        
        // Hire Cool Down
        hireCoolDown = leaderController.currentInterval - leaderController.hireCoolDown;
        // For example, currentInterval 10 and hireCoolDown 4 give 6, and the next line sets the
        // fill to 0.6.
        if (hireCoolDown < 0) hireCoolDown = 0;
        // With an interval of 0 the division is skipped and the bar keeps its last fill.
        if (leaderController.currentInterval != 0) hireImage.fillAmount = hireCoolDown / leaderController.currentInterval;

        // Revive Cool Down
        reviveImage.fillAmount = leaderController.reviveCoolDown / 30;
        // The revive bar above counts 30 as full, so 15 fills it halfway; the health and mana bars
        // are current over maximum.
        healthImage.fillAmount = playerController.life / playerController.maxLife;
        manaImage.fillAmount = playerController.mana / playerController.maxMana;
    }
    /// <summary>
    /// Counts down each frame; once the value reaches 0 or below, UpdateInfo runs and resets it to
    /// 0.25, so the HUD refreshes about four times a second rather than every frame.
    /// </summary>
    public virtual void Update()
    {
        // Interval
        if (updateInterval > 0) updateInterval -= Time.deltaTime;
        else UpdateInfo();
    }
}
