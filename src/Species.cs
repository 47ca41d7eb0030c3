using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Runtime state for individual species instances.
/// Mutable state derived from the SpeciesArtifact template lives here,
/// allowing multiple species of the same type to coexist.
/// </summary>
public class Species
{
    /// <summary>The template this species was created from.</summary>
    public SpeciesArtifact Artifact;

    /// <summary>Runtime year when this species instance was created.</summary>
    public int creationYear;
    
    /// <summary>Runtime month when this species instance was created.</summary>
    public int creationMonthIndex;
    
    /// <summary>Runtime day when this species instance was created.</summary>
    public int creationDay;
    
    /// <summary>Runtime era tracking (if applicable).</summary>
    public Era currentEra;
    
    /// <summary>All traits of this species instance.</summary>
    public HashSet<SpeciesTraitArtifact> traits = new();

    /// <summary>Trait ids of this instance, copied from the template so its changes stay here.</summary>
    public List<string> traitIds;
    
    /// <summary>All actors currently belonging to this species.</summary>
    public HashSet<Actor> members = new();

    /// <summary>
    /// Creates a new species instance from a template.
    /// Loads the template's traits into this instance.
    /// </summary>
    public Species(SpeciesArtifact Artifact)
    {
        this.Artifact = Artifact;
        
        // Record creation timestamp
        creationYear = Calenda.Year;
        // Snapshot of the calendar at construction. It never updates later.
        creationMonthIndex = Calenda.MonthIndex;
        creationDay = Calenda.Day;
        
        // Initialize era
        currentEra = Artifact.hasEras ? Era.Primitive : Era.Primitive;

        // Load traits from template
        traitIds = new List<string>(Artifact.traitIds);
        RebuildTraits();
    }

    /// <summary>Adds an actor to this species and syncs their stats.</summary>
    public void AddActor(Actor actor)
    {
        // The set keeps one entry per actor, but ApplyToActor runs on every call.
        members.Add(actor);
        ApplyToActor(actor);
    }

    /// <summary>Removes an actor from this species.</summary>
    public void RemoveActor(Actor actor)
    {
        members.Remove(actor);
    }

    /// <summary>Rebuilds the trait set from this instance's ids, resolving conflicts.</summary>
    public void RebuildTraits()
    {
        traits.Clear();

        // Load all traits referenced by this instance
        foreach (string traitId in traitIds)
        {
            // Linear scan per id. Unknown ids are skipped but remain in traitIds.
            SpeciesTraitArtifact trait = ArtifactManager.Instance.GetAll<SpeciesTraitArtifact>().FirstOrDefault(st => st.id == traitId);
            if (trait != null)
            {
                traits.Add(trait);
            }
        }

        // Resolve opposites (opposite traits cancel each other)
        ResolveOpposites();

        // Sync all members with new traits
        UpdateAllActors();
    }

    /// <summary>Dynamically adds a trait to this species instance.</summary>
    public void AddTrait(SpeciesTraitArtifact trait)
    {
        if (traits.Contains(trait))
            return;

        traits.Add(trait);
        // Kept in this instance's ids, which RebuildTraits reads; the template is left as it is.
        traitIds.Add(trait.id);

        // Remove opposites of the new trait
        ResolveOpposites(trait);

        // Sync all members
        UpdateAllActors();
    }

    /// <summary>Dynamically removes a trait from this species instance.</summary>
    public void RemoveTrait(SpeciesTraitArtifact trait)
    {
        if (!traits.Remove(trait))
            return;

        traitIds.Remove(trait.id);

        // Sync all members
        UpdateAllActors();
    }

    /// <summary>Removes opposite traits when conflicting traits are present.</summary>
    private void ResolveOpposites()
    {
        // Convert to list to avoid modification while iterating
        List<SpeciesTraitArtifact> traitsList = traits.ToList();

        // A trait already removed by an earlier one's opposites removes nothing in turn.
        foreach (var trait in traitsList)
        {
            if (traits.Contains(trait))
                ResolveOpposites(trait);
        }
    }

    /// <summary>Removes opposites of a specific trait.</summary>
    private void ResolveOpposites(SpeciesTraitArtifact addedTrait)
    {
        if (addedTrait.oppositeTraitIds == null || addedTrait.oppositeTraitIds.Count == 0)
            return;

        // Remove all traits that oppose the new trait
        foreach (string oppId in addedTrait.oppositeTraitIds)
        {
            var opponent = traits.FirstOrDefault(t => t.id == oppId);
            if (opponent != null)
            {
                traits.Remove(opponent);
                // Removal edits this instance's id list, not the template's.
                traitIds.Remove(opponent.id);
            }
        }
    }

    /// <summary>Syncs all member actors with current species traits.</summary>
    private void UpdateAllActors()
    {
        foreach (var actor in members)
        {
            ApplyToActor(actor);
        }
    }

    /// <summary>Advances the species to the next era (if applicable).</summary>
    public void AdvanceEra()
    {
        if (!Artifact.hasEras)
            return;

        // Stops at Techno, so further calls do nothing.
        if (currentEra < Era.Techno)
        {
            currentEra++;
            UpdateAllActors();
        }
    }

    /// <summary>Gets a specific trait by ID if it exists in this species.</summary>
    public SpeciesTraitArtifact GetTrait(string traitId)
    {
        return traits.FirstOrDefault(t => t.id == traitId);
    }

    /// <summary>Checks if this species instance has a specific trait.</summary>
    public bool HasTrait(string traitId)
    {
        return GetTrait(traitId) != null;
    }

    /// <summary>
    /// Applies species-specific bonuses to actor stats. Currently has no effect.
    /// </summary>
    private void ApplyToActor(Actor actor)
    {
    }
}
