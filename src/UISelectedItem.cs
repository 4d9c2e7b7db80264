using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Forwards selection events to cb_ItemSelected with the selected object.
/// </summary>
public class UISelectedItem : MonoBehaviour, ISelectHandler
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

    /// <summary>
    /// Deselect also goes through cb_ItemSelected; cb_ItemDeselected is not called here.
    /// </summary>
    public void OnDeselect(BaseEventData eventData)
    {
        if (cb_ItemSelected != null)
        {
            cb_ItemSelected(eventData.selectedObject);
        }
    }
}
