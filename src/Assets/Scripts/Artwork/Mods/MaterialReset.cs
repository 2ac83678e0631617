/*
 * Snapshots the color and fog values of a set of materials once, on Awake or OnEnable, and writes
 * them back on destroy or quit. This undoes any changes made to these shared materials at runtime.
 */
using UnityEngine;

public class MaterialReset : MonoBehaviour
{
    public Material[] materials; 

    private Color[] _colors;
    private Color[] _fogColors;
    private float[] _fogNearDistances;
    private float[] _fogMidDistances;
    private bool _wasInitialized;
    
    private void Initialize()
    {
        if (_wasInitialized)
        {
            return;
        }
        
        // The flag is set before capturing, so later enables skip the snapshot. Reset clears it,
        // so the next enable captures fresh values.
        _wasInitialized = true;
        
        _colors = new Color[this.materials.Length];
        _fogColors = new Color[this.materials.Length];
        _fogNearDistances = new float[this.materials.Length];
        _fogMidDistances = new float[this.materials.Length];
        
        for (int i = this.materials.Length, j = 0; j < i; j++)
        {
            // Null entries are skipped here and in Reset; their slots keep default values that are
            // never written back.
            if (null != this.materials[j])
            {
                _colors[j] = this.materials[j].GetColor("_Color");
                _fogColors[j] = this.materials[j].GetColor("_FogNearC");
                _fogNearDistances[j] = this.materials[j].GetFloat("_FogNear");
                _fogMidDistances[j] = this.materials[j].GetFloat("_FogMid");
            }
        }
    }
    
    private void Reset()
    {
        if (!_wasInitialized)
        {
            return;
        }

        _wasInitialized = false;

        // Restoring uses the same indices as the snapshot, so the materials array needs the same
        // length and order as when Initialize ran.
        for (int i = this.materials.Length, j = 0; j < i; j++)
        {
            if (null != this.materials[j])
            {
                this.materials[j].SetColor("_Color", _colors[j]);
                this.materials[j].SetColor("_FogNearC", _fogColors[j]);
                this.materials[j].SetFloat("_FogNear", _fogNearDistances[j]);
                this.materials[j].SetFloat("_FogMid", _fogMidDistances[j]);
            }
        }
    }
    
    private void Awake()
    {
        this.Initialize();
    }
    
    private void OnEnable()
    {
        this.Initialize();
    }
    
    private void OnDestroy()
    {
        this.Reset();
    }
    
    private void OnApplicationQuit()
    {
        this.Reset();
    }
}
