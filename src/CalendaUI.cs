/*
 * Shows the in-game calendar on a UI: an image whose fill tracks the calendar's day progress every
 * frame, and a date label that is rewritten only when the calendar raises its day, month or year
 * change events.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CalendaUI : MonoBehaviour
{
    [SerializeField] private Image dayBarFill;
    [SerializeField] private TMP_Text dateText;

    private RectTransform fillRect;
    private float fullWidth;

    void Awake()
    {
        if (dayBarFill != null)
        {
            fillRect = dayBarFill.rectTransform;
            fullWidth = fillRect.sizeDelta.x;
        }
    }

    /// <summary>
    /// Subscribes to all three change events and refreshes at once, so the label is correct before
    /// the next change fires.
    /// </summary>
    void OnEnable()
    {
        Calenda.OnDayChanged += RefreshText;
        Calenda.OnMonthChanged += RefreshText;
        Calenda.OnYearChanged += RefreshText;
        RefreshText();
    }

    /// <summary>
    /// The events are static and hold the handler, so unsubscribing here stops a disabled component
    /// from still being refreshed.
    /// </summary>
    void OnDisable()
    {
        Calenda.OnDayChanged -= RefreshText;
        Calenda.OnMonthChanged -= RefreshText;
        Calenda.OnYearChanged -= RefreshText;
    }

    void Update()
    {
        if (dayBarFill == null || Calenda.Instance == null) return;

        // Directly fill the image from 0 (empty) to 1 (full)
        dayBarFill.fillAmount = Mathf.Clamp01(Calenda.DayProgress);
    }

    void RefreshText()
    {
        if (dateText != null)
        {
            dateText.text = Calenda.GetFormattedDate();
        }
    }

    string Ordinal(int number)
    {
        if (number % 100 >= 11 && number % 100 <= 13)
            return number + "th";

        switch (number % 10)
        {
            case 1: return number + "st";
            case 2: return number + "nd";
            case 3: return number + "rd";
            default: return number + "th";
        }
    }
}
