using UnityEngine;
using TMPro;

/// <summary>
/// A nation's name in the nation's colour, kept on screen over the nation's centre.
/// </summary>
public class NationNameplate : MonoBehaviour
{
    public TMP_Text nameText;

    private Nation nation;

    public void Initialize(Nation nation)
    {
        this.nation = nation;
        nameText.text = nation.name;
        nameText.color = nation.color;
        FollowNation();
    }

    void LateUpdate()
    {
        FollowNation();
    }

    /// <summary>
    /// The centre moves as provinces grow, so it is read again every frame.
    /// </summary>
    void FollowNation()
    {
        if (nation == null || Camera.main == null) return;
        transform.position = Camera.main.WorldToScreenPoint(nation.GetCenterWorldPosition());
    }
}
