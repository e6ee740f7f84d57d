/*
 * Spawns a hostile wave of entity pawns at one map-edge cell, picking each pawn at random from two
 * named kinds until the incident's points are spent. All spawned pawns are then put under one
 * colony-assault lord, and a letter points at the first pawn.
 */
using RimWorld;
using System.Collections.Generic;
using Verse;
using Verse.AI.Group;

namespace GoreBeastRaid;

public class IncidentWorker_FleshbeastRaid : IncidentWorker
{
    protected override bool CanFireNowSub(IncidentParms parms)
    {
        return ModsConfig.AnomalyActive && base.CanFireNowSub(parms);
    }

    protected override bool TryExecuteWorker(IncidentParms parms)
    {
        Map map = (Map)parms.target;
        float points = parms.points;
        var pawnKinds = new List<PawnKindDef>
        {
            PawnKindDef.Named("GoreColossusKind"),
            PawnKindDef.Named("DreadAbominantKind")
        };

        // Every pawn spawns on this one cell; if none is found, the incident fails before anything
        // spawns.
        if (!RCellFinder.TryFindRandomPawnEntryCell(out var spawnPos, map, CellFinder.EdgeRoadChance_Hostile))
        {
            return false;
        }

        var pawns = new List<Pawn>();
        float pointsSpent = 0f;

        while (pointsSpent < points)
        {
            var kind = pawnKinds.RandomElement();
            // The first pawn skips the budget check, so a 100-point raid that draws a 250-power
            // kind still spawns that one pawn.
            if (kind.combatPower > (points - pointsSpent) && pawns.Count > 0)
            {
                break;
            }

            Pawn pawn = PawnGenerator.GeneratePawn(kind, Faction.OfEntities);
            GenSpawn.Spawn(pawn, spawnPos, map);
            pawns.Add(pawn);
            pointsSpent += kind.combatPower;

            // This check runs after the pawn is added, so the wave can reach 51 pawns.
            if (pawns.Count > 50) break;
        }

        if (pawns.Count == 0) return false;

        LordMaker.MakeNewLord(Faction.OfEntities, new LordJob_AssaultColony(Faction.OfEntities), map, pawns);
        SendStandardLetter(parms, pawns[0]);
        return true;
    }
}
