/*
 * Drives one enemy's on-screen marker: it shows the icon for the enemy type and keeps the frame
 * alpha the prefab started with. Init sets the marker up again each time it is taken from the
 * pool, and Remove clears it before returning it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyMarker : MonoBehaviour
{
    public Image[] shipIcons;
    public Image frame;
    public RectTransform scoreT;
    public Text scoreText;
    public Animator framePopupAnim;
    public Animator scorePopupAnim;

    /// <summary>
    /// -1 means not yet captured; Init records the frame's starting alpha the first time.
    /// </summary>
    float initAlpha = -1;

    public Image Icon
    {
        get;
        private set;
    }

    public float InitAlpha
    {
        get
        {
            return initAlpha;
        }
    }

    public bool Triggered { get; set; }

    public EnemyMarker Init(Enemy.EnemyType type)
    {
        // Each icon's index matches the enemy type's enum value, and only that icon is enabled.
        int index = (int)type;
        Icon = shipIcons[index];

        for (int i = 0; i < shipIcons.Length; i++)
        {
            shipIcons[i].enabled = i == index;
        }

        // On first use the prefab's alpha is recorded; on reuse it is restored, since EnemyPlane
        // fades the frame as the plane approaches.
        if (initAlpha == -1)
        {
            initAlpha = frame.color.a;
        }
        else
        {
            frame.color = EdUtils.SetAlpha(frame.color, initAlpha);
        }

        framePopupAnim.Play("Idle", 0, 0f);
        scorePopupAnim.Play("Idle", 0, 0f);
        Triggered = false;

        return this;
    }

    public void Remove()
    {
        // Clears the text and resets the icon to the full-health colour before pooling, so a
        // reused marker starts clean.
        scoreText.text = string.Empty;
        Icon.color = EnemyManager.Inst.healthColours.Evaluate(1);
        Pooling.Destroy(gameObject);
    }
}
