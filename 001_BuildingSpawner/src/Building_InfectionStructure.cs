/*
 * Drops blood filth at a random cell near itself on a short cycle, and on a separate longer cycle
 * spawns one pawn of each listed creature kind, in the entities faction, next to itself. Tick
 * advances two independent counters and resets each one when it reaches its interval.
 */
using RimWorld;
using Verse;

namespace BuildingSpawner
{
    public class Building_InfectionStructure : Building
    {
        private int bloodTickCounter = 0;
        private const int BloodInterval = 1200; // 20 segundos

        private int spawnTickCounter = 0;
        /// <summary>
        /// With these values blood fires 25 times per creature cycle (30000 / 1200).
        /// </summary>
        private const int SpawnInterval = 30000; // meio dia

        protected override void Tick()
        {
            base.Tick();

            // Sangue
            bloodTickCounter++;
            if (bloodTickCounter >= BloodInterval)
            {
                bloodTickCounter = 0;
                SpreadBloodEffect(5.9f);
            }

            // Criaturas
            spawnTickCounter++;
            if (spawnTickCounter >= SpawnInterval)
            {
                spawnTickCounter = 0;
                SpawnInfectionCreatures();
            }
        }

        public override void ExposeData()
        {
            base.ExposeData();
            Scribe_Values.Look(ref bloodTickCounter, "bloodTickCounter", 0);
            Scribe_Values.Look(ref spawnTickCounter, "spawnTickCounter", 0);
        }

        private void SpawnInfectionCreatures()
        {
            if (!Spawned || Map == null) return;

            // Lista de criaturas permitidas
            string[] allowedCreatures = new string[] { "Bulbfreak", "Trispike", "Bio_InfectiousBulbfreak" };

            foreach (string creatureName in allowedCreatures)
            {
                PawnKindDef kindDef = PawnKindDef.Named(creatureName);
                if (kindDef != null)
                {
                    // Encontra uma célula próxima para spawnar
                    IntVec3 spawnCell = this.Position + GenAdj.AdjacentCells.RandomElement();
                    if (!spawnCell.Walkable(Map))
                    {
                        spawnCell = this.Position; // fallback
                    }

                    Pawn newPawn = PawnGenerator.GeneratePawn(kindDef, Faction.OfEntities);
                    GenSpawn.Spawn(newPawn, spawnCell, Map);
                }
            }
        }

        private void SpreadBloodEffect(float radius)
        {
            if (!Spawned || Map == null) return;

            // The radial pattern is ordered by distance, so an index below NumCellsInRadius(5.9)
            // lands within that radius of the building. InBounds then drops cells past the map
            // edge.
            int numCells = GenRadial.NumCellsInRadius(radius);
            IntVec3 randomCell = this.Position + GenRadial.RadialPattern[Rand.Range(0, numCells)];

            if (randomCell.InBounds(Map))
            {
                FilthMaker.TryMakeFilth(randomCell, Map, ThingDefOf.Filth_Blood);
            }
        }
    }
}
