// Stands in for the game (namespace RimWorld): only the members that the mods and the start use.
using Verse;

namespace RimWorld;

public static class ModsConfig { public static bool AnomalyActive; }
public class FactionDef : Def { }

public class Faction
{
    public FactionDef def;
    public static Faction OfEntities => Find.FactionManager.FirstFactionOfDef(DefDatabase<FactionDef>.GetNamed("Entities"));
}

// Makes a faction of each loaded FactionDef.
public class FactionManager
{
    public List<Faction> AllFactions = DefDatabase<FactionDef>.AllDefs.Select(d => new Faction { def = d }).ToList();
    public Faction FirstFactionOfDef(FactionDef def) => AllFactions.FirstOrDefault(f => f.def == def);
}

public static class ThingDefOf { public static ThingDef Filth_Blood => DefDatabase<ThingDef>.GetNamed("Filth_Blood"); }
public static class MessageTypeDefOf { public static MessageTypeDef NeutralEvent => DefDatabase<MessageTypeDef>.GetNamed("NeutralEvent"); }
public static class FilthMaker { public static bool TryMakeFilth(IntVec3 c, Map map, ThingDef filthDef) => GenSpawn.Spawn(ThingMaker.MakeThing(filthDef), c, map) != null; }

public static class RCellFinder
{
    // A random cell along a random side of the map.
    public static bool TryFindRandomPawnEntryCell(out IntVec3 result, Map map, float roadChance)
    {
        // Ignores roadChance and checks nothing but a nonzero map size; the game's version weighs
        // road edge cells by roadChance.
        int along = Rand.Range(0, map.Size), side = Rand.Range(0, 2) * (map.Size - 1);
        result = Rand.Range(0, 2) == 0 ? new(along, side) : new(side, along);
        return map.Size > 0;
    }
}

public class Letter { public string label, text; public LookTargets lookTargets; }
public class IncidentParms { public object target; public float points; }

public class IncidentDef : Def
{
    public Type workerClass;
    public string letterLabel, letterText;
    IncidentWorker worker;

    public IncidentWorker Worker { get { worker ??= (IncidentWorker)Activator.CreateInstance(workerClass); worker.def = this; return worker; } }
}

public abstract class IncidentWorker
{
    public IncidentDef def;
    public bool CanFireNow(IncidentParms parms) => CanFireNowSub(parms);
    public bool TryExecute(IncidentParms parms) => TryExecuteWorker(parms);
    protected virtual bool CanFireNowSub(IncidentParms parms) => true;
    protected abstract bool TryExecuteWorker(IncidentParms parms);
    protected void SendStandardLetter(IncidentParms parms, LookTargets lookTargets) => Find.Letters.Add(new() { label = def.letterLabel, text = def.letterText, lookTargets = lookTargets });
}

/// <summary>
/// The assaulting faction is dropped here; the game's job keeps it for the lord.
/// </summary>
public class LordJob_AssaultColony : Verse.AI.Group.LordJob { public LordJob_AssaultColony(Faction assaulterFaction) { } }
