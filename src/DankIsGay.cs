using UnityEngine;

/// <summary>
/// The hidden object of an unmodded start. Nothing reads it.
/// </summary>
public class DankIsGay : MonoBehaviour
{
}
