/*
 * Stores a nation's identity, leader and provinces, and computes its geographic center from the
 * claimed tiles of all its provinces.
 */
using UnityEngine;
using System.Collections.Generic;

public class Nation
{
    public int id;
    public string name;
    public Color color;

    public Actor leader;
    public Species species;

    public List<Province> provinces = new List<Province>();

    public Nation(int id, string name, Actor leader, Color color)
    {
        this.id = id;
        this.name = name;
        this.leader = leader;
        this.color = color;
        species = leader.species;
    }

    public Vector3 GetCenterWorldPosition()
    {
        if (provinces.Count == 0)
            return Vector3.zero;

        Vector3 sum = Vector3.zero;
        int count = 0;

        foreach (var province in provinces)
        {
            foreach (var tile in province.claimedTiles)
            {
                Vector3 wp = NationGrid.Instance.nationTilemap.GetCellCenterWorld(tile);
                sum += wp;
                count++;
            }
        }

        // Each tile counts once, so larger provinces pull the center further; with no tiles at all
        // the result is the origin.
        return count > 0 ? sum / count : Vector3.zero;
    }
}
