using UnityEngine;

public class ObjectTemplatePrefab : MonoBehaviour {
  public GameObject prefab;

  // NOTE: These help us to know where they are in the scene.
  private void OnDrawGizmos () {
    // Sphere, mid blue, telling prefab markers apart from template cubes and spots.
    Gizmos.color = new Color(0, 0.5f, 1, 0.2f); // Blue
    Gizmos.DrawSphere(this.transform.position, 0.333f);
    Gizmos.DrawWireSphere(this.transform.position, 0.333f);
  }
}
