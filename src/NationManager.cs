/*
 * Runs the nations and their provinces on the calendar. Every in-game day it grows provinces,
 * assigns missionaries and removes nations left with no live province. Every month it ticks the
 * city and item planners and collects taxes. It also founds nations on an unclaimed grid cell and
 * abandons them, keeping the nations list, NationGrid claims and NationUI registration in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class NationManager : MonoBehaviour
{
    public static NationManager Instance;
    public List<Nation> nations = new List<Nation>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The calendar events are static, so these subscriptions are removed in OnDisable; otherwise
    /// the calendar would keep calling a disabled or destroyed manager.
    /// </summary>
    private void OnEnable()
    {
        Calenda.OnDayChanged += TickAllProvincesExpansion;
        Calenda.OnMonthChanged += TickPlanners;
        Calenda.OnMonthChanged += CollectTaxes;
    }

    private void OnDisable()
    {
        Calenda.OnDayChanged -= TickAllProvincesExpansion;
        Calenda.OnMonthChanged -= TickPlanners;
        Calenda.OnMonthChanged -= CollectTaxes;
    }

    private void CollectTaxes()
    {
        foreach (var nation in nations)
            foreach (var province in nation.provinces)
                ProvinceTaxes.CollectMonthlyTaxes(province);
    }

    private void TickAllProvincesExpansion()
    {
        // Walks a copy because AbandonNation removes nations from the list during this loop.
        foreach (var nation in new List<Nation>(nations))
        {
            foreach (var province in nation.provinces)
            {
                province.TickExpansion(1f);
                province.TryAssignMissionary();
            }

            // A nation with no provinces is abandoned as well as one whose provinces are all
            // abandoned.
            if (nation.provinces.Count == 0 || nation.provinces.TrueForAll(p => p.IsAbandoned))
                AbandonNation(nation);
        }
    }

    private void TickPlanners()
    {
        foreach (var nation in nations) // cities and items also run on calenda but not everyday
        {
            // A month's length in seconds, the unit of the planners' intervals.
            foreach (var province in nation.provinces)
            {
                // 15 days × 5 seconds = 75 seconds per tick, because the planners run once per
                // month.
                province.cityPlanner.Tick(Calenda.DaysPerMonth * Calenda.SecondsPerDay);
                province.itemPlanner.Tick(Calenda.DaysPerMonth * Calenda.SecondsPerDay);
            }

        }
        
    }
    // -------------------------
    // NATION MANAGEMENT
    // -------------------------
    private int nextNationId = 1;
    private int nextProvinceId = 1;

    public Nation FoundNation(Actor founder, string nationName)
    {
        // Returns null without side effects when there is no founder or the founder's grid cell is
        // already claimed.
        if (founder == null) return null;

        var cell = NationGrid.Instance.WorldToNationCell(founder.position);
        if (NationGrid.Instance.IsClaimed(cell)) return null; // tile taken

        // Any hue, with saturation 0.6–1 and value 0.7–1, which keeps nation colours fairly vivid
        // and bright.
        Color nationColor = Random.ColorHSV(0f, 1f, 0.6f, 1f, 0.7f, 1f);

        // Ids come from counters that only increase, so an abandoned nation's id is never reused.
        Nation nation = new Nation(nextNationId++, nationName, founder, nationColor);
        nations.Add(nation);

        // Create capital province
        var prov = CreateProvince(nation, nationName + " Heartland", founder);

        // Claim capital tile
        NationGrid.Instance.ClaimTile(cell, prov);
        founder.province = prov;

        // --- spawn campfire ---
        Vector3Int capitalCell = prov.GetCenterTile();

        prov.SpawnCampfire(capitalCell);
        
        NationUI.Instance.RegisterNation(nation);
        return nation;
    }

    public void AbandonNation(Nation nation)
    {
        if (nation == null) return;

        foreach (var prov in nation.provinces)
        {
            foreach (var cell in prov.claimedTiles)
                NationGrid.Instance.UnclaimTile(cell);
        }

        // The provinces stay in nation.provinces; only the grid claims, the list entry and the UI
        // entry are removed.
        nations.Remove(nation);
        NationUI.Instance.UnregisterNation(nation);
    }

    private Province CreateProvince(Nation nation, string name, Actor founder)
    {
        Province prov = new Province(nextProvinceId++, name, nation, founder);
        nation.provinces.Add(prov);
        return prov;
    }

}
