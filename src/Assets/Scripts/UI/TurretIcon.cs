/*
 * Drives one in-battle turret slot. Reset fills the slot by Index from the tutorial's list or the
 * saved selected-turret list. A click switches the active turret to this slot's turret, starts the
 * switch cooldown through FightPanel and highlights this frame. Slot 0 also switches to its turret
 * during setup unless ignoreDefault is set, and the slot at Index 3 is always hidden. The Cding
 * coroutine drains CdMask over TurretManager's SwitchCd and blocks clicks while it runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TurretIcon : MonoBehaviour,IPointerClickHandler
{
	public int Index;
	public Image Icon;
	public Image Frame;
	public Image CdMask;
	public Text Level;
	bool cding=false;
	int id=-1;
	int level=-1;

	public void OnPointerClick (PointerEventData eventData)
	{
		if (!GameManager.IsGamePlaying ()) {
			return;
		}
		if (cding) {
			return;
		}
		// An empty slot (id -1) or a locked turret (level 0) ignores the click, and so does the
		// turret that is already active.
		if(id==-1||level<=0)
		{
			return;
		}
		if(TurretManager.GetCurrentTurretId()==id)
		{
			return;
		}
		TurretManager.SwitchTurret (id,level,true);
		FightPanel.CdTurretSwitch ();
		FightPanel.DeselectAllTurrets ();
		Select ();
	}

	public void Reset(bool ignoreDefault)
	{
		cding = false;
		// Stops a running cooldown by its string name, which must match the name used in Cd. cding
		// is cleared first so clicks work again.
		this.StopCoroutine ("Cding");
		if (Index == 3) {
			this.gameObject.SetActive (false);
			return;
		}

		var turretIds = DataManager.GetFirstPlay ()? TutorialManager.GetSelectedTurrets () : DataManager.GetSelectedTurrets ();
		id=level=-1;
		// When fewer turrets are selected than this slot's Index needs, id and level stay -1 and
		// the slot is drawn as disabled.
		if(turretIds.Count>Index)
		{
			id = turretIds[Index];
			level = DataManager.GetFirstPlay ()? TutorialManager.GetTurretLevel () : DataManager.GetTurretLevel (id);
		}
		SetById (id, level, ignoreDefault);
	}

	public void SetById(int turretId,int turretLevel,bool ignoreDefault)
	{
		id = turretId;
		level = turretLevel;

		Level.gameObject.SetActive (id != -1 && level > 0);

		Level.text = level.ToString ();
		Icon.enabled = id != -1 && level > 0;
		// A valid slot 0 gets the selected frame, other valid slots get the normal frame, and an
		// empty or locked slot gets the disabled frame.
		Frame.sprite = id != -1&&level>0?(Index==0?TurretManager.Instance.SelectedSprite:TurretManager.Instance.NormalSprite):TurretManager.Instance.DisableSprite;
		if(id!=-1&&level>0)
		{
			Icon.sprite=TurretManager.GetSprite(id,level);
		}
		CdMask.fillAmount = 0;
		if (Index == 0&&!ignoreDefault) {
			TurretManager.SwitchTurret (id, level,false);
		}
	}

	public void Cd()
	{
		// A coroutine can't start on an inactive object, so hidden slots skip the cooldown.
		if (!this.gameObject.activeInHierarchy) {
			return;
		}
		this.StartCoroutine ("Cding");
	}

	public void Deselect()
	{
		Frame.sprite = id != -1&&level>0 ? TurretManager.Instance.NormalSprite : TurretManager.Instance.DisableSprite;
	}

	public void Select()
	{
		Frame.sprite = TurretManager.Instance.SelectedSprite;
	}

	IEnumerator Cding()
	{
		cding = true;
		var cd = TurretManager.Instance.SwitchCd;
		var remainCd = cd;

		CdMask.fillAmount = 1;
		while (remainCd > 0) {

			remainCd -= Time.deltaTime;
			// For example, with SwitchCd 2 and 0.5 s gone, the fill is 0.75. The last frame can
			// dip slightly below zero before the loop ends.
			float amount = remainCd / cd;
			CdMask.fillAmount = amount;

			yield return null;

		}

		cding = false;
	}


}
