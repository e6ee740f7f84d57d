// The start: plays the host and prints what happened.
using RimWorld;
using Verse;

// Runs a small game as its host would. It reads a tick count and raid points from the arguments,
// then loads the core, Anomaly unless --no-anomaly is given, and two mods. It places a colonist
// carrying OrganicInfection and, with Anomaly, two buildings on a 50-cell map. It ticks half the
// time, reloads every building and ticks the rest. Then it prints blood filth, pawns by kind and
// faction, messages, a fleshbeast raid's outcome, and its lords and letters.
int ticks = args.Length > 0 ? int.Parse(args[0]) : 60000;
bool anomaly = !args.Contains("--no-anomaly");
// Core loads first because a def named in a field resolves only to one loaded before it; the
// folders lie four levels up from the build output.
LoadedModManager.LoadMods(new[] { "stubs/Core", "stubs/Anomaly", "001_BuildingSpawner", "002_GoreBeastRaid" }.Where(f => anomaly || f != "stubs/Anomaly").Select(f => AppContext.BaseDirectory + "../../../../" + f).ToArray());
// Made only after loading: its field initializer turns the loaded FactionDefs into factions, so
// made earlier it would hold none.
Find.FactionManager = new();
var map = Find.CurrentMap = new Map { Size = 50 };
var colony = Find.FactionManager.AllFactions[0];

var colonist = PawnGenerator.GeneratePawn(PawnKindDef.Named("Colonist"), colony);
GenSpawn.Spawn(colonist, new(25, 25), map);
colonist.health.AddHediff(DefDatabase<HediffDef>.GetNamed("OrganicInfection")).Severity = 1;
if (anomaly)
{
    // The corner: blood past the edge, creatures on the structure's cell.
    GenSpawn.Spawn(ThingMaker.MakeThing(DefDatabase<ThingDef>.GetNamed("InfectionStructure")), new(0, 0), map);
    GenSpawn.Spawn(ThingMaker.MakeThing(DefDatabase<ThingDef>.GetNamed("PawnSpawner")), new(40, 40), map).Faction = colony;
}

void Tick(int count) { for (int i = 0; i < count; i++) Find.TickManager.DoSingleTick(); }
// The run is split around a save and reload of every building: 60000 gives 30000 then 30000, and
// 59999 gives 29999 then 30000.
Tick(ticks / 2);
foreach (var building in map.things.OfType<Building>().ToList())
{
    var saved = Scribe.Save(building);
    building.Destroy();
    GenSpawn.Spawn(Scribe.Load(saved), building.Position, map);
}
Tick(ticks - ticks / 2);

Console.WriteLine($"After {ticks} ticks: {map.things.Count(t => t.def == ThingDefOf.Filth_Blood)} blood filth");
foreach (var kind in map.things.OfType<Pawn>().GroupBy(p => $"{p.kindDef.defName} ({p.Faction?.def.defName})")) Console.WriteLine($"{kind.Key}: {kind.Count()}");
Messages.Texts.ForEach(text => Console.WriteLine("Message: " + text));

var raid = DefDatabase<IncidentDef>.GetNamed("FleshbeastRaid").Worker;
var parms = new IncidentParms { target = map, points = args.Length > 1 ? float.Parse(args[1]) : 1000 };
Console.WriteLine(raid.CanFireNow(parms) ? $"Raid of {parms.points} points: {(raid.TryExecute(parms) ? "ran" : "failed")}" : "The raid can't fire.");
foreach (var lord in map.lords) Console.WriteLine($"A lord of {lord.ownedPawns.Count}: {string.Join(", ", lord.ownedPawns.CountBy(p => p.kindDef.defName).Select(c => $"{c.Value} {c.Key}"))}");
Find.Letters.ForEach(letter => Console.WriteLine($"Letter \"{letter.label}\" at the first pawn: {letter.lookTargets.thing == map.lords[0].ownedPawns[0]}"));
