/*
 * Holds an array of material mods and, in the editor only, survives scene loads.
 */
using UnityEngine;

public class MaterialModManager : MonoBehaviour
{
    public MaterialMod[] mods;
    
    private void Awake()
    {
        if (Application.isEditor)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
