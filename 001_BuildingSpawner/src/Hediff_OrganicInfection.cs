/*
 * Turns an infected pawn into a Trispike of the entities faction once severity reaches 1, placing
 * the new pawn on the same cell and map.
 */
using RimWorld;
using Verse;
using UnityEngine;

namespace BuildingSpawner
{
    public class Hediff_OrganicInfection : HediffWithComps
    {
        public override void Tick()
        {
            base.Tick();

            if (this.Severity >= 1.0f)
            {
                // Transformação em Trispike
                Transform();
            }
        }

        /// <summary>
        /// Does nothing while the pawn is not on a map.
        /// </summary>
        public void Transform()
        {
            // Remove este pawn e spawna um Trispike em seu lugar
            if (this.pawn.Map != null)
            {
                PawnKindDef trispike = PawnKindDef.Named("Trispike");
                if (trispike != null)
                {
                    // Position and map are read before Destroy because the spawn still needs them
                    // after the original pawn is gone.
                    IntVec3 pos = this.pawn.Position;
                    Map map = this.pawn.Map;

                    // Gera o novo pawn
                    Pawn newPawn = PawnGenerator.GeneratePawn(trispike, Faction.OfEntities);

                    // Remove o pawn original
                    this.pawn.Destroy(DestroyMode.Vanish);

                    // Spawna o novo pawn
                    GenSpawn.Spawn(newPawn, pos, map);
                }
                else
                {
                    // Se a criatura não existir, remove o hediff para evitar erros
                    this.pawn.health.RemoveHediff(this);
                }
            }
        }
    }
}
