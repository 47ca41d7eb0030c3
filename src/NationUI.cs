/*
 * Keeps one nameplate per nation on the given canvas. RegisterNation instantiates and initializes
 * a plate once per nation, ignoring null and already registered nations, and UnregisterNation
 * destroys the plate and drops its entry.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class NationUI : MonoBehaviour
{
    public static NationUI Instance;

    public NationNameplate nameplatePrefab;
    public Canvas canvas;

    private Dictionary<Nation, NationNameplate> nameplates = new();

    void Awake()
    {
        Instance = this;
    }

    public void RegisterNation(Nation nation)
    {
        if (nation == null || nameplates.ContainsKey(nation))
            return;

        var plate = Instantiate(nameplatePrefab, canvas.transform);
        plate.Initialize(nation);

        nameplates[nation] = plate;
    }

    public void UnregisterNation(Nation nation)
    {
        // Nations that were never registered are ignored.
        if (nameplates.TryGetValue(nation, out var plate))
        {
            Destroy(plate.gameObject);
            nameplates.Remove(nation);
        }
    }
}
