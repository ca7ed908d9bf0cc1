/*
 * Shows one leaderboard row. The child Text fields and star Transforms are looked up by path the
 * first time Apply runs if Rank is unassigned. Apply then fills them from a RankItemData, or
 * blanks them all when given null.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour 
{
    public Text Rank;
    public Text Name;
    public Text Level;
    public Text Cost;

    public Transform Star1;
    public Transform Star2;
    public Transform Star3;

    private void SetElements()
    {
        Rank = transform.Find("Rank").GetComponent<Text>();
        Name = transform.Find("Name").GetComponent<Text>();
        Level = transform.Find("Level").GetComponent<Text>();
        // The cost value is shown in the child named "Duration".
        Cost = transform.Find("Duration").GetComponent<Text>();

        Star1 = transform.Find("Star/Star1");
        Star2 = transform.Find("Star/Star2");
        Star3 = transform.Find("Star/Star3");
    }

    public void Apply(RankItemData rankItem)
    {
        // Only Rank is checked, so the lookup runs on the first Apply when Rank was not assigned
        // in the inspector.
        if (Rank == null)
        {
            SetElements();
        }

        if (rankItem == null)
        {
            Rank.text = string.Empty;
            Name.text = string.Empty;
            Level.text = string.Empty;
            Cost.text = string.Empty;

            Star1.gameObject.SetActive(false);
            Star2.gameObject.SetActive(false);
            Star3.gameObject.SetActive(false);

            return;
        }

        // -1 is RankItemData's default and the value RankData gives a player who is missing from
        // the list.
        Rank.text = (rankItem.Rank == -1)? "No rank" : rankItem.Rank.ToString();
        Name.text = rankItem.Name;
        Level.text = rankItem.Level.ToString();
        Cost.text = FormatCountdown(rankItem.Cost);

        Star1.gameObject.SetActive(false);
        Star2.gameObject.SetActive(false);
        Star3.gameObject.SetActive(false);

        // Star 3 lights all three stars, 2 lights the first two and 1 lights only the middle one.
        // Any other value leaves all stars hidden.
        if (rankItem.Star == 3)
        {
            Star1.gameObject.SetActive(true);
            Star2.gameObject.SetActive(true);
            Star3.gameObject.SetActive(true);
        }
        else if (rankItem.Star == 2)
        {
            Star1.gameObject.SetActive(true);
            Star2.gameObject.SetActive(true);
        }
        else if (rankItem.Star == 1)
        {
            Star2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The input is in milliseconds. 12345 gives "12.345s". 500 gives 0.5s, which "#.000" formats
    /// as ".500", so a "0" is prefixed to make "0.500s". 83456 gives "1m23.456s".
    /// </summary>
    public static string FormatCountdown(float toConvert)
    {
		float timeInSec = toConvert * 0.001f;
		if (timeInSec < 60)
		{
			return string.Format("{0}{1}s", timeInSec < 1f ? "0" : string.Empty, (timeInSec % 60f).ToString("#.000"));
		}
		else
		{
			return string.Format("{0}m{1}s", Mathf.Floor(timeInSec / 60), (timeInSec % 60f).ToString("#.000"));
		}
	}
}
