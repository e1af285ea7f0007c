/*
 * When enabled, mirrors the object horizontally if its anchored x is negative and otherwise resets
 * its scale to one. It needs a RectTransform on the same object.
 */
using UnityEngine;

public class TutoBomb : MonoBehaviour
{
    private void OnEnable()
    {
        var rt = this.GetComponent<RectTransform>();
        if (rt.anchoredPosition.x < 0)
        {
            // Replaces the whole scale, not only its sign on x.
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }
}
