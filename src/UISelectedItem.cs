using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards selection events to cb_ItemSelected and deselection events to cb_ItemDeselected,
/// with the event's selected object.
/// </summary>
public class UISelectedItem : MonoBehaviour, ISelectHandler, IDeselectHandler
{

    public System.Action<GameObject> cb_ItemSelected;
    public System.Action<GameObject> cb_ItemDeselected;

    public void OnSelect(BaseEventData eventData)
    {
        if(cb_ItemSelected != null)
        {
            cb_ItemSelected(eventData.selectedObject);
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (cb_ItemDeselected != null)
        {
            cb_ItemDeselected(eventData.selectedObject);
        }
    }
}
