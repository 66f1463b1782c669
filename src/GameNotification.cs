using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one line of text over the game for a number of seconds.
/// </summary>
public class GameNotification : MonoBehaviour {

    public GameObject notification;
    public Text notificationText;

    IEnumerator hide;

    private static GameNotification _inst;
    public static GameNotification Inst {
        get { return _inst ? _inst : _inst = FindObjectOfType<GameNotification>(); }
    }

    /// <summary>
    /// A new notification replaces the one shown.
    /// </summary>
    public void Notify(string text, float seconds) {
        if (hide != null) {
            StopCoroutine(hide);
        }
        notificationText.text = text;
        notification.SetActive(true);
        StartCoroutine(hide = EdUtils.Delay(seconds, DisableNotification));
    }

    public void DisableNotification() {
        notification.SetActive(false);
    }
}
