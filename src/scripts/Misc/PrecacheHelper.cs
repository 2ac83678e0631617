/*
 * Holds inspector-assigned materials, prefabs, stages and object managers as references.
 */
using UnityEngine;

public class PrecacheHelper : MonoBehaviour {
    public Material[] materials;
    public GameObject[] prefabs;
    public Stage_Prefab[] stages;
    public ObjectManager[] objectManagers;    
}
