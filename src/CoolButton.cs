/*
 * Button that plays a squash animation on click, then runs a plain callback or activates a
 * godpower by id, depending on its type. Godpower buttons also ease their rotation each frame
 * toward tiltAngle while that godpower is active and back to zero when it is not, so the tilt
 * marks the current power. Tabs fills in type, godpowerId and onClickAction when it creates these
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Button))]
public class CoolButton : MonoBehaviour
{
    public enum ButtonType
    {
        Click,
        Godpower,
    }

    public ButtonType type = ButtonType.Click;
    public string godpowerId;
    public System.Action onClickAction;

    public float clickScale = 0.85f;
    public float animationTime = 0.15f;
    public float tiltAngle = 10f;

    Vector3 _originalScale;
    Button _button;
    bool _isActiveGodpower = false;

    void Awake()
    {
        _button = GetComponent<Button>();
        // The rest scale is captured once, so the animation always returns to the scale the button
        // had at Awake.
        _originalScale = transform.localScale;
        _button.onClick.AddListener(OnClicked);
    }

    void Update()
    {
        if (type == ButtonType.Godpower)
        {
            var gp = GodpowersManager.Instance;
            bool isActive = gp.IsActive(godpowerId);
            // The rotation closes roughly a sixth of the remaining angle per frame at 60 fps.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, isActive ? tiltAngle : 0f), Time.deltaTime * 10f);
        }
    }

    void OnClicked()
    {
        StartCoroutine(ClickAnim());

        switch (type)
        {
            case ButtonType.Click:
                onClickAction.Invoke();
                break;
            case ButtonType.Godpower:
                GodpowersManager.Instance.ActivateGodpower(godpowerId);
                break;
        }
    }
    
    /// <summary>
    /// Shrinks from the rest scale to clickScale times it over animationTime, then grows back over
    /// the same time. E.g. rest 1 with clickScale 0.85 dips to 0.85 and returns to 1 after about
    /// 0.3 s in total.
    /// </summary>
    IEnumerator ClickAnim()
    {
        Vector3 target = _originalScale * clickScale;
        float t = 0f;

        while (t < animationTime)
        {
            transform.localScale = Vector3.Lerp(_originalScale, target, t / animationTime);
            t += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact end value, because the loop stops before t reaches animationTime.
        transform.localScale = target;

        t = 0f;
        while (t < animationTime)
        {
            transform.localScale = Vector3.Lerp(target, _originalScale, t / animationTime);
            t += Time.deltaTime;
            yield return null;
        }

        transform.localScale = _originalScale;
    }
}
