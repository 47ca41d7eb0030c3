using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One living creature: its template, needs, stats, traits, illnesses and AI. ActorManager makes,
/// ticks and removes it, and advances it a day at a time from the calendar.
/// </summary>
public class Actor
{
    /// <summary>
    /// An egg hatches after five months, the EggIncubationMonths of ReproduceBehavior.
    /// </summary>
    private const int EggIncubationDays = 5 * Calenda.DaysPerMonth;
    /// <summary>
    /// Days an illness lasts, from Infect to its end.
    /// </summary>
    private const int IllnessDays = 7;
    /// <summary>
    /// A contagious illness passes only to actors this close.
    /// </summary>
    private const float ContagionRange = 2f;
    private const string BbIsPregnant = "isPregnant";
    private const string BbPregnancyMonths = "pregnancyMonths";
    private const string BbSleepDaysRemaining = "sleepDaysRemaining";

    public ActorArtifact Artifact;
    public string actorName;
    public Vector3 position;
    public Gender gender;
    public bool isBlob;
    public SizeArtifact sizy;

    public AIBlackboard blackboard = new AIBlackboard();
    public Needs needs = new Needs();
    public Stats stats;
    public float currentSpeed;
    public Species species;
    public Province province;
    public ProfessionArtifact profession;
    public Inventory inventory = new Inventory();
    public List<ActorTraitArtifact> traits = new List<ActorTraitArtifact>();
    public Actor lastAttacker;
    public bool sleeping;
    public Emotion emotion = new Emotion();

    /// <summary>Raised with the amount whenever currentHealth is lowered.</summary>
    public event System.Action<int> OnDamaged;
    public event System.Action OnDeath;

    private readonly AIController controller;
    private readonly Dictionary<Actor, float> lastAttackTimes = new Dictionary<Actor, float>();
    /// <summary>Illnesses with symptoms, and those carried without, by days left.</summary>
    private readonly Dictionary<IllnessArtifact, int> illnesses = new Dictionary<IllnessArtifact, int>();
    private readonly Dictionary<IllnessArtifact, int> carried = new Dictionary<IllnessArtifact, int>();
    private int health;
    private int ageDays;
    private int incubationDays;
    private int pregnancyDays;
    private bool isAdult;
    private bool isEgg;

    public bool IsDead { get; private set; }
    public bool IsEgg => isEgg;
    public bool IsAdult => isAdult;
    public bool IsBaby => !isAdult && !isEgg;
    public bool IsPregnant => blackboard.TryGet(BbIsPregnant, out bool pregnant) && pregnant;

    /// <summary>
    /// Lowering it raises OnDamaged; at or below zero the actor dies on its next tick.
    /// </summary>
    public int currentHealth
    {
        get => health;
        set
        {
            int before = health;
            health = value;
            if (value < before)
                OnDamaged?.Invoke(before - value);
        }
    }

    /// <summary>
    /// A baby or an egg gets its adult-only behaviors when it grows up.
    /// </summary>
    public Actor(ActorArtifact artifact, Vector3 position, Gender gender, bool isBaby, bool isEgg)
    {
        Artifact = artifact;
        this.position = position;
        this.gender = gender;
        this.isEgg = isEgg;
        isAdult = !isBaby && !isEgg;
        isBlob = artifact.isblobby;
        actorName = MakeName();

        stats = new Stats(artifact.stats);
        foreach (string traitId in artifact.traitIds)
            AddTrait(traitId);
        health = stats.GetInt("health");
        currentSpeed = stats.GetFloat("speed");

        var behaviors = new List<AIBehavior>();
        foreach (AIBehavior behavior in artifact.defaultBehaviors)
            if (isAdult || !behavior.AdultOnly)
                behaviors.Add(Own(behavior));
        controller = new AIController(this, behaviors);

        SpeciesManager.Instance.RegisterActor(this);
    }

    /// <summary>
    /// Nothing happens once dead, and an egg only waits to hatch. Needs change, then the AI
    /// chooses an intent and carries out the stored one. It stays stored, so a sleeper's Sleep
    /// intent holds until AdvanceOneDay wakes it.
    /// </summary>
    public void Tick(float dt)
    {
        if (IsDead)
            return;

        if (health <= 0)
        {
            Die();
            return;
        }

        if (isEgg)
            return;

        needs.hunger = Mathf.Clamp(needs.hunger + dt * 0.2f, 0f, 100f);
        needs.fatigue = Mathf.Clamp(needs.fatigue + dt * 0.1f, 0f, 100f);
        needs.boredom = Mathf.Clamp(needs.boredom + dt * 0.2f, 0f, 100f);
        needs.lust = Mathf.Clamp(needs.lust + dt * 0.5f, 0f, 100f);
        needs.stress = Mathf.Clamp(needs.stress - dt * 0.1f, 0f, 100f);
        needs.fear = Mathf.Clamp(needs.fear - dt * 0.5f, 0f, 100f);

        controller.Tick(dt);

        if (blackboard.TryGet("intent", out AIIntent intent))
            AIActionExecutor.Execute(this, intent, dt);
    }

    /// <summary>
    /// Called once per calendar day: hatching, age and adulthood, sleep, pregnancy and illness.
    /// </summary>
    public void AdvanceOneDay()
    {
        if (IsDead)
            return;

        if (isEgg)
        {
            incubationDays++;
            if (incubationDays >= EggIncubationDays)
                isEgg = false;
            return;
        }

        ageDays++;
        if (!isAdult && ReachedAdultAge())
        {
            isAdult = true;
            var adultOnly = new List<AIBehavior>();
            foreach (AIBehavior behavior in Artifact.defaultBehaviors)
                if (behavior.AdultOnly)
                    adultOnly.Add(Own(behavior));
            controller.AddBehaviors(adultOnly);
        }

        if (sleeping && blackboard.TryGet(BbSleepDaysRemaining, out int sleepDays))
        {
            sleepDays--;
            blackboard.Set(BbSleepDaysRemaining, sleepDays);
            if (sleepDays <= 0)
                sleeping = false;
        }

        if (IsPregnant)
        {
            pregnancyDays++;
            if (pregnancyDays >= Calenda.DaysPerMonth)
            {
                pregnancyDays = 0;
                blackboard.TryGet(BbPregnancyMonths, out int months);
                months--;
                blackboard.Set(BbPregnancyMonths, months);
                if (months <= 0)
                {
                    blackboard.Set(BbIsPregnant, false);
                    ActorManager.Instance.Spawn(Artifact.id, position, true, this);
                }
            }
        }

        foreach (IllnessArtifact illness in new List<IllnessArtifact>(illnesses.Keys))
        {
            illness.functionnorm?.Invoke(this);
            Spread(illness);
            illnesses[illness]--;
            if (illnesses[illness] <= 0)
            {
                illnesses.Remove(illness);
                illness.functionend?.Invoke(this);
            }
        }

        foreach (IllnessArtifact illness in new List<IllnessArtifact>(carried.Keys))
        {
            Spread(illness);
            carried[illness]--;
            if (carried[illness] <= 0)
                carried.Remove(illness);
        }
    }

    /// <summary>
    /// Adult at once with adult_immediate, else at the age its adult_age_* trait names, in years
    /// of the calendar. Without a species or such a trait it never grows up.
    /// </summary>
    private bool ReachedAdultAge()
    {
        if (species == null)
            return false;
        if (species.HasTrait("adult_immediate"))
            return true;

        int daysPerYear = Calenda.Months.Length * Calenda.DaysPerMonth;
        int[] ages = { 3, 10, 18, 50 };
        foreach (int age in ages)
            if (species.HasTrait("adult_age_" + age))
                return ageDays >= age * daysPerYear;
        return false;
    }

    /// <summary>
    /// Acts once: the actor leaves its species and province, then OnDeath is raised.
    /// </summary>
    public void Die()
    {
        if (IsDead)
            return;

        IsDead = true;
        SpeciesManager.Instance.UnregisterActor(this);
        province?.removeActor(this);
        OnDeath?.Invoke();
    }

    /// <summary>
    /// An actor of an infected species falls ill, one of a carrier species carries it without
    /// symptoms; anyone else, or one who already has it, is unaffected.
    /// </summary>
    public void Infect(string illnessId)
    {
        IllnessArtifact illness = ArtifactManager.Instance.Get<IllnessArtifact>(illnessId);
        if (illness == null || illnesses.ContainsKey(illness) || carried.ContainsKey(illness))
            return;

        string speciesId = Artifact.speciesArtifactId;
        if (illness.infectedspecies.Contains(speciesId))
        {
            illnesses[illness] = IllnessDays;
            illness.functionbegin?.Invoke(this);
        }
        else if (illness.carrierspecies.Contains(speciesId))
        {
            carried[illness] = IllnessDays;
        }
    }

    /// <summary>
    /// True only while ill with it; carrying it does not count.
    /// </summary>
    public bool HasIllness(string illnessId)
    {
        foreach (IllnessArtifact illness in illnesses.Keys)
            if (illness.id == illnessId)
                return true;
        return false;
    }

    /// <summary>
    /// A contagious illness passes, with its transmission chance, to each live actor nearby.
    /// Infect leaves out those of species it does not list.
    /// </summary>
    private void Spread(IllnessArtifact illness)
    {
        if (!illness.contagious)
            return;

        foreach (Actor other in ActorManager.Instance.GetActorsInRange(position, ContagionRange))
        {
            if (other == this)
                continue;
            if (Random.value < illness.transmission)
                other.Infect(illness.id);
        }
    }

    public void AddItem(ItemArtifact item, int amount)
    {
        inventory.Add(item, amount);
    }

    /// <summary>
    /// Adds the catalogue's trait and its stats; an unknown or held trait changes nothing.
    /// </summary>
    public void AddTrait(string id)
    {
        ActorTraitArtifact trait = GetTrait(id);
        if (trait == null || traits.Contains(trait))
            return;

        traits.Add(trait);
        stats.Add(trait.stats);
    }

    public void RemoveTrait(ActorTraitArtifact trait)
    {
        if (traits.Remove(trait))
            stats.Subtract(trait.stats);
    }

    /// <summary>
    /// The catalogue's trait by id, whether or not this actor has it.
    /// </summary>
    public ActorTraitArtifact GetTrait(string id)
    {
        return ArtifactManager.Instance.Get<ActorTraitArtifact>(id);
    }

    /// <summary>
    /// Never attacked reads as long ago.
    /// </summary>
    public float GetLastAttackTime(Actor target)
    {
        return lastAttackTimes.TryGetValue(target, out float time) ? time : float.NegativeInfinity;
    }

    public void SetLastAttackTime(Actor target, float time)
    {
        lastAttackTimes[target] = time;
    }

    /// <summary>
    /// Picks a profession needing no building, or one whose building stands in the province, and
    /// adds its behaviors.
    /// </summary>
    public void AssignProfession()
    {
        var options = new List<ProfessionArtifact>();
        foreach (ProfessionArtifact candidate in ArtifactManager.Instance.GetAll<ProfessionArtifact>())
            if (string.IsNullOrEmpty(candidate.requiredBuilding) || HasBuilding(candidate.requiredBuilding))
                options.Add(candidate);

        if (options.Count == 0)
            return;

        profession = options[Random.Range(0, options.Count)];
        controller.AddBehaviors(profession.behaviors.ConvertAll(Own));
    }

    private static readonly MethodInfo CloneMethod =
        typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    /// This actor's own copy of a template's behavior: behaviors keep the state of the actor they
    /// run for (timers, targets, orders), so actors must not share them.
    /// </summary>
    private static AIBehavior Own(AIBehavior template)
    {
        return (AIBehavior)CloneMethod.Invoke(template, null);
    }

    private bool HasBuilding(string buildingId)
    {
        if (province == null)
            return false;
        foreach (BuildingInstance building in province.cityPlanner.buildings)
            if (building != null && building.Artifact.id == buildingId)
                return true;
        return false;
    }

    /// <summary>
    /// Founds a nation named from this actor's name template. Founding is what takes a species
    /// out of the primitive era.
    /// </summary>
    public bool TryFoundNation()
    {
        Nation nation = NationManager.Instance.FoundNation(this, MakeName());
        if (nation == null)
            return false;

        if (species != null && species.currentEra == Era.Primitive)
            species.AdvanceEra();
        return true;
    }

    /// <summary>
    /// One random part from each non-empty group of the name template, spaced when it says so.
    /// Without a template the artifact's display name is used.
    /// </summary>
    private string MakeName()
    {
        NameArtifact template = ArtifactManager.Instance.Get<NameArtifact>(Artifact.nametemplateid);
        if (template == null)
            return Artifact.displayName;

        var parts = new List<string>();
        foreach (List<string> group in new[] { template.group1, template.group2, template.group3 })
            if (group.Count > 0)
                parts.Add(group[Random.Range(0, group.Count)]);
        return string.Join(template.useSpaces ? " " : "", parts);
    }
}
