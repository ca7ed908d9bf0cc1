/*
 * Runs the shop dialog. It opens and closes through a static instance, starts SDK payments or a
 * video, and handles a one-time first-recharge bonus of 100,000 coins.
 */
using UnityEngine;

public class ShopPanel : MonoBehaviour {
    public GameObject contentGo;

    public static ShopPanel Instance { get; private set; }

    void Awake() {
        Instance = this;
    }

    public static void Open() {
        Instance.contentGo.SetActive(true);
    }

    public static void Close() {
        Instance.contentGo.SetActive(false);
    }

    public void OnClose() {
        Close();
    }

    public void UpdateFirstRecharge() {
        // The Desc child is visible only while the first-recharge bonus is still unclaimed.
        Instance.contentGo.transform.Find("Desc").gameObject.SetActive(LocalSave.IsFirstRecharge());
    }

    public static void ShowBuyAlert(bool isFirstRecharge) {
        // The alert is a purchase-success message, with the first-recharge bonus text appended
        // when that flag is set.
        string text = "购买成功";
        if (isFirstRecharge) {
            text += ",首充赠送金币100,000";
        }
        Dialog.Instance.OpenAlert(text);
    }

    public void OnPay2Yuan() {
        Debug.Log("on pay 2 yuan");
        SdkManager.Instance.Pay("product1");
    }

    public void OnPay4Yuan() {
        Debug.Log("on pay 4 yuan");
        SdkManager.Instance.Pay("product2");
    }

    public void OnPay8Yuan() {
        Debug.Log("on pay 8 yuan");
        SdkManager.Instance.Pay("product3");
    }

    public void OnPay10Yuan() {
        Debug.Log("on pay 10 yuan");
        SdkManager.Instance.Pay("product4");
    }

    public void OnPayWatchVideo() {
        Debug.Log("on pay watch video");
        SdkManager.ShowVideo();
    }

    public static void CheckFirstRecharge() {
        if (LocalSave.IsFirstRecharge()) {
            // Marks the flag before adding coins, so the bonus is granted once.
            LocalSave.MarkRecharged();
            DataManager.AddCoin(100000);
        }
    }
}
