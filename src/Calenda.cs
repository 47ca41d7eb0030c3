/*
 * Keeps one persistent in-game calendar and advances it from scaled frame time, five seconds per
 * day, fifteen days per month and one month per entry in Months. Update turns the accumulated time
 * into whole days. AdvanceDay rolls into AdvanceMonth, which rolls into the next year, and each
 * step raises its static event for other systems to react to. The static accessors and SetDate all
 * work on the single Instance.
 */
using UnityEngine;

public class Calenda : MonoBehaviour
{
    public static Calenda Instance { get; private set; }

    /// <summary>
    /// Seconds of scaled time per in-game day; with fifteen days and eight months, a year lasts 600
    /// seconds at 1x.
    /// </summary>
    public const float SecondsPerDay = 5f;
    public const int DaysPerMonth = 15;

    public static readonly string[] Months =
    {
        "Gecko",
        "BlueNight",
        "Krummple",
        "Dank",
        "Xiphos",
        "Bodelcome",
        "Finnja",
        "Blahaj"
    };

    [SerializeField] private int year = 1;
    [SerializeField] private int day = 1;
    [SerializeField] private int monthIndex = 0;

    public float dayTimer = 0f;
    public static float TimeScale { get; private set; } = 1f;

    public static void SetTimeScale(float scale)
    {
        // A scale of 0 freezes the calendar because Update then adds nothing to dayTimer; a
        // request for 600x is stored as 500.
        TimeScale = Mathf.Clamp(scale, 0f, 500f);
        Debug.Log($"Time scale set to {TimeScale}x");
    }

    public static event System.Action OnDayChanged;
    public static event System.Action OnMonthChanged;
    public static event System.Action OnYearChanged;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (!Globals.IsActive) return;

        // As many days advance as the frame's scaled time holds; at 500x with a 0.02s frame the
        // timer gains 10s, two days.
        dayTimer += Time.deltaTime * TimeScale;

        while (dayTimer >= SecondsPerDay)
        {
            dayTimer -= SecondsPerDay;
            AdvanceDay();
        }
    }

    /// <summary>
    /// OnDayChanged handlers run before the rollover check, so on the day that ends a month they
    /// read Day as 16 before it is reset to 1.
    /// </summary>
    private void AdvanceDay()
    {
        day++;
        OnDayChanged?.Invoke();

        if (day > DaysPerMonth)
        {
            day = 1;
            AdvanceMonth();
        }
    }

    /// <summary>
    /// On a year wrap, OnYearChanged fires before OnMonthChanged, and both see monthIndex already
    /// back at 0.
    /// </summary>
    private void AdvanceMonth()
    {
        monthIndex++;

        if (monthIndex >= Months.Length)
        {
            monthIndex = 0;
            year++;
            OnYearChanged?.Invoke();
        }

        OnMonthChanged?.Invoke();
    }

    /// <summary>
    /// Fraction of the year from 0 to 1; day is 1-based, so the first morning reads 1/120, not 0.
    /// </summary>
    public static float GetGlobalCycleProgress()
    {
        // Example: monthIndex 2, day 5 and half a day elapsed give 30 + 5 + 0.5 = 35.5, which is
        // 35.5 / 120 ≈ 0.296 of the year.
        float totalDays = (Instance.monthIndex * DaysPerMonth) + Instance.day + DayProgress;
        // One year: 8 months * 15 days = 120 days.
        float yearDays = Months.Length * DaysPerMonth;
        return (totalDays % yearDays) / yearDays;
    }

    /// <summary>
    /// These accessors read Instance, so they throw a NullReferenceException until a Calenda has
    /// run Awake.
    /// </summary>
    public static int Year => Instance.year;
    public static int Day => Instance.day;
    public static int MonthIndex => Instance.monthIndex;
    public static string MonthName => Months[Instance.monthIndex];
    public static float DayProgress => Instance.dayTimer / SecondsPerDay;

    public static string GetFormattedDate()
    {
        int monthNumber = MonthIndex + 1;
        // Month 3 (index 2), day 7 of year 12 formats as "03/07/0012".
        return $"{monthNumber:00}/{Day:00}/{Year:0000}";
    }

    public static void SetDate(int newYear, int newMonthIndex, int newDay)
    {
        // Out-of-range input is clamped, not rejected: (0, 9, 20) becomes year 1, monthIndex 7,
        // day 15. No change events fire, and the partial day in dayTimer is dropped.
        Instance.year = Mathf.Max(1, newYear);
        Instance.monthIndex = Mathf.Clamp(newMonthIndex, 0, Months.Length - 1);
        Instance.day = Mathf.Clamp(newDay, 1, DaysPerMonth);
        Instance.dayTimer = 0f;
    }
}
