/*
 * Component whose only method, Start, has an empty body.
 */
using UnityEngine;

public class UIElement_FlyingMessage : MonoBehaviour
{
    void Start()
    {

    }
}
