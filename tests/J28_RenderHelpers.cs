/*
 * Checks scene lightmap setup, per-material lightmap assignment and the thunder texture scroll
 * after two frames. The world component copies its textures into the scene's lightmaps. The
 * renderer parameters set an index on a renderer and its children. SetLightMap handles only
 * materials whose shader is listed.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class J28_RenderHelpers : GameTest
{
    [Fact]
    public void LightmapsAreAssignedToTheSceneAndRenderersAndThunderScrolls()
    {
        var maps = new[] { new Texture2D(2, 2), new Texture2D(2, 2) };
        Shader lit = Shader.Find("Lit"), other = Shader.Find("Other");
        Material litMat = new Material(lit), otherMat = new Material(other), thunderMat = new Material(other);
        Renderer parent = null, child = null, both = null;
        ImageEffectBase effect = null;
        ThunderStrike thunder = null;
        Host.Build(() =>
        {
            Host.SetField(new GameObject("World").AddComponent<CLMWorld>(), "textures", maps);
            parent = new GameObject("Parent").AddComponent<MeshRenderer>();
            child = new GameObject("Child").AddComponent<MeshRenderer>();
            child.transform.SetParent(parent.transform);
            var clm = parent.gameObject.AddComponent<CLMRendererParameters>();
            Host.SetField(clm, "lightmapIndex", 1);
            Host.SetField(clm, "useIndexInChildren", true);
            both = new GameObject("Lit").AddComponent<MeshRenderer>();
            both.sharedMaterials = new[] { litMat, otherMat };
            var set = both.gameObject.AddComponent<SetLightMap>();
            Host.SetField(set, "shaders", new[] { lit });
            Host.SetField(set, "lightMap", maps[0]);
            effect = new GameObject("Camera", typeof(Camera)).AddComponent<ImageEffectBase>();
            thunder = new GameObject("Thunder", typeof(LineRenderer)).AddComponent<ThunderStrike>();
            thunder.GetComponent<Renderer>().sharedMaterial = thunderMat;
        });
        Host.Step(2);

        // The second texture becomes the far map of lightmap slot 1.
        Assert.Same(maps[1], LightmapSettings.lightmaps[1].lightmapFar);
        Assert.Equal(1, parent.lightmapIndex);
        Assert.Equal(1, child.lightmapIndex);
        Assert.Same(maps[0], both.sharedMaterials[0].GetTexture("_LightMap"));
        // The lit slot holds a material carrying the lightmap while litMat itself has none, so the
        // assignment goes to a separate material, not the shared one.
        Assert.Null(litMat.GetTexture("_LightMap"));
        // A material whose shader is not listed keeps the same instance.
        Assert.Same(otherMat, both.sharedMaterials[1]);
        Assert.Equal(new Vector2(0.25f, 0.25f), thunder.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
        // The scroll offset goes to the renderer's own material instance, leaving the shared
        // thunder material at zero.
        Assert.Equal(Vector2.zero, thunderMat.GetTextureOffset("_MainTex"));
        Assert.False(effect.enabled);
    }
}
