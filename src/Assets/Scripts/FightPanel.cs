/*
 * Drives the battle HUD and its end-of-level screens through static wrappers over the one instance
 * set in Awake; most wrappers do nothing when there is no instance. Reset refreshes the level
 * label, progress bars, coin text, skill and turret icons at level start. Wave and boss banners
 * and the win and lose panels run as timed coroutines, and win and lose buttons are ignored until
 * their show coroutine finishes. Upgrades pause the game and ask through Dialog. BackToMain hides
 * this panel by animation, then shows the main panel and plays main music.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class FightPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static wrappers act on whichever FightPanel woke last.
    /// </summary>
    private static FightPanel instance;

    public Slider PlayerProgress;
    public Slider EnemyProgress;
    public Text LevelText;

    public Text WaveText;
    public Transform Ready;
    public Transform Fight;
    public Transform BossApear;

    public AudioSource ReadySound;
    public AudioSource FightSound;

    public CoinRoller CoinRoller;

    public Transform WinPanel;
    public Transform Star1Light;
    public Transform Star2Light;
    public Transform Star3Light;
    public Text WinText;
    public AudioSource Star1Sound;
    public AudioSource Star2Sound;
    public AudioSource Star3Sound;

    public Transform LosePanel;
    public Transform LoseBoss;
    public Text LoseText;

    public Transform PausePanel;

    public AudioSource WinSound;
    public AudioSource LoseSound;

    public SkillIcon[] Skills;
    public TurretIcon[] Turrets;

    public Transform DoubleCoinEffect;

    public Transform[] SkillText;
    public Transform HintTr;
    public Text Hint;

    public ChapterSelect SelectionPanel;
    public Transform MainPanel;
    public Transform FightPanelTr;
    public Animator FightPanelAnim;

    public Transform UnderAttack;

    public Transform TbPanel;
    public Image TbSprite;
    public Text TbDesc;
    public Text TbPrice;

    public Transform UpgradeBtn;

    public Text CostTime;

    /// <summary>
    /// Gate the win and lose buttons: false while the panel is still animating, true once its show
    /// coroutine has finished.
    /// </summary>
    private bool winShowDone = false;
    private bool loseShowDone = false;
    /// <summary>
    /// Boss model borrowed from GameManager for the lose panel; CloseLose gives it back and clears
    /// this field.
    /// </summary>
    private Transform loseBoss;

    /// <summary>
    /// Stored by ShowToturialBuyResult and run when the tutorial buy panel closes, whether by
    /// buying or by closing.
    /// </summary>
    private Action tutorialBuyShowDone;

    public static FightPanel Instance { get { return instance; } }
    void Awake()
    {
        instance = this;
    }

    public static void Reset()
    {
        if (instance == null)
            return;
        instance.ResetState();
    }

    /// <summary>
    /// With no instance the done callback still runs at once, so callers waiting on it still
    /// proceed.
    /// </summary>
    public static void ShowWaveStartAnim(int wave, string text, Action done)
    {
        if (instance == null)
        {
            if (done != null)
                done();
            return;
        }
        instance.StartCoroutine(instance.WaveStartAnim(wave, text, done));
    }

    public static void UpdateEnemyProgress(float progress)
    {
        instance.EnemyProgress.value = progress;
    }

    public static void UpdatePlayerProgress(float progress)
    {
        instance.PlayerProgress.value = progress;
    }

    public static void UpdateCoin()
    {
        if (instance == null)
            return;
        instance.CoinRoller.StartRoll();
    }

    public static void ShowWin(int star, float cost)
    {
        if (instance == null)
            return;
        instance.StartCoroutine(instance.ShowWinPanel(star, cost));
    }

    public static void ShowLose()
    {
        if (instance == null)
            return;
        instance.StartCoroutine(instance.ShowLosePanel());
    }

    public static void ShowDoubleCoinEffect()
    {
        if (instance == null)
            return;
        instance.DoubleCoinEffect.gameObject.SetActive(true);
    }

    public static void HideDoubleCoinEffect()
    {
        if (instance == null)
            return;
        instance.DoubleCoinEffect.gameObject.SetActive(false);
    }

    public static void ShowSkillText(int id)
    {
    }

    public static void CdTurretSwitch()
    {
        if (instance == null)
            return;
        for (int i = 0; i < instance.Turrets.Length; i++)
            instance.Turrets[i].Cd();
    }

    public static void ShowHint(string hint)
    {
        if (instance == null)
            return;
        // Turning the hint off and on again makes its object go through enabling anew even if it
        // was already showing.
        instance.HintTr.gameObject.SetActive(false);
        instance.Hint.text = hint;
        instance.HintTr.gameObject.SetActive(true);
    }

    public static void DeselectAllTurrets()
    {
        if (instance == null)
            return;
        for (int i = 0; i < instance.Turrets.Length; i++)
            instance.Turrets[i].Deselect();
    }

    public static void SpawnBossApear()
    {
        if (instance == null)
            return;
        instance.StartCoroutine(instance.BossApearAnim());
    }

    public static void ShowUnderAttack()
    {
        if (instance == null)
            return;
        instance.UnderAttack.gameObject.SetActive(true);
    }

    public static void HideUnderAttack()
    {
        if (instance == null)
            return;
        instance.UnderAttack.gameObject.SetActive(false);
    }

    public static void BackToMainNow()
    {
        if (instance == null)
            return;
        instance.StartCoroutine(instance.BackToMain());
    }

    public static void ShowToturialBuy(Action done)
    {
        if (instance == null)
            return;
        instance.StartCoroutine(instance.ShowExpTurret(done));
    }

    public static void ShowToturialBuyResult(Action done)
    {
        if (instance == null)
            return;
        instance.tutorialBuyShowDone = done;
        instance.ShowTutorialBuyPanel();
    }

    public static void ShowExpSkill(Action done)
    {
        if (instance == null)
            return;
        instance.StartCoroutine(instance.ShowExpSkillRotine( done ));
    }

    /// <summary>
    /// The button shows only for a turret at level 1 or 2, outside first play, whose next level
    /// unlocks at or below the saved current level; e.g. level 2 with a next-level unlock chapter
    /// of 5 needs current level 5 or more.
    /// </summary>
    public static void ShowUpgradeBtn()
    {
        if (instance == null)
            return;
        var id = TurretManager.GetCurrentTurretId();
        var level = DataManager.GetTurretLevel(id);
        var canUpgrade = false;
        if (level < 3)
        {
            var unlockChapter = TurretData.GetUnlockChapter((TurretType)id, level + 1);
            canUpgrade = unlockChapter <= DataManager.GetCurrentLevel();
        }
        
        instance.UpgradeBtn.gameObject.SetActive(level < 3 && level > 0 && !DataManager.GetFirstPlay() && canUpgrade);
    }

    /// <summary>
    /// Fills the fourth skill slot, index 3, with the tutorial skill for this level at level 1,
    /// then waits 1.5 seconds before calling done.
    /// </summary>
    IEnumerator ShowExpSkillRotine(Action done)
    {
        var id = TutorialBuyData.GetExpSkillId(GameManager.GetCurrentLevel());
        Skills[3].SetById(id, 1);
        Skills[3].gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        if (done != null)
            done();
    }

    IEnumerator ShowExpTurret(Action done)
    {
        var id = TutorialBuyData.GetTurret(GameManager.GetCurrentLevel());
        Turrets[3].SetById(id, 1, false);
        Turrets[3].gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        if (done != null)
            done();
    }

    IEnumerator HideSkillText(int id)
    {
        yield return new WaitForSeconds(2);
        instance.SkillText[id].gameObject.SetActive(false);
    }

    #region Event

    public void OnShowRankPanel()
    {
        RankPanel.Open();
    }

    public void OnWinNext()
    {
        if (!winShowDone)
            return;
        // With no level after this one, Next behaves like Back; OnWinBack passes its own
        // winShowDone check because this method already did.
        if (GameManager.GetCurrentLevel() + 1 > DataManager.MAX_LEVEL)
        {
            OnWinBack();
            return;
        }
        CloseWin();
        // Running the coroutine on GameManager keeps it alive regardless of whether this panel's
        // object stays active.
        GameManager.Instance.StartCoroutine(GameManager.Instance.StartLevel(GameManager.GetCurrentLevel() + 1));
    }

    public void OnWinReplay()
    {
        if (!winShowDone)
            return;
        CloseWin();
        GameManager.Replay();
    }

    public void OnWinBack()
    {
        if (!winShowDone)
            return;
        CloseWin();
        StartCoroutine( BackToMain() );
    }

    /// <summary>
    /// Turning the star lights off here means the next ShowWinPanel starts with all three dark and
    /// lights only as many as are earned.
    /// </summary>
    void CloseWin()
    {
        Star1Light.gameObject.SetActive(false);
        Star2Light.gameObject.SetActive(false);
        Star3Light.gameObject.SetActive(false);
        WinPanel.gameObject.SetActive(false);
    }

    public void OnLoseReplay()
    {
        if (!loseShowDone)
            return;
        CloseLose();
        GameManager.Replay();
    }

    public void OnLoseBack()
    {
        if (!loseShowDone)
            return;
        CloseLose();
        StartCoroutine(BackToMain());
    }

    /// <summary>
    /// Closes both end panels itself, so the pause-home and BackToMainNow paths clear them too. It
    /// waits 0.6 seconds for the Hide animation and clears Hide before deactivating, so the bool is
    /// false when the panel is next shown.
    /// </summary>
    IEnumerator BackToMain()
    {
        CloseWin();
        CloseLose();
        FightPanelAnim.SetBool("Hide", true);
        yield return new WaitForSeconds(0.6f);
        SelectionPanel.Refresh();
        FightPanelAnim.SetBool("Hide", false);
        FightPanelTr.gameObject.SetActive(false);
        MainPanel.gameObject.SetActive(true);
        BgmManager.Instance.PlayMain();
    }

    void CloseLose()
    {
        // Only when a boss was lent to the lose panel is it returned and GameManager.DespawnAll
        // called; loseBoss is cleared so a second close does neither again.
        if (loseBoss != null)
        {
            GameManager.DespawnUIBoss(loseBoss);
            GameManager.Instance.DespawnAll();
            loseBoss = null;
        }
        LosePanel.gameObject.SetActive(false);
    }

    public void OnPauseBtnClick()
    {
        // Ignored unless GameManager reports the game as playing.
        if (!GameManager.IsGamePlaying())
            return;
        PausePanel.gameObject.SetActive( true );
        GameManager.Pause();
    }

    public void OnOpenShop()
    {
        if (!GameManager.IsGamePlaying())
            return;
        PausePanel.gameObject.SetActive(true);
        GameManager.Pause();
        ShopPanel.Open();
    }

    public void OnPauseContinue()
    {
        PausePanel.gameObject.SetActive(false);
        GameManager.Resume();
    }

    public void OnReplay()
    {
        PausePanel.gameObject.SetActive(false);
        GameManager.Replay();
    }

    public void OnPauseHome()
    {
        PausePanel.gameObject.SetActive(false);
        GameManager.EndLevelNow();
        GameManager.Resume();
        StartCoroutine(BackToMain());
    }

    /// <summary>
    /// Level 3 is the cap and returns early. Cost is for level + 1. A level-0 turret shows the
    /// level-1 description; levels 1 and 2 show current and next, e.g. level 1 gives "Current,
    /// desc1" then "Next, desc2". The game is paused first, and every answer resumes it except
    /// accepting the top-up offer, which leaves the pause panel and shop open.
    /// </summary>
    public void OnUpgradeTurret()
    {
        if (!GameManager.IsGamePlaying())
            return;
        var id = TurretManager.GetCurrentTurretId();
        var level = DataManager.GetTurretLevel(id);
        if (level == 3)
            return;

        GameManager.Pause();

        var cost = TurretData.GetCost((TurretType)id, level + 1);
        var desc = TurretData.GetDesc((TurretType)id, level == 0 ? level + 1 : level).Trim();
        if (level > 0 && level < 3)
        {
            desc = string.Format("Current，{0}\nNext，{1}", desc, TurretData.GetDesc((TurretType) id, level + 1).Trim());
        }
        var msg =
            string.Format(
                "Are you sure to spend <color=yellow>{0}</color> coins to upgrade turret <color=yellow>{1}</color>?\n\n{2}", cost,
                TurretData.GetName((TurretType)id, level), desc);
        Dialog.Instance.OpenConfirm(msg, (b, o) =>
        {
            if (b)
            {
                // The balance is checked only after the player accepts, against the coin count at
                // that moment.
                if (cost > DataManager.GetCoin())
                {
                    Dialog.Instance.OpenConfirm("Insufficient coin, do you want to top up now?", (b1, o1) =>
                    {
                        if (b1)
                        {
                            PausePanel.gameObject.SetActive(true);
                            GameManager.Pause();
                            ShopPanel.Open();
                        }
                        else
                        {
                            GameManager.Resume();
                        }
                    }, null);
                }
                else
                {
                    TurretManager.UpgradeCurrentSelectedTurret(cost);
                    // Icons are rebuilt with ignoreDefault true after the upgrade is bought.
                    SetTurrets(true);
                    GameManager.Resume();
                }
            }
            else
            {
                GameManager.Resume();
            }
        }, null);
    }
    #endregion

    #region local


    /// <summary>
    /// Wave 0 shows the text for 1 second, then Ready and Fight for 1 second each with their
    /// sounds, 3 seconds before done; any other wave calls done after the 1-second text.
    /// </summary>
    IEnumerator WaveStartAnim(int wave, string text, Action done)
    {
        WaveText.text = text;
        WaveText.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.0f);
        WaveText.gameObject.SetActive(false);
        if (wave != 0)
        {
            if (done != null)
                done();
            yield break;
        }

        Ready.gameObject.SetActive(true);
        AudioManager.SpawnFx(ReadySound);
        yield return new WaitForSeconds(1.0f);
        Ready.gameObject.SetActive(false);

        Fight.gameObject.SetActive(true);
        AudioManager.SpawnFx(FightSound);
        yield return new WaitForSeconds(1.0f);
        Fight.gameObject.SetActive(false);

        if (done != null)
            done();
    }

    IEnumerator BossApearAnim()
    {
        // BossApear may be unassigned; then the coroutine ends at once.
        if (BossApear == null)
            yield break;
        BossApear.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        BossApear.gameObject.SetActive(false);
    }

    void ResetState()
    {
        // First play shows the tutorial's level label; otherwise the current level number.
        LevelText.text = DataManager.GetFirstPlay() ? TutorialManager.GetLevelText() : GameManager.GetCurrentLevel().ToString();
        PlayerProgress.value = 1;
        EnemyProgress.value = 1;
        CoinRoller.GetStarted();

        SetSkills();
        SetTurrets();

        ResetUIText();

        TbPanel.gameObject.SetActive(false);

    }

    void ResetUIText()
    {
        for (int i = 0; i < SkillText.Length; i++)
        {
            // Empty entries in SkillText are skipped.
            if (SkillText[i] != null)
            {
                SkillText[i].gameObject.SetActive(false);
            }
        }

        UnderAttack.gameObject.SetActive(false);
        WaveText.gameObject.SetActive(false);
        Ready.gameObject.SetActive(false);
        Fight.gameObject.SetActive(false);
        HintTr.gameObject.SetActive(false);
    }

    /// <summary>
    /// Timeline: 2-second delay, panel and win sound, 1 second, star 1, 0.5 seconds, then star 2 if
    /// star is 2 or more and, after 0.5 seconds more, star 3 if star is 3. The buttons unlock after
    /// 3.5 seconds for one star and 4 seconds for two or three.
    /// </summary>
    IEnumerator ShowWinPanel(int star, float cost)
    {
        yield return new WaitForSeconds(2f);
        winShowDone = false;
        WinText.text = GetWinText(star);
        CostTime.text = RankItem.FormatCountdown(cost * 1000);
        WinPanel.gameObject.SetActive(true);
        AudioManager.SpawnFx(WinSound);
        yield return new WaitForSeconds(1);
        Star1Light.gameObject.SetActive(true);
        AudioManager.SpawnFx(Star1Sound);
        yield return new WaitForSeconds(0.5f);
        if (star >= 2)
        {
            Star2Light.gameObject.SetActive(true);
            AudioManager.SpawnFx(Star2Sound);
            yield return new WaitForSeconds(0.5f);
            if (star == 3)
            {
                Star3Light.gameObject.SetActive(true);
                AudioManager.SpawnFx(Star3Sound);
            }
        }
        winShowDone = true;
    }

    /// <summary>
    /// After 2 seconds the lose panel opens with a boss model from GameManager, moved recursively
    /// onto the UI layer and placed at the LoseBoss anchor. One second later it laughs and the
    /// buttons unlock; if no boss is returned, the panel still opens and the buttons unlock after
    /// the same 3 seconds.
    /// </summary>
    IEnumerator ShowLosePanel()
    {
        yield return new WaitForSeconds(2f);
        loseShowDone = false;
        LoseText.text = GetLoseText();
        loseBoss = GameManager.SpawnUIBoss();
        LosePanel.gameObject.SetActive(true);
        AudioManager.SpawnFx(LoseSound);
        if (loseBoss != null)
        {
            loseBoss.gameObject.SetActive(true);
            loseBoss.SetLayerRecursive(LayerMask.NameToLayer("UI"));
            loseBoss.parent = LoseBoss;
            loseBoss.localPosition = Vector3.zero;
            loseBoss.localRotation = Quaternion.identity;
        }
        yield return new WaitForSeconds(1);
        if (loseBoss != null)
        {
            loseBoss.GetComponent<EnemyController>().Laugh();
        }
        loseShowDone = true;
    }

    string GetWinText(int star)
    {
        switch (star)
        {
            case 1:
                return "Congratulation, more Hp you left, more star you will get.";
            case 2:
                return "Great. Collocation of turrets and skills will make your life more easier.";
            case 3:
                return "Wonderful. You get three stars~";
        } 
        // Star counts other than 1, 2 or 3 give an empty message.
        return string.Empty;
    }

    string GetLoseText()
    {
        return "Collocation of turrets and skills will make your life more easier";
    }

    void SetSkills()
    {
        foreach (var s in Skills)
        {
            s.Reset();
        }
    }

    /// <summary>
    /// ResetState passes the default false and the upgrade path passes true to each
    /// TurretIcon.Reset.
    /// </summary>
    void SetTurrets( bool ignoreDefault = false )
    {
        foreach (var turret in Turrets)
        {
            turret.Reset(ignoreDefault);
        }
    }

    void ShowTutorialBuyPanel()
    {
        // The panel shows the level-1 sprite of the tutorial turret for this level, with fixed
        // description and price text.
        var id = TutorialBuyData.GetTurret(GameManager.GetCurrentLevel());
        TbSprite.sprite = TurretManager.GetSprite(id, 1);
        var desc = string.Format("Buy coins to enhance your turrets and skills.\n<color=yellow>{0} coins</color> requires just ${1}", 600000, 2);
        TbDesc.text = desc;
        var price = string.Format("Original ${0}\n<color=yellow>Now ${1}</color>", 3,2);
        TbPrice.text = price;
        TbPanel.gameObject.SetActive(true);
          
    }

    public void OnBuyExpTurret()
    {
        SdkManager.Instance.Pay("product5");
        // The panel closes and the tutorial callback runs straight after Pay returns.
        OnCloseTutorialBuyPanel();
    }

    public void OnCloseTutorialBuyPanel()
    {
        TbPanel.gameObject.SetActive(false);
        if (tutorialBuyShowDone != null)
            tutorialBuyShowDone();
    }

    #endregion
}
