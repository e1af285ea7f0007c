/*
 * Tints a ball's sprite and text by how many hits it has left, and switches to a fixed colour when
 * the ball is about to be destroyed. Start reads the count from a hit-count component on this
 * object or a parent, and later changes arrive through the hit-count listener callback.
 */
using UnityEngine;
using TMPro;

public class BallScoreColor : MonoBehaviour, IBallDestroyedListener, IBallHitCountListener
{
    public SpriteRenderer targetSprite;
    public Color destroyedColors;
    public Color[] colors;
    public TextMeshPro targetText;
    // Start is called before the first frame update
    public void Start()
    {
        BallHitCountDestroyer d = GetComponent<BallHitCountDestroyer>();
        if (d == null)
        {
            d = GetComponentInParent<BallHitCountDestroyer>();
        }
        if (d != null)
        {
            SetColorFromCount(d.hitCountRemain);
        }
    }

    public void OnCountChange(Ball ball, BallHitCountDestroyer hitCountDestroyer)
    {
        SetColorFromCount(hitCountDestroyer.hitCountRemain);
    }

    public void OnPreDestroyed(Ball ball)
    {
        SetColor(destroyedColors);
    }

    public void OnDestroyed(Ball ball)
    {
    }

    public int GetBallDestroyedListenerPriority()
    {
        return 0;
    }

    /// <summary>
    /// A count of zero leaves the colour as it is. Counts from 1 pick colors[count-1], and any
    /// count at or past the array length uses the last entry; with three colours, counts 3 and 7
    /// both give colors[2].
    /// </summary>
    private void SetColorFromCount(int count)
    {
        if (count == 0)
        {
            return;
        }
        Color c;

        if (count >= colors.Length)
        {
            c = colors[colors.Length - 1];
        }
        else
        {
            c = colors[count - 1];
        }
        SetColor(c);
    }
    private void SetColor(Color color)
    {
        // Either target may be unassigned; only the assigned ones are tinted.
        if (targetSprite)
        {
            targetSprite.color = color;
        }
        if (targetText)
        {
            targetText.color = color;
        }
    }
}
