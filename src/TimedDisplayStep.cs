/*
 * One marker on the ring: SetAngle turns it about z by an angle given in radians, and
 * SetBlinkState either shows its light at a given alpha or hides it.
 */
using UnityEngine;

public class TimedDisplayStep : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer bg;
    [SerializeField]
    private SpriteRenderer light;

    public void SetAngle(float angle)
    {
        // Converts radians to degrees because Quaternion.Euler takes degrees.
        transform.localRotation = Quaternion.Euler(0, 0, Mathf.Rad2Deg * angle);
    }

    public void SetBlinkState(bool on, float alpha)
    {
        if (on)
        {
            light.gameObject.SetActive(true);

            // Only the alpha is replaced; the light keeps its RGB.
            var c0 = light.color;
            c0.a = alpha;
            light.color = c0;
        }
        else
        {
            light.gameObject.SetActive(false);
        }
    }
}
