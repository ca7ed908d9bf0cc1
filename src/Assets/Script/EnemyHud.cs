/*
 * Shows an enemy's health bar and status icons. Reset restores a full bar and hides every icon for
 * reuse, UpdateHp takes a 0–1 fraction, and UpdateBuff redraws the status icons from the enemy's
 * current Buff components.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHud : MonoBehaviour
{
    public Slider Hp;

    public Transform SpeedDown;
    public Transform Stun;
    public Transform Poison;
    public Transform BossIcon;
    public Transform DefDown;

    public void Reset()
    {
        Hp.value = 1;
        SpeedDown.gameObject.SetActive(false);
        Stun.gameObject.SetActive(false);
        Poison.gameObject.SetActive(false);
        BossIcon.gameObject.SetActive(false);
        DefDown.gameObject.SetActive(false);
    }

    public void UpdateHp(float value)
    {
        Hp.value = value;
    }

    /// <summary>
    /// Icons are spaced 40 units apart by the buff's position in the array, so the first buff sits
    /// at x -40, the second at 0 and the third at 40. Buffs with no icon still take a slot, and the
    /// boss icon is left as it is.
    /// </summary>
    public void UpdateBuff(Buff[] allBuffs)
    {
        SpeedDown.gameObject.SetActive(false);
        Stun.gameObject.SetActive(false);
        Poison.gameObject.SetActive(false);
        DefDown.gameObject.SetActive(false);

        int index = 0;
        foreach (Buff buff in allBuffs)
        {
            if (buff is SpeedDown)
            {
                SpeedDown.gameObject.SetActive(true);
                SpeedDown.transform.localPosition = new Vector3(-40 + index * 40, 0, 0);
            }

            if (buff is Stun)
            {
                Stun.gameObject.SetActive(true);
                Stun.transform.localPosition = new Vector3(-40 + index * 40, 0, 0);
            }

            if (buff is Poison)
            {
                Poison.gameObject.SetActive(true);
                Poison.transform.localPosition = new Vector3(-40 + index * 40, 0, 0);
            }

            if (buff is DefDown)
            {
                DefDown.gameObject.SetActive(true);
                DefDown.transform.localPosition = new Vector3(-40 + index * 40, 0, 0);
            }

            index++;
        }
    }

    public void ShowBoss()
    {
        BossIcon.gameObject.SetActive(true);
    }
}
