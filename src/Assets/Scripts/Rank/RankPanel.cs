/*
 * Drives the leaderboard UI through a static Instance set in Awake. Open shows the panel and calls
 * CheckNetwork, unless a nickname request is pending or ranks are already loaded. CheckNetwork
 * picks a no-network view, a first-time nickname form, or a rank fetch. OnNewPlayer sends the
 * trimmed nickname through RankData, whose reply arrives in OnNewPlayerReturn; an accepted name
 * triggers a rank fetch. OnRankGet stores the list and shows page 1 and the player's own row.
 * OnLeft and OnRight page through the list, and OnRefresh refetches and locks its button for five
 * seconds.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using UnityEngine.UI;

public class RankPanel : MonoBehaviour 
{
    public static RankPanel Instance { get; private set; }

    public GameObject Content;
    public Transform Rank;
    public Transform NoNetwork;
    public Transform FirstTime;
    public Transform Loading;

    public RankItem[] Items;
    public RankItem MyRankItem;

    public InputField Name;
    public Text Error;

    public Button Refresh;
    public Text RefreshText;

    private bool isCreatingNewPlayer;

    private void Awake()
    {
        Instance = this;
        // Every typed character passes through ValidateInput before it reaches the field.
        Name.onValidateInput += ValidateInput;
        nickname = string.Empty;
    }

    /// <summary>
    /// Returning '\0' rejects the character. The limit is 16 units by GetStringLength. For example,
    /// 15 ASCII letters plus one more gives 16 and is accepted; a 17th is rejected, as is any
    /// 2-unit character added to 15 units.
    /// </summary>
    private char ValidateInput(string text, int charindex, char addedchar)
    {
        int length = GetStringLength(text + addedchar);
        if (length > 16)
        {
            return '\0';
        }
        else
        {
            return addedchar;
        }
    }

    public void OnClose()
    {
        Content.SetActive(false);
    }

    public void OnRetry()
    {
        CheckNetwork();
    }

    private string nickname;

    private RankItemData myRank;

    /// <summary>new player with name
    /// </summary>
    public void OnNewPlayer()
    {
        Instance.Error.gameObject.SetActive(false);
        nickname = Name.text.Trim();
        if (string.IsNullOrEmpty(nickname))
        {
            Instance.Error.gameObject.SetActive(true);
            Error.text = "Empty nickname is not allowed";
            return;
        }

        Loading.gameObject.SetActive(true);
        RankData.NewPlayer(nickname);
        // While this flag is set, Open skips CheckNetwork, so reopening the panel does not reset
        // the loading view of a pending request.
        isCreatingNewPlayer = true;
    }

    /// <summary> Call back in RankData
    /// </summary>
    public static void OnNewPlayerReturn(bool success, int code)
    {
        // These callbacks are static because RankData calls them by class name. A reply that
        // arrives with no panel instance is dropped.
        if (Instance == null)
        {
            return;
        }

        // The flag is cleared on every reply, whether it succeeded or failed.
        Instance.isCreatingNewPlayer = false;

        bool duplication = code == 1;
        bool inappropriate = code == 2;

        if (!success)
        {
            Dialog.Instance.OpenAlert("Network error");
            Instance.Loading.gameObject.SetActive(false);
            return;
        }

        if (duplication)
        {
            Instance.Error.gameObject.SetActive(true);
            Instance.Error.text = "Duplication nickname";
            Instance.Name.text = string.Empty;
            Instance.Loading.gameObject.SetActive(false);
        }
        else if (inappropriate)
        {
            Instance.Error.gameObject.SetActive(true);
            Instance.Error.text = "The nickname you entered contains illegal characters";
            Instance.Name.text = string.Empty;
            Instance.Loading.gameObject.SetActive(false);
        }
        else
        {
            // Recording the nickname makes later CheckNetwork calls go straight to ShowRank
            // instead of the first-time form.
            DataManager.SetIsRankSetTure(Instance.nickname);
            Instance.ShowRank();
        }
    }

    public void OnLeft()
    {
        currentPage--;
        if (currentPage <= 1)
        {
            currentPage = 1;
        }
        SwitchPage(currentPage);
    }

    public void OnRight()
    {
        // maxPage is the item count divided by 10, rounded up, with a minimum of 1. For example,
        // 25 items give 2, then 3 because of the remainder; 0 items give 1.
        int maxPage = rankItems.Count / 10;
        if (rankItems.Count % 10 != 0)
        {
            maxPage++;
        }
        if (maxPage < 1)
        {
            maxPage = 1;
        }

        currentPage++;
        if (currentPage >= maxPage)
        {
            currentPage = maxPage;
        }
        SwitchPage(currentPage);
    }

    private List<RankItemData> rankItems;

    private int currentPage;

    public static void OnRankGet(bool success, List<RankItemData> items, RankItemData myRank)
    {
        if (Instance == null)
        {
            return;
        }

        if (!success)
        {
            Dialog.Instance.OpenAlert("Network error");
            Instance.Loading.gameObject.SetActive(false);
            return;
        }

        // InitView hides the first-time and loading views before ApplyRank turns on the rank view.
        Instance.InitView();
        Instance.ApplyRank(items, myRank);
    }

    /// <summary>
    /// Show according rank panel
    /// </summary>
    public static void Open()
    {
        if (Instance == null)
        {
            return;
        }

        Instance.Content.gameObject.SetActive(true);

        if (Instance.isCreatingNewPlayer)
        {
            return;
        }

        // Once ranks are loaded, reopening the panel shows the cached list; only OnRefresh fetches
        // again.
        if (Instance.rankItems != null && Instance.rankItems.Count > 0)
        {
            return;
        }

        Instance.CheckNetwork();
    }

    private void CheckNetwork()
    {
        InitView();
        // no network at all
        bool hasNetwork = Application.internetReachability != NetworkReachability.NotReachable;
        NoNetwork.gameObject.SetActive(!hasNetwork);
        if (!hasNetwork)
        {
            return;
        }

        // has network
        if (!DataManager.GetIsRankSet())
        {
            // has never tried to create a new player
            Instance.ShowFirstTime();
        }
        else
        {
            Instance.ShowRank();
        }
    }

    private void InitView()
    {
        Rank.gameObject.SetActive(false);
        FirstTime.gameObject.SetActive(false);
        Loading.gameObject.SetActive(false);
    }

    private void ShowFirstTime()
    {
        FirstTime.gameObject.SetActive(true);
        Name.text = string.Empty;
    }

    private void ShowRank()
    {
        // Loading stays visible until OnRankGet either applies the ranks or reports a failure.
        Loading.gameObject.SetActive(true);
        RankData.GetRank();
    }

    private void ApplyRank(List<RankItemData> items, RankItemData myRank)
    {
        rankItems = items;
        this.myRank = myRank;

        SwitchPage(1);
        SetMyRank();

        Loading.gameObject.SetActive(false);
        Rank.gameObject.SetActive(true);
    }

    private void SetMyRank()
    {
        MyRankItem.Apply(myRank);
    }

    private void SwitchPage(int page)
    {
        currentPage = page;
        for (int i = 0; i < Items.Length; i++)
        {
            // Slot i on a page maps to index (page-1)*slots+i. For example, with 10 slots, page 2
            // slot 0 shows item 10. Slots past the end are cleared with Apply(null).
            int itemIndex = (currentPage - 1) * Items.Length + i;
            if (itemIndex > rankItems.Count - 1)
            {
                Items[i].Apply(null);
            }
            else
            {
                Items[i].Apply(rankItems[(currentPage - 1) * Items.Length + i]);
            }
        }
    }

    /// <summary>
    /// Characters with codes 1 to 254 count as 1 and all others count as 2. For example, "ab" plus
    /// one CJK character gives 4.
    /// </summary>
    private int GetStringLength(string str)
    {
        int length = 0;
        System.CharEnumerator enumerator = str.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // whether or not it is a chinese character
            length += (enumerator.Current > 0 && enumerator.Current < 255 ? 1 : 2);
        }

        return length;
    }

    /// <summary>
    /// Refresh rank manually. Freeze refresh button for a while
    /// </summary>
    public void OnRefresh()
    {
        // fresh
        ShowRank();

        // freeze
        StartCoroutine(FreezeRefresh());
    }

    /// <summary>
    /// Counts down from 5 to 1 in one-second steps, then re-enables the button. The button stays
    /// non-interactable for about five seconds after each refresh.
    /// </summary>
    IEnumerator FreezeRefresh()
    {
        // freeze
        Refresh.interactable = false;
        RefreshText.text = "5";
        yield return new WaitForSeconds(1);
        RefreshText.text = "4";
        yield return new WaitForSeconds(1);
        RefreshText.text = "3";
        yield return new WaitForSeconds(1);
        RefreshText.text = "2";
        yield return new WaitForSeconds(1);
        RefreshText.text = "1";
        yield return new WaitForSeconds(1);

        Refresh.interactable = true;
        RefreshText.text = "Refresh";
    }
}
