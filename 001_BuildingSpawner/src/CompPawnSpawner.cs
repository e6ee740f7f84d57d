/*
 * Spawns configured pawn kinds near the parent thing on a repeating schedule and can post a
 * message each time. PostPostMake sets the first deadline, CompTick compares the game tick against
 * it, and each firing spawns and then sets the next deadline from the current tick. The deadline
 * is saved, so a reload keeps the schedule.
 */
using RimWorld;
using Verse;

namespace BuildingSpawner
{
    public class CompPawnSpawner : ThingComp
    {
        private int nextSpawnTick;

        public CompProperties_PawnSpawner Props => (CompProperties_PawnSpawner)this.props;

        public override void PostPostMake()
        {
            base.PostPostMake();
            ResetNextSpawnTick();
        }

        public override void CompTick()
        {
            base.CompTick();

            int currentTick = Find.TickManager.TicksGame;
            // Using >= rather than == means a deadline already in the past, such as 0 loaded from
            // a save without the key, fires on the next tick.
            if (currentTick >= this.nextSpawnTick)
            {
                SpawnPawns();
                ResetNextSpawnTick();
            }
        }

        private void SpawnPawns()
        {
            if (Props.spawnEntries.NullOrEmpty())
                return;

            // Determina a faction
            Faction faction = null;
            if (Props.faction != null)
            {
                faction = Find.FactionManager.FirstFactionOfDef(Props.faction);
            }
            else
            {
                faction = this.parent.Faction;
            }

            foreach (var entry in Props.spawnEntries)
            {
                for (int i = 0; i < entry.count; i++)
                {
                    IntVec3 spawnPos;
                    // Each pawn gets its own random walkable cell within radius 5 of the parent.
                    // When no cell is found that pawn is skipped, so fewer than count may appear.
                    if (CellFinder.TryFindRandomCellNear(
                        this.parent.Position,
                        this.parent.Map,
                        5,
                        c => c.Walkable(this.parent.Map),
                        out spawnPos))
                    {
                        Pawn pawn = PawnGenerator.GeneratePawn(entry.pawnKind, faction);
                        GenSpawn.Spawn(pawn, spawnPos, this.parent.Map);
                    }
                }
            }

            // The message is posted whenever entries exist, even if no pawn found a cell.
            if (Props.sendMessageOnSpawn)
            {
                Messages.Message("Criaturas emergiram de " + this.parent.LabelShort, this.parent, MessageTypeDefOf.NeutralEvent, historical: true);
            }
        }

        private void ResetNextSpawnTick()
        {
            this.nextSpawnTick = Find.TickManager.TicksGame + Props.spawnIntervalTicks;
        }

        public override void PostExposeData()
        {
            base.PostExposeData();
            Scribe_Values.Look(ref nextSpawnTick, "nextSpawnTick", 0);
        }
    }
}
