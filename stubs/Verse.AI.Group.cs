// Stands in for the game (namespace Verse.AI.Group): the raid's lord.
using RimWorld;

namespace Verse.AI.Group;

public abstract class LordJob { }
public class Lord { public LordJob LordJob; public List<Pawn> ownedPawns; }

public static class LordMaker
{
    public static Lord MakeNewLord(Faction faction, LordJob lordJob, Map map, IEnumerable<Pawn> startingPawns)
    {
        var lord = new Lord { LordJob = lordJob, ownedPawns = startingPawns.ToList() };
        map.lords.Add(lord);
        return lord;
    }
}
