/*
 * Swaps a material texture between low, standard and high detail versions according to two quality
 * flags.
 */
using UnityEngine;

[System.Serializable]
public class MaterialTextureMod : MaterialBaseMod
{
    public Texture ld;
    public Texture sd;
    public Texture hd;

    public override bool Apply(MaterialMod materialMod, bool shouldBeHD, bool shouldBeLD)
    {
        if (!base.Apply(materialMod, shouldBeHD, shouldBeLD))
        {
            return false;
        }

        if (!_wasInitialized)
        {
            _wasInitialized = true;
        }

        // The checks run in order and the last match wins. With both flags true and both hd and ld
        // assigned, hd is set and then replaced by ld. If the chosen tier has no texture, the
        // current texture stays.
        if (null != hd && shouldBeHD)
        {
            materialMod.material.SetTexture(varName, hd);
        }

        if (null != sd && !shouldBeHD && !shouldBeLD)
        {
            materialMod.material.SetTexture(varName, sd);
        }

        if (null != ld && shouldBeLD)
        {
            materialMod.material.SetTexture(varName, ld);
        }

        return true;
    }

    public override bool Reset(MaterialMod materialMod)
    {
        if (!base.Reset(materialMod))
        {
            return false;
        }
        
        return true;
    }
}
