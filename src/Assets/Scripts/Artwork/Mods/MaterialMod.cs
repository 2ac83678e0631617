/*
 * Owns a material and a list of texture mods, and applies or resets each non-null mod by passing
 * itself in, so every mod writes into this material.
 */
using UnityEngine;

public class MaterialMod : MonoBehaviour
{
    public Material material;
    public MaterialTextureMod[] textureMods;
    
    private bool _modsWereApplied;
    private bool _modsWereReset;

    private void Awake()
    {
        _modsWereApplied = false;
        _modsWereReset = false;
    }

    public void ApplyMods(bool shouldBeHD, bool shouldBeLD)
    {
        if (null != textureMods && textureMods.Length > 0)
        {
            foreach (MaterialTextureMod textureMod in textureMods)
            {
                if (null != textureMod)
                {
                    // The quality flags are passed through unchanged and the mod's result is
                    // ignored, so a missing property just skips that mod.
                    textureMod.Apply(this, shouldBeHD, shouldBeLD);
                }
            }
        }
    }

    public void ResetMods()
    {
        if (null != textureMods && textureMods.Length > 0)
        {
            foreach (MaterialTextureMod textureMod in textureMods)
            {
                if (null != textureMod)
                {
                    textureMod.Reset(this);
                }
            }
        }
    }
}
