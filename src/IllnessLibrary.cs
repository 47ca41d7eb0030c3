/*
 * Registers the necrotic plague and connects the IllnessEffects callbacks to its begin, per-tick
 * and end hooks. Sheep species carry it; human and peanut species are the ones infected.
 */
using UnityEngine;

public class IllnessLibrary : ArtifactLibrary
{
    public override int Priority => 10;

    public override void Register()
    {
        // The id is the same string that ActionLibrary.GiveNecrosis and Tick's HasIllness check
        // use.
        ArtifactManager.Instance.Register(new IllnessBuilder("necrotic_plague")
            .SetName("Necrotic Plague")
            .SetDescription("A virus that literally makes your balls fall off.")
            .SetContagious(true)
            .SetTransmission(0.95f)
            .SetFunctionBegin(IllnessEffects.NecrosisBegin)
            .SetFunctionNorm(IllnessEffects.NecrosisTick)
            .SetFunctionEnd(IllnessEffects.NecrosisEnd)
            .AddCarrierSpecies("sheep_species")
            .AddInfectedSpecies("human_species")
            .AddInfectedSpecies("peanut_species")
            .Build());
    }
}
