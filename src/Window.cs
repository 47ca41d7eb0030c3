using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A modal window that Windows opens and closes by id. Its own close button closes it through
/// Windows, so play resumes and the god power comes back.
/// </summary>
public class Window : MonoBehaviour
{
    public string id;
    public Button closeButton;

    void Awake()
    {
        if (closeButton != null)
            closeButton.onClick.AddListener(() => Windows.Instance.Close(id));
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
