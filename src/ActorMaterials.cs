using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sprite material per actor artifact, made on first request and shared by every view of that
/// artifact. Views tint it through their own property block, so the shared material stays white.
/// </summary>
public static class ActorMaterials
{
    private static readonly Dictionary<ActorArtifact, Material> materials = new Dictionary<ActorArtifact, Material>();

    public static Material GetMaterial(ActorArtifact artifact)
    {
        if (!materials.TryGetValue(artifact, out var material))
        {
            material = new Material(Shader.Find("Sprites/Default")) { name = artifact.id };
            materials[artifact] = material;
        }
        return material;
    }
}
