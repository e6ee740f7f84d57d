// Stands in for the game (namespace Verse): what the mods call, and the game's own part (loading, ticks, saves).
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using RimWorld;
using Verse.AI.Group;

namespace Verse;

public class Def { public string defName, label; }
public class ThingDef : Def { public Type thingClass = typeof(Thing); public TickerType tickerType; public List<CompProperties> comps = new(); }
public class HediffDef : Def { public Type hediffClass; }
public class MessageTypeDef : Def { }
public class PawnKindDef : Def { public float combatPower; public static PawnKindDef Named(string defName) => DefDatabase<PawnKindDef>.GetNamed(defName); }

public static class DefDatabase<T> where T : Def
{
    public static IEnumerable<T> AllDefs => LoadedModManager.defs.OfType<T>();
    /// <summary>
    /// A missing name gives null silently here; the game also returns null but logs an error.
    /// </summary>
    public static T GetNamed(string defName) => AllDefs.FirstOrDefault(d => d.defName == defName);
}

public enum TickerType { Never, Normal }
public enum DestroyMode { Vanish }

public record struct IntVec3(int x, int z)
{
    public static IntVec3 operator +(IntVec3 a, IntVec3 b) => new(a.x + b.x, a.z + b.z);
    public bool InBounds(Map map) => x >= 0 && z >= 0 && x < map.Size && z < map.Size;
    // No terrain: every cell on the map is walkable.
    public bool Walkable(Map map) => InBounds(map);
}

public class Map { public int Size; public List<Thing> things = new(); public List<Lord> lords = new(); }

public class Thing
{
    public ThingDef def;
    public IntVec3 Position;
    public Map Map;
    public Faction Faction;
    public bool Spawned => Map != null;
    public string LabelShort => def.label;
    protected virtual void Tick() { }
    /// <summary>
    /// The faction is kept as the object itself; the game saves a thing's faction as a reference
    /// through Scribe_References.
    /// </summary>
    public virtual void ExposeData() => Scribe_Values.Look(ref Faction, "faction");
    internal void DoTick() => Tick();
    /// <summary>
    /// Only leaves the map: unlike the game, no destroyed state is kept and no comp is told of the
    /// destruction.
    /// </summary>
    public void Destroy(DestroyMode mode = DestroyMode.Vanish) { Map.things.Remove(this); Map = null; }
}

public class ThingWithComps : Thing
{
    public List<ThingComp> comps = new();
    protected override void Tick() => comps.ForEach(c => c.CompTick());
    public override void ExposeData() { base.ExposeData(); comps.ForEach(c => c.PostExposeData()); }
}

public class Building : ThingWithComps { }

public class Pawn : ThingWithComps
{
    public PawnKindDef kindDef;
    public Pawn_HealthTracker health;
    public Pawn() => health = new(this);
    protected override void Tick() { base.Tick(); health.hediffs.ToList().ForEach(h => h.Tick()); }
}

public class Pawn_HealthTracker
{
    Pawn pawn;
    public List<Hediff> hediffs = new();
    public Pawn_HealthTracker(Pawn pawn) => this.pawn = pawn;

    public Hediff AddHediff(HediffDef def)
    {
        var hediff = (Hediff)Activator.CreateInstance(def.hediffClass);
        (hediff.def, hediff.pawn) = (def, pawn);
        hediffs.Add(hediff);
        return hediff;
    }

    public void RemoveHediff(Hediff hediff) => hediffs.Remove(hediff);
}

public class Hediff { public HediffDef def; public Pawn pawn; public float Severity; public virtual void Tick() { } }
public class HediffWithComps : Hediff { }

public class CompProperties { public Type compClass; }

public class ThingComp
{
    public ThingWithComps parent;
    public CompProperties props;
    public virtual void PostPostMake() { }
    public virtual void CompTick() { }
    public virtual void PostExposeData() { }
}

public static class ThingMaker
{
    public static Thing MakeThing(ThingDef def) => Make(def, true);

    internal static Thing Make(ThingDef def, bool postMake)
    {
        var thing = (Thing)Activator.CreateInstance(def.thingClass);
        thing.def = def;
        if (thing is ThingWithComps withComps)
        {
            foreach (var props in def.comps)
            {
                var comp = (ThingComp)Activator.CreateInstance(props.compClass);
                (comp.parent, comp.props) = (withComps, props);
                withComps.comps.Add(comp);
            }
            if (postMake) withComps.comps.ForEach(c => c.PostPostMake());
        }
        return thing;
    }
}

/// <summary>
/// The pawn gets no ThingDef, comps or starting hediffs, whereas the game takes its def from the
/// kind's race.
/// </summary>
public static class PawnGenerator { public static Pawn GeneratePawn(PawnKindDef kindDef, Faction faction) => new() { kindDef = kindDef, Faction = faction }; }

public static class GenSpawn
{
    public static Thing Spawn(Thing thing, IntVec3 loc, Map map)
    {
        (thing.Position, thing.Map) = (loc, map);
        map.things.Add(thing);
        return thing;
    }
}

public static class GenRadial
{
    // Offsets within 10 cells, nearest first.
    public static IntVec3[] RadialPattern = (from x in Enumerable.Range(-10, 21) from z in Enumerable.Range(-10, 21) select new IntVec3(x, z)).OrderBy(c => c.x * c.x + c.z * c.z).ToArray();
    public static int NumCellsInRadius(float radius) => RadialPattern.Count(c => c.x * c.x + c.z * c.z <= radius * radius);
}

public static class GenAdj { public static IntVec3[] AdjacentCells = GenRadial.RadialPattern.Skip(1).Take(8).ToArray(); }

public static class Rand { static Random random = new(); public static int Range(int min, int max) => random.Next(min, max); }

public static class GenCollection
{
    public static T RandomElement<T>(this IList<T> list) => list[Rand.Range(0, list.Count)];
    public static bool NullOrEmpty<T>(this IList<T> list) => list == null || list.Count == 0;
}

public static class CellFinder
{
    public const float EdgeRoadChance_Hostile = 0.2f;

    public static bool TryFindRandomCellNear(IntVec3 root, Map map, int squareRadius, Predicate<IntVec3> validator, out IntVec3 result)
    {
        // Searches a disc, capped by the 10-cell pattern, and on failure gives root; the game
        // searches a square of squareRadius and gives IntVec3.Invalid.
        var cells = GenRadial.RadialPattern.Take(GenRadial.NumCellsInRadius(squareRadius)).Select(c => root + c).Where(c => c.InBounds(map) && validator(c)).ToList();
        result = cells.Count > 0 ? cells.RandomElement() : root;
        return cells.Count > 0;
    }
}

public class LookTargets { public Thing thing; public static implicit operator LookTargets(Thing thing) => new() { thing = thing }; }

public static class Messages
{
    public static List<string> Texts = new();
    /// <summary>
    /// Only records the text and ignores the other arguments; the game shows the message on screen.
    /// </summary>
    public static void Message(string text, LookTargets lookTargets, MessageTypeDef def, bool historical) => Texts.Add(text);
}

public class TickManager
{
    public int TicksGame;

    public void DoSingleTick()
    {
        TicksGame++;
        foreach (var thing in Find.CurrentMap.things.ToList())
        {
            if (thing.Spawned && (thing is Pawn || thing.def.tickerType == TickerType.Normal)) thing.DoTick();
        }
    }
}

public static class Find
{
    public static TickManager TickManager = new();
    public static FactionManager FactionManager;
    public static List<Letter> Letters = new();
    public static Map CurrentMap;
}

public static class LoadedModManager
{
    internal static List<Def> defs = new();
    static List<Assembly> assemblies = new() { typeof(Def).Assembly };

    // Each folder as the game loads a mod: the DLLs in its Assemblies/, then the defs in its Defs/.
    public static void LoadMods(params string[] folders)
    {
        foreach (var folder in folders)
        {
            var dlls = Path.Combine(folder, "Assemblies");
            if (Directory.Exists(dlls)) assemblies.AddRange(Directory.GetFiles(dlls, "*.dll").Select(Assembly.LoadFrom));
            foreach (var file in Directory.GetFiles(Path.Combine(folder, "Defs"), "*.xml", SearchOption.AllDirectories))
            {
                // Every element of a Defs file becomes a def: unlike the game, there are no
                // Abstract defs and no ParentName inheritance.
                foreach (var element in XDocument.Load(file).Root.Elements()) defs.Add((Def)Read(element, TypeNamed(element.Name.LocalName)));
            }
            ModsConfig.AnomalyActive |= Path.GetFileName(Path.GetFullPath(folder).TrimEnd('/')) == "Anomaly";
        }
    }

    static Type TypeNamed(string name) => assemblies.SelectMany(a => a.GetTypes()).First(t => t.FullName == name || t.Name == name);

    static object Read(XElement element, Type type)
    {
        if (element.Attribute("Class") is { } typeName) type = TypeNamed(typeName.Value);
        if (type == typeof(Type)) return TypeNamed(element.Value);
        if (type.IsEnum) return Enum.Parse(type, element.Value);
        if (type.IsPrimitive || type == typeof(string)) return Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
        // A def named in a field: one loaded before, else null (the game only logs that).
        if (typeof(Def).IsAssignableFrom(type) && !element.HasElements) return defs.FirstOrDefault(d => type.IsInstanceOfType(d) && d.defName == element.Value);
        var value = Activator.CreateInstance(type);
        foreach (var child in element.Elements())
        {
            if (value is IList list) list.Add(Read(child, type.GetGenericArguments()[0]));
            else
            {
                var field = type.GetField(child.Name.LocalName) ?? throw new InvalidDataException(type.Name + " has no field " + child.Name);
                field.SetValue(value, Read(child, field.FieldType));
            }
        }
        return value;
    }
}

public static class Scribe
{
    internal static Dictionary<string, object> values;
    internal static bool loading;

    public static Dictionary<string, object> Save(Thing thing)
    {
        (values, loading) = (new() { ["defName"] = thing.def.defName }, false);
        thing.ExposeData();
        return values;
    }

    // As a reload: made with its comps but without PostPostMake, then the saved values.
    public static Thing Load(Dictionary<string, object> saved)
    {
        var thing = ThingMaker.Make(DefDatabase<ThingDef>.GetNamed((string)saved["defName"]), false);
        (values, loading) = (saved, true);
        thing.ExposeData();
        return thing;
    }
}

public static class Scribe_Values
{
    public static void Look<T>(ref T value, string label, T defaultValue = default)
    {
        if (!Scribe.loading) Scribe.values[label] = value;
        else value = Scribe.values.TryGetValue(label, out var saved) ? (T)saved : defaultValue;
    }
}
