/*
 * Blinks a text and/or sprite between two colours at a speed that depends on the gap between the
 * main ball and this object. When the main ball is powered, the sprite is instead set to a fixed
 * colour. The MainBall is looked up only once, at Start, so one created later is never found.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NearBlink : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro blinkingtext;

    [SerializeField]
    private SpriteRenderer sprite;

    [SerializeField]
    private Color defaultColor;

    [SerializeField]
    private Color blinkColor;

    [SerializeField]
    private bool onlyAlpha;
    
    [SerializeField]
    private float maxBlinkDist;

    [SerializeField]
    private float minSpeed;

    [SerializeField]
    private float maxSpeed;

    [SerializeField]
    private float basePulseSpeed;
    [SerializeField]
    private bool onIfPowered;

    /// <summary>
    /// Phase accumulator for the cosine; adding to it gradually means a change of speed does not
    /// make the blink jump.
    /// </summary>
    private float t;

    private MainBall mainBall;

    void Start()
    {
        mainBall = FindObjectOfType<MainBall>();
    }

    // Update is called once per frame
    void Update()
    {
        if (mainBall != null)
        {
            if (mainBall.IsPowered)
            {
                // onIfPowered chooses defaultColor, otherwise blinkColor; the text colour is left
                // unchanged in this branch.
                if (sprite) ChangeColor(onIfPowered ? defaultColor : blinkColor);
            }
            else
            {
                float dist = (mainBall.transform.position - transform.position).magnitude;
                // Subtracts half of each parent's x scale, so the distance shrinks by the two
                // half-widths given by those scales.
                dist -= mainBall.transform.parent.localScale.x * 0.5f;
                dist -= transform.parent.localScale.x * 0.5f;

                // Lerp clamps its factor to 0..1: touching gives minSpeed, and a gap at or beyond
                // maxBlinkDist gives maxSpeed. Example: half of maxBlinkDist with speeds 2 and 10
                // gives 6.
                float speed = Mathf.Lerp(minSpeed, maxSpeed, dist / maxBlinkDist);
                t += speed * Time.deltaTime;

                // Maps the cosine into 0..1, which gives blinkColor when t is 0 and defaultColor
                // half a cycle later.
                float colorT = Mathf.Cos(t) * 0.5f + 0.5f;
                Color c = Color.Lerp(defaultColor, blinkColor, colorT);
                if (blinkingtext) blinkingtext.color = c;

                if (sprite)
                {
                    ChangeColor(c);
                }
            }
        }
    }

    private void ChangeColor(Color color)
    {
        // onlyAlpha keeps the sprite's own RGB and copies only the alpha.
        if (onlyAlpha)
        {
            var c = sprite.color;
            c.a = color.a;
            sprite.color = c;
        }
        else
        {
            sprite.color = color;
        }
    }
}
