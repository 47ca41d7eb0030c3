using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Data for a special tooltip: a title and "name: value" lines. World views show it themselves on
/// hover; on a UI object the pointer entering shows it and leaving hides it.
/// </summary>
public class SpecialTooltipTarget : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string title;
    public List<string> fieldNames = new List<string>();
    public List<string> fieldValues = new List<string>();

    public void OnPointerEnter(PointerEventData eventData)
    {
        string content = "";
        for (int i = 0; i < Mathf.Min(fieldNames.Count, fieldValues.Count); i++)
        {
            content += $"{fieldNames[i]}: {fieldValues[i]}\n";
        }
        Tooltips.Instance.ShowTooltip(title, content.TrimEnd(), true, gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Tooltips.Instance.HideTooltip(gameObject);
    }
}
