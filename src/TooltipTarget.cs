using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plain tooltip on a UI object: title and description shown while the pointer is over it.
/// </summary>
public class TooltipTarget : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string title;
    public string description;

    public void OnPointerEnter(PointerEventData eventData)
    {
        Tooltips.Instance.ShowTooltip(title, description, false, gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Tooltips.Instance.HideTooltip(gameObject);
    }
}
