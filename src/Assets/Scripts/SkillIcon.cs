/*
 * Runs one in-battle skill slot. It loads the skill for its Index from tutorial or saved data,
 * then fires it on a click or on a drag aimed at the ground, charging coins and starting a
 * cooldown. Every handler first checks that play is running, no cooldown is active, a skill is
 * assigned and unlocked, and the skill uses that trigger. Drag aiming shares SkillManager's
 * indicator and IsDragging flag. Each Reset grants one free use, after which the price rises. The
 * slot with Index 3 is free and is hidden by Reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillIcon : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
    public int Index;
    public Image Icon;
    public Image Frame;
    public Image CdMask;
    public Transform CostTr;
    public Text Cost;
    public Text Level;
    public Transform Click;
    public Transform Drag;

    public int id = -1;
    public int level = -1;

    /// <summary>
    /// True while the Cding coroutine runs; it blocks every trigger.
    /// </summary>
    private bool cding = false;
    private Transform indicator;
    /// <summary>
    /// Uses since the last Reset; 0 means the next use is free.
    /// </summary>
    private int useCount = 0;
    private int baseCost;
    private int costGrowth;

    public void OnPointerClick(PointerEventData eventData) {
        if (!GameManager.IsGamePlaying()) {
            return;
        }
        if (cding) {
            return;
        }
        if (id == -1 || level <= 0) {
            return;
        }
        if (!IsClickTrigger(id)) {
            return;
        }
        if (!EnoughCoin()) {
            return;
        }
        SkillManager.StartSkill(id, level, Vector3.zero, Quaternion.identity, null);
        StartCoroutine("Cding");
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if (!GameManager.IsGamePlaying()) {
            return;
        }
        if (cding) {
            return;
        }
        if (id == -1 || level <= 0) {
            return;
        }
        if (!IsDragTrigger(id)) {
            return;
        }
        indicator = SkillManager.GetSkillIndicator(id);
        if (indicator == null) {
            return;
        }
        // Skill 5 places a wall and only one may stand at a time, so the drag is refused while one
        // exists.
        if (id == 5 && GameManager.GetWall() != null) {
            FightPanel.ShowHint("There can only be one wall at the same time.");
            return;
        }
        indicator.gameObject.SetActive(true);
        indicator.position = SkillManager.ClampIndicatorPos(id, indicator.position);
        SkillManager.Instance.IsDragging = true;
    }

    public void OnDrag(PointerEventData eventData) {
        if (!GameManager.IsGamePlaying()) {
            return;
        }
        if (cding) {
            return;
        }
        if (id == -1 || level <= 0) {
            return;
        }
        if (!IsDragTrigger(id)) {
            return;
        }
        if (indicator == null) {
            return;
        }
        if (id == 5 && GameManager.GetWall() != null) {
            return;
        }

        // While the pointer is over UI the indicator is hidden; otherwise it follows a raycast
        // onto the Ground layer up to 100 units away, clamped by SkillManager.
        if (EventSystem.current.IsPointerOverGameObject()) {
            indicator.gameObject.SetActive(false);
        } else {
            indicator.gameObject.SetActive(true);
            Ray ray = Camera.main.ScreenPointToRay(eventData.position);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100f, LayerMask.GetMask("Ground"))) {
                indicator.position = SkillManager.ClampIndicatorPos(id, hit.point);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        // Started before any early return so the drag flag is cleared in every case, one frame
        // after the drag ends.
        StartCoroutine(ResetDragging());
        if (!GameManager.IsGamePlaying()) {
            return;
        }
        if (cding) {
            return;
        }
        if (id == -1 || level <= 0) {
            return;
        }
        if (!IsDragTrigger(id)) {
            return;
        }
        if (indicator == null) {
            return;
        }
        if (id == 5 && GameManager.GetWall() != null) {
            return;
        }

        indicator.gameObject.SetActive(false);
        // Releasing over UI cancels the drag without charging coins or starting the cooldown.
        if (!EventSystem.current.IsPointerOverGameObject()) {
            if (id == 5) {
                if (!EnoughCoin()) {
                    return;
                }
                SkillManager.StartSkill(id, level, indicator.position, Quaternion.identity, null);
            } else {
                // Other drag skills need at least one enemy under the indicator, checked before
                // coins are taken so a miss costs nothing.
                List<EnemyController> enemies = indicator.GetComponent<IndicatorOverlap>().GetHitEnemies();
                if (enemies == null || enemies.Count == 0) {
                    return;
                }
                if (!EnoughCoin()) {
                    return;
                }
                SkillManager.StartSkill(id, level, indicator.position, Quaternion.identity, enemies);
            }
            StartCoroutine("Cding");
        }
    }

    private bool EnoughCoin() {
        if (Index == 3) {
            return true;
        }
        if (useCount == 0) {
            UseTimeIncrease();
            return true;
        }
        // Example with baseCost 100 and costGrowth 50: the first use is free, the second costs 100
        // and the third costs 150.
        int cost = (baseCost + (useCount - 1) * costGrowth);
        if (cost > DataManager.GetCoin()) {
            // Pauses the fight before asking whether to open the shop; no coins are taken and the
            // skill does not fire.
            FightPanel.Instance.OnPauseBtnClick();
            Dialog.Instance.OpenConfirm("Insufficient coin, do you want to top up now?", (b, o) => {
                if (b == true) {
                    ShopPanel.Open();
                } 
            }, null);
            return false;
        }
        DataManager.AddCoin(-cost);
        UseTimeIncrease();
        return true;
    }

    private void UseTimeIncrease() {
        if (Index == 3) {
            return;
        }
        useCount++;
        // Shows the price of the next use; with the numbers above, it shows 100 after the free
        // use.
        Cost.text = (baseCost + (useCount - 1) * costGrowth).ToString();
    }

    private IEnumerator ResetDragging() {
        yield return null;
        SkillManager.Instance.IsDragging = false;
    }

    public void Reset() {
        useCount = 0;
        cding = false;
        StopCoroutine("Cding");
        if (Index == 3) {
            gameObject.SetActive(false);
            return;
        }

        List<int> skills = DataManager.GetFirstPlay() ? TutorialManager.GetSelectedSkills() : DataManager.GetSelectedSkills();
        // A slot past the end of the list keeps id and level at -1 and shows as disabled.
        id = level = -1;
        if (skills.Count > Index) {
            id = skills[Index];
            level = DataManager.GetFirstPlay() ? TutorialManager.GetSkillLevel() : DataManager.GetSkillLevel(id);
        }
        SetById(id, level);
    }

	public void SetById(int skillId, int skillLevel) {
		id = skillId;
		level = skillLevel;
		Icon.enabled = id != -1 && level > 0;
        Frame.sprite = id != -1 && level > 0 ? SkillManager.Instance.SkillFrameSprite : SkillManager.Instance.DisableSprite;
		Click.gameObject.SetActive(id != -1 && IsClickTrigger(id));
		Drag.gameObject.SetActive(id != -1 && IsDragTrigger(id));
		Level.text = level.ToString();
		Level.gameObject.SetActive(id != -1 && level > 0);
		if (id != -1 && level > 0) {
			CostTr.gameObject.SetActive(true);
			Icon.sprite = SkillManager.GetSprite(id);
			baseCost = SkillData.GetBaseCostById(id, level);
			costGrowth = SkillData.GetCostGrowthById(id, level);
			// Matches the free first use granted by EnoughCoin.
			Cost.text = "Free";
		} else {
			CostTr.gameObject.SetActive(false);
		}
		CdMask.fillAmount = 0;
	}

	private IEnumerator Cding() {
		cding = true;
        float cd = SkillData.GetSkillCdById(id, level);
		float remainCd = cd;
        CdMask.fillAmount = 1;
		while (remainCd > 0) {
			remainCd -= Time.deltaTime;
			// The mask empties in step with the remaining time, e.g. 0.75 after 2.5 s of a 10 s
			// cooldown.
			float amount = remainCd / cd;
			CdMask.fillAmount = amount;
			yield return null;
		}
		cding = false;
	}

    public static bool IsClickTrigger(int id) {
        // Skills 0, 1 and 3 fire on click; every other id is a drag skill.
        return id == 0 || id == 1 || id == 3;
    }

    public static bool IsDragTrigger(int id) {
        return !IsClickTrigger(id); 
    }
}
