/*
 * Sets this RectTransform's height to childCount × childHeight on Start; for example, 4 children
 * at 30 give 120. Call AdjustSize again after the children change.
 */
using UnityEngine;

public class AutoVerticalSize : MonoBehaviour
{
    public float childHeight = 30f;

    void Start()
    {
        AdjustSize();
    }

    public void AdjustSize()
    {
        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        size.y = transform.childCount * childHeight;
        GetComponent<RectTransform>().sizeDelta = size;
    }
}
