// The start: does the host's part (loading, a map, ticks, a save and reload) and prints what happened.
using RimWorld;
using Verse;

int ticks = args.Length > 0 ? int.Parse(args[0]) : 60000;
bool anomaly = !args.Contains("--no-anomaly");
LoadedModManager.LoadMods(new[] { "stubs/Core", "stubs/Anomaly", "001_BuildingSpawner" }.Where(f => anomaly || f != "stubs/Anomaly").Select(f => AppContext.BaseDirectory + "../../../../" + f).ToArray());
Find.FactionManager = new();
var map = Find.CurrentMap = new Map { Size = 50 };
var colony = Find.FactionManager.AllFactions[0];

var colonist = PawnGenerator.GeneratePawn(PawnKindDef.Named("Colonist"), colony);
GenSpawn.Spawn(colonist, new(25, 25), map);
colonist.health.AddHediff(DefDatabase<HediffDef>.GetNamed("OrganicInfection")).Severity = 1;
Thing spawner = null;
if (anomaly)
{
    // The corner: some blood falls past the edge, some creatures on the structure's own cell.
    GenSpawn.Spawn(ThingMaker.MakeThing(DefDatabase<ThingDef>.GetNamed("InfectionStructure")), new(0, 0), map);
    spawner = GenSpawn.Spawn(ThingMaker.MakeThing(DefDatabase<ThingDef>.GetNamed("PawnSpawner")), new(40, 40), map);
    spawner.Faction = colony;
}

void Tick(int count) { for (int i = 0; i < count; i++) Find.TickManager.DoSingleTick(); }
Tick(ticks / 2);
if (spawner != null)
{
    var saved = Scribe.Save(spawner);
    spawner.Destroy();
    GenSpawn.Spawn(Scribe.Load(saved), spawner.Position, map);
}
Tick(ticks - ticks / 2);

Console.WriteLine($"After {ticks} ticks: {map.things.Count(t => t.def == ThingDefOf.Filth_Blood)} blood filth");
foreach (var kind in map.things.OfType<Pawn>().GroupBy(p => $"{p.kindDef.defName} ({p.Faction?.def.defName})")) Console.WriteLine($"{kind.Key}: {kind.Count()}");
Messages.Texts.ForEach(text => Console.WriteLine("Message: " + text));
