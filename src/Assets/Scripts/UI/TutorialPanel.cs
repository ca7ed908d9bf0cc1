/*
 * Presents each tutorial step's highlight, pointer and hint dialog. Start records the original
 * parent of every element that can be highlighted. Each Show method first calls ResetAll to put
 * those elements back, then moves the step's targets under Container and either places the Arrow
 * at a stored position or plays a Hand animation phase. The ShowDialogStep methods only position
 * the dialog and set its hint text. ShowArrowFllowEnemy instead makes the arrow track an enemy
 * through UIFollowTarget.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour
{
	public Transform Turret2;
	public Transform Turret3;
	public Transform Skill1;
	public Transform Skill2;
	public Transform TurretButton;
	public Transform CrystalButton;
	public Transform SecondTurretDropArea;
	public Transform TurretPanelCloseBtn;
	public Transform StartLevelBtn;
	public Transform DragTurret;

	public Vector3 Skill1Pos;
	public Vector3 Turret2Pos;
	public Vector3 Turret3Pos;
	public Vector3 UpgradeTurretPos;
	public Vector3 TurretClosePos;
	public Vector3 StartLevelPos;

	public Transform Dialog;
	public Text Hint;

	public Transform Container;

	/// <summary>
	/// Arrow carries a UIFollowTarget. The Show methods either set its Target or clear it so that a
	/// fixed position takes over.
	/// </summary>
	public Transform Arrow;
	public Transform Hand;

	public Transform Main;
	public Transform Top;
	public Transform Bottom;


	/// <summary>
	/// These are the original parents recorded in Start. ResetAll moves each element back to its
	/// parent, so Start must run before any Show or ResetAll call.
	/// </summary>
	Transform Turret2Parent;
	Transform Turret3Parent;
	Transform Skill1Parent;
	Transform Skill2Parent;
	Transform TurretButtonParent;
	Transform CrystalButtonParent;
	Transform SecondTurretDropAreaParent;
	Transform TurretPanelCloseBtnParent;
	Transform StartLevelBtnParent;
	Transform DragTurretParent;


	void Start()
	{
		Turret2Parent = Turret2.parent;
		Turret3Parent = Turret3.parent;
		Skill1Parent = Skill1.parent;
		Skill2Parent = Skill2.parent;
		TurretButtonParent = TurretButton.parent;
		CrystalButtonParent = CrystalButton.parent;
		SecondTurretDropAreaParent = SecondTurretDropArea.parent;
		TurretPanelCloseBtnParent = TurretPanelCloseBtn.parent;
		StartLevelBtnParent = StartLevelBtn.parent;
		DragTurretParent = DragTurret.parent;
	}

	public void ShowArrowFllowEnemy(EnemyController ec)
	{
		// ResetAll also clears the arrow rotation that ShowArrowAtTurretClose may have set.
		ResetAll ();
		Arrow.gameObject.SetActive (true);
		// The arrow follows the enemy's hud transform. Both cameras must be set, or UIFollowTarget
		// skips its update.
		Arrow.GetComponent<UIFollowTarget> ().Target = ec.hud;
		Arrow.GetComponent<UIFollowTarget> ().gameCam = HudManager.Instance.GameCamera;
		Arrow.GetComponent<UIFollowTarget> ().uiCam = HudManager.Instance.UICamera;
	}

	public void HideArrow()
	{
		Arrow.gameObject.SetActive (false);
	}

	public void ShowArrowAtSkill1()
	{
		ResetAll ();
		Skill1.SetParent (Container);
		Arrow.gameObject.SetActive (true);
		// Clearing Target stops UIFollowTarget from moving the arrow, so the fixed localPosition
		// set next stays in place.
		Arrow.GetComponent<UIFollowTarget> ().Target = null;
		Arrow.localPosition = Skill1Pos;
	}

	public void ShowArrowAtTurret2()
	{
		ResetAll ();
		Turret2.SetParent (Container);
		Arrow.gameObject.SetActive (true);
		Arrow.GetComponent<UIFollowTarget> ().Target = null;
		Arrow.localPosition = Turret2Pos;
	}

	public void ShowHandPhase1()
	{
		ResetAll ();
		// The arrow stays hidden during hand phases, and the Animator's Phase integer picks which
		// animation plays.
		HideArrow ();
		Skill2.SetParent (Container);
		Hand.gameObject.SetActive (true);
		Hand.GetComponent<Animator> ().SetInteger ("Phase", 1);
	}

	public void ShowArrowAtTurret3()
	{
		ResetAll ();
		Turret3.SetParent (Container);
		Arrow.gameObject.SetActive (true);
		Arrow.GetComponent<UIFollowTarget> ().Target = null;
		Arrow.localPosition = Turret3Pos;
	}

	public void WaitForStep8()
	{
		// Hides the dialog, arrow and hand but keeps Main on with a nearly clear overlay (alpha
		// 0.05). ResetAll is not called, so the highlighted elements stay under Container.
		Dialog.gameObject.SetActive (false);
		Arrow.gameObject.SetActive (false);
		Hand.gameObject.SetActive (false);
		Main.gameObject.SetActive (true);
		Main.GetComponent<Image> ().color = new Color (0, 0, 0, 0.05f);
	}

	public void ShowArrowAtUpgradeTurret()
	{
		ResetAll ();
		// Restores the darker overlay (alpha 0.75) after WaitForStep8 lightened it.
		Main.GetComponent<Image> ().color = new Color (0, 0, 0, 0.75f);
		TurretButton.SetParent (Container);
		Arrow.gameObject.SetActive (true);
		Arrow.GetComponent<UIFollowTarget> ().Target = null;
		Arrow.localPosition = UpgradeTurretPos;
	}

	public void ShowHandPhase2()
	{
		ResetAll ();
		CrystalButton.SetParent (Container);
		// Phase 2 moves three elements under Container at once: the crystal button, the drop area
		// and the drag turret.
		SecondTurretDropArea.SetParent (Container);
		DragTurret.SetParent (Container);
		HideArrow ();
		Hand.gameObject.SetActive (true);
		Hand.GetComponent<Animator> ().SetInteger ("Phase", 2);
	}

	public void ShowArrowAtTurretClose()
	{
		ResetAll ();
		TurretPanelCloseBtn.SetParent (Container);
		Arrow.gameObject.SetActive (true);
		Arrow.GetComponent<UIFollowTarget> ().Target = null;
		Arrow.localPosition = TurretClosePos;
		// Flips the arrow 180° around X so it points the other way. ResetAll sets the rotation
		// back to zero.
		Arrow.localRotation = Quaternion.Euler (180, 0, 0);
	}

	public void ShowArrowAtStartLevel()
	{
		ResetAll ();
		StartLevelBtn.SetParent (Container);
		Arrow.gameObject.SetActive (true);
		Arrow.GetComponent<UIFollowTarget> ().Target = null;
		Arrow.localPosition = StartLevelPos;
	}

	public void ShowDialogStep0()
	{
		// Steps 0 to 8 place the dialog at y 195, while step 81 and later steps use y -237.
		Dialog.localPosition = new Vector3 (0, 195, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "Tap to shoot. Tap and hold to shoot continually.\n<color=red>Red turret</color> special restraint <color=red>physical resist</color> zombie（Red circle under their feet）";
	}

	public void ShowDialogStep1()
	{
		Dialog.localPosition = new Vector3 (0, 195, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "Tap to use skill.\nTwo ways to use skills：Tap、 Drag the skill icon to an enemy.";
	}

	public void ShowDialogStep2()
	{
		Dialog.localPosition = new Vector3 (0, 195, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "<color=cyan>Blue turret</color> special restraint <color=cyan>magic resist</color> zombie（Blue circle under their feet）";
	}

	public void ShowDialogStep3()
	{
		Dialog.localPosition = new Vector3 (0, 195, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "You are using <color=blue>Blue rockets</color>, it can auto trace enemies, just tap and hold anywhere.";
	}

	public void ShowDialogStep4()
	{
		Dialog.localPosition = new Vector3 (0, 195, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "Let try drag to use a skill.\nDrag the skill icon to an enemy.";
	}

	public void ShowDialogStep5()
	{
		Dialog.localPosition = new Vector3 (0, 195, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "<color=lime>Green turret</color> special restraint <color=lime>double resist</color> zombie（Green circle under their feet）";
	}

	public void ShowDialogStep6()
	{
		Dialog.localPosition = new Vector3 (0, 195, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "Note that current turret is <color=red>laser class</color>，you need to <color=red>tap and hold</color> to attack";
	}

	public void ShowDialogStep8()
	{
		Dialog.localPosition = new Vector3 (0, 195, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "Good tools are essential things，Tap<color=red> Turrets</color> button，get in equipment screen.";
	}
	public void ShowDialogStep81()
	{
		Dialog.localPosition = new Vector3 (0, -237, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "Drag a new turret to left hand side selection area，then it can be used in battle.";
	}

	public void ShowDialogStep9()
	{
		Dialog.localPosition = new Vector3 (0, -237, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "Great, let's get back to main screen. Get ready to fight!";
	}

	public void ShowDialogStep10()
	{
		Dialog.localPosition = new Vector3 (0, -237, 0);
		Dialog.gameObject.SetActive (true);
		Hint.text = "Everything is ready. Please tap Start button to fight.";
	}

	public void ResetAll()
	{
		// Arrow visibility is left unchanged here, so each Show method sets it afterwards.
		Hand.gameObject.SetActive (false);
		Arrow.localRotation = Quaternion.Euler (0, 0, 0);
		Turret2.SetParent (Turret2Parent);
		Turret3.SetParent (Turret3Parent);
		Skill1.SetParent (Skill1Parent);
		Skill2.SetParent (Skill2Parent);
		TurretButton.SetParent (TurretButtonParent);
		CrystalButton.SetParent (CrystalButtonParent);
		SecondTurretDropArea.SetParent (SecondTurretDropAreaParent);
		TurretPanelCloseBtn.SetParent (TurretPanelCloseBtnParent);
		StartLevelBtn.SetParent (StartLevelBtnParent);
		DragTurret.SetParent (DragTurretParent);
	}

	public void Skip()
	{
		TutorialManager.Skip ();
	}
}
