/*
 * Settings for CompPawnSpawner: which pawn kinds to spawn and how many of each, an optional
 * faction, the tick interval, and whether to post a message.
 */
using System.Collections.Generic;
using RimWorld;
using Verse;

namespace BuildingSpawner
{
    public class PawnSpawnRequest
    {
        public PawnKindDef pawnKind;
        public int count = 1;
    }

    public class CompProperties_PawnSpawner : CompProperties
    {
        public List<PawnSpawnRequest> spawnEntries;      // Lista de pawns que serão gerados
        public FactionDef faction;                        // Facção dos pawns (opcional)
        public int spawnIntervalTicks = 60000;           // Intervalo em ticks entre spawns (~1 dia)
        public bool sendMessageOnSpawn = true;           // Enviar mensagem quando pawns surgirem

        public CompProperties_PawnSpawner()
        {
            // Setting compClass here makes any def using these properties attach a
            // CompPawnSpawner.
            this.compClass = typeof(CompPawnSpawner);
        }
    }
}
