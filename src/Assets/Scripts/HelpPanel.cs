/*
 * Shows and hides a help content object through the static Instance; Open and Close need Awake to
 * have set it first.
 */
using UnityEngine;

public class HelpPanel : MonoBehaviour
{
    public static HelpPanel Instance { get; private set; }
    public GameObject contentGo;

    void Awake()
    {
        Instance = this;
    }

    #region Event

    public void OnClose()
    {
        contentGo.SetActive(false);
    }

    #endregion

    #region Static

    public static void Open()
    {
        Instance.contentGo.SetActive(true);
    }

    public static void Close()
    {
        Instance.contentGo.SetActive(false);
    }

    #endregion

}
