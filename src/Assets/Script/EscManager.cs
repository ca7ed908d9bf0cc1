/*
 * Maps the Escape key to one action chosen by priority. During the first play it skips the
 * tutorial, while paused it resumes, and while playing it pauses; otherwise it asks to confirm
 * quitting. In the first three cases any open dialog is closed first.
 */
using UnityEngine;

public class EscManager : MonoBehaviour
{
    private static System.Action<bool, object> eg;

    void Update()
    {
        if (Input.GetKeyUp("escape"))
        {
            HandleEscape();
        }
    }

    private void HandleEscape()
    {
        if (DataManager.GetFirstPlay())
        {
            CloseDialog();
            SkipTutorial();
            return;
        }

        if (GameManager.IsGamePause())
        {
            CloseDialog();
            FightPanel.Instance.OnPauseContinue();
            return;
        }

        if (GameManager.IsGamePlaying() && !GameManager.IsGamePause())
        {
            CloseDialog();
            FightPanel.Instance.OnPauseBtnClick();
            return;
        }

        if (Dialog.Instance != null)
        {
            Dialog.Instance.OpenConfirm("Are you sure to quit game?", (b, o) =>
                {
                    if (b)
                    {
                        Application.Quit();
                    }
                });
        }
    }

    private void SkipTutorial()
    {
        TutorialManager.Skip();
    }

    /// <summary>
    /// Closes both the alert and the confirm dialog, since either may be the one open.
    /// </summary>
    private void CloseDialog()
    {
        if (Dialog.Instance != null && Dialog.Instance.Opening)
        {
            Dialog.Instance.OnAlertClose();
            Dialog.Instance.OnConfirmClose();
        }
    }
}
