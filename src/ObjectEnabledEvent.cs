/*
 * Invokes cb_ObjectEnabled, when a handler is attached, each time this component is enabled.
 */
using UnityEngine;

public class ObjectEnabledEvent : MonoBehaviour
{
    public System.Action cb_ObjectEnabled;

    private void OnEnable()
    {
        if(cb_ObjectEnabled != null)
        {
            cb_ObjectEnabled();
        }
    }
}
