/*
 * Holds one alert popup and one confirm popup, found by child name in Awake and hidden at start.
 * OpenConfirm stores a callback and an argument, and every confirm button hands them back: true
 * for OK, false for close or cancel. Opening is set when either popup is shown and cleared by its
 * buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
    public static Dialog Instance { get; private set; }

    private GameObject alertGo;
    private GameObject confirmGo;

    private Action<bool, object> callback;
    private object args;

    public bool Opening = false;

    void Awake()
    {
        Instance = this;
        alertGo = transform.Find("Alert").gameObject;
        confirmGo = transform.Find("Confirm").gameObject;

        alertGo.SetActive(false);
        confirmGo.SetActive(false);
    }

    public void OnAlertClose()
    {
        alertGo.SetActive(false);
        Opening = false;
    }

    public void OnConfirmClose()
    {
        confirmGo.SetActive(false);
        if (callback != null)
            callback(false, args);
        Opening = false;
    }

    public void OnConfirmOk()
    {
        confirmGo.SetActive(false);
        if (callback != null)
            callback(true, args);
        Opening = false;
    }

    public void OnConfirmCancel()
    {
        confirmGo.SetActive(false);
        if (callback != null)
            callback(false, args);
        Opening = false;
    }

    public void OpenAlert(string msg)
    {
        alertGo.SetActive(true);
        alertGo.transform.Find("Container/Text").GetComponent<Text>().text = msg;
        // Moving to last sibling draws the popup above the other children of its parent.
        alertGo.transform.SetAsLastSibling();
        Opening = true;
    }

    /// <summary>
    /// A later call replaces the stored callback and args, so only the newest caller is answered.
    /// FightPanel opens a second confirm from inside a confirm callback this way.
    /// </summary>
    public void OpenConfirm(string msg, Action<bool, object> callback, object args = null)
    {
        confirmGo.SetActive(true);
        confirmGo.transform.Find("Container/Text").GetComponent<Text>().text = msg;
        confirmGo.transform.SetAsLastSibling();
        this.callback = callback;
        this.args = args;
        Opening = true;
    }
}
