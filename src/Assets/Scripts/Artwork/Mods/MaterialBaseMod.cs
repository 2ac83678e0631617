/*
 * Base for material mods: a named shader property, plus checks that subclasses run before they
 * touch the material.
 */
using System;
using UnityEngine;

[Serializable]
public class MaterialBaseMod
{
    public string varName = string.Empty;

    protected bool _wasInitialized = false;

    public virtual bool Apply(MaterialMod materialMod, bool shouldBeHD, bool shouldBeLD)
    {
        if (null == materialMod || null == materialMod.material || string.IsNullOrEmpty(varName) || !materialMod.material.HasProperty(varName))
        {
            return false;
        }

        return true;
    }

    public virtual bool Reset(MaterialMod materialMod)
    {
        // Reset also requires _wasInitialized, which a subclass sets after its first valid Apply.
        if (!_wasInitialized || null == materialMod || null == materialMod.material || string.IsNullOrEmpty(varName) || !materialMod.material.HasProperty(varName))
        {
            return false;
        }

        return true;
    }
}
