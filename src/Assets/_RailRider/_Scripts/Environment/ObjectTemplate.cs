/*
 * ObjectTemplate picks one prefab per entry in spots and spawns prefabs through the shared prefab
 * manager, then deactivates its own game object. Prefabs come from ObjectTemplatePrefab and
 * ObjectTemplateSpot components on the template itself and on its direct children. If a
 * firstSpawnedTransformer template is given, its chosen indices and spawned flags are copied so
 * that repeated templates stay consistent, and solo prefabs are skipped in the repeats. For
 * children, PreSpawnSetup moves the alignment transform along the falling guide to the child's
 * depth before the child's position is resolved against it.
 */
using UnityEngine;

public class ObjectTemplate : RailriderBase {
  public float length;
  /// <summary>
  /// Indexed by ObjectTemplateSpot.templateSpotIndex; each entry's chosenPrefabIndex is -1 when
  /// nothing was picked, and spawned marks a spot whose solo prefab already appeared.
  /// </summary>
  public SpotForPrefabChances[] spots;

  public override void Awake () {
    base.Awake();
    // Parenting the alignment to the template makes it move and deactivate along with the
    // template.
    this.CreateAlignment("alignment");
    if (null != this.alignment) {
      this.alignment.parent = this.transform;
    }
  }

  /// <summary>
  /// Returns null when the prefab, the Railrider singleton or its prefab manager is missing;
  /// otherwise returns the spawned transform, even when it has no RailriderObject to configure.
  /// </summary>
  public static Transform SpawnObjectPrefab (GameObject prefab, double interp, Vector3 position, Quaternion rotation, Transform alignment) {
    Railrider railrider = Railrider.Instance;
    if (null == prefab || null == railrider || null == railrider.prefabManager) {
      return null;
    }
    Transform t = railrider.prefabManager.Spawn(prefab, position, rotation);
    if (null != t) {
      RailriderObject railriderObject = t.GetComponent<RailriderObject>();
      if (null != railriderObject) {
        railriderObject.interp = interp;
        // The offset is stored in the local space of the alignment passed in, so the caller
        // chooses which alignment the object is measured against.
        railriderObject.splineOffset = alignment.InverseTransformPoint(t.position);
        railriderObject.LogEvent("Object Spawned");
      }
    }
    return t;
  }

  public void PreSpawnSetup (
    Transform spawnerAlignment,
    Transform transformer,
    out double interpyterp,
    out Vector3 childSplineOffset
  ) {
    // The child's local position goes into world space through this template, then into the
    // spawner alignment's local space; z is zeroed because the distance along the track is carried
    // by the interp instead.
    childSplineOffset = spawnerAlignment.InverseTransformPoint(this.transform.TransformPoint(transformer.localPosition));
    childSplineOffset.z = 0;
    Railrider railrider = Railrider.Instance;
    interpyterp = railrider.fallingGuide.IncrementInterp(this.interp, transformer.localPosition.z);
    // This repositions this.alignment, so it must run before callers use
    // TransformPoint(childSplineOffset) on it.
    railrider.fallingGuide.LoadTransform(interpyterp, this.alignment);
  }

  /// <summary>
  /// Prefabs without a RailriderObject, and object types not listed here, always pass; a magnet is
  /// rejected while one is active or when magnets are unavailable.
  /// </summary>
  private bool PrefabObjectTypeChecksOut (ref GameObject prefab) {
    if (null == prefab) {
      return false;
    }
    RailriderObject railriderObject = prefab.GetComponent<RailriderObject>();
    if (null != railriderObject) {
      Railrider railrider = Railrider.Instance;
      switch (railriderObject.objectType) {
        case ObjectType.Magnet:
          if (railrider.charComp.GetMagnetActive() || !railrider.charComp.GetMagnetAvailable()) {
            return false;
          }
          break;
        case ObjectType.UberCoin:
          if (!railrider.charComp.GetUberAvailable()) {
            return false;
          }
          break;
        case ObjectType.Weapon:
          if (!railrider.charComp.AreWeaponsAvailable()) {
            return false;
          }
          break;
      }
    }
    return true;
  }

  private bool CanObjectTemplateSpotSpawn (ObjectTemplateSpot objectTemplateSpot) {
    // The order of these checks matters: the bounds test runs before spots is indexed, and
    // chosenPrefabIndex >= 0 is tested before prefabChances is indexed. A solo prefab is refused
    // once its spot has spawned.
    return null != objectTemplateSpot &&
           objectTemplateSpot.templateSpotIndex >= 0 && objectTemplateSpot.templateSpotIndex < this.spots.Length &&
           this.spots[objectTemplateSpot.templateSpotIndex].chosenPrefabIndex >= 0 &&
           null != this.spots[objectTemplateSpot.templateSpotIndex].prefabChances[this.spots[objectTemplateSpot.templateSpotIndex].chosenPrefabIndex].prefab &&
           this.PrefabObjectTypeChecksOut(ref this.spots[objectTemplateSpot.templateSpotIndex].prefabChances[this.spots[objectTemplateSpot.templateSpotIndex].chosenPrefabIndex].prefab) &&
           (!this.spots[objectTemplateSpot.templateSpotIndex].prefabChances[this.spots[objectTemplateSpot.templateSpotIndex].chosenPrefabIndex].solo ||
            !this.spots[objectTemplateSpot.templateSpotIndex].spawned);
  }

  public void SpawnObjects (
    Transform spawnerAlignment,
    Transform firstSpawnedTransformer
  ) {
    // Determine the preference of objects to spawn
    // Assign all the same one if local and the first spawned transformer are not the
    // same and we have a valid transformer.  Otherwise, just use the chances in the
    // inspector to determine which to spawn.
    ObjectTemplate firstSpawnedObjectTemplate = null;
    if (null != firstSpawnedTransformer) {
      firstSpawnedObjectTemplate = firstSpawnedTransformer.GetComponent<ObjectTemplate>();
    }
    if (
      this.transform != firstSpawnedTransformer &&
      null != firstSpawnedObjectTemplate
    ) {
      for (int i = this.spots.Length, j = 0; j < i; ++j) {
        if (j < firstSpawnedObjectTemplate.spots.Length) {
          // Repeats copy the first template's choices; a spot with no counterpart gets -1, so
          // nothing spawns there.
          this.spots[j].chosenPrefabIndex = firstSpawnedObjectTemplate.spots[j].chosenPrefabIndex;
        } else {
          this.spots[j].chosenPrefabIndex = -1;
        }
      }
    } else {
      Railrider railrider = Railrider.Instance;
      foreach (SpotForPrefabChances spot in this.spots) {
        spot.chosenPrefabIndex = -1;
        int percentageTotalIncludingIndex = 0;
        // Both bounds are inclusive, giving 0 to 100. With chances 30 and 50, a roll of 45 fails
        // the first check (45 <= 30) and picks index 1 (45 <= 80); a roll of 90 picks nothing and
        // leaves -1. If a chosen prefab's type is avoided, a later entry whose cumulative total
        // still covers the roll can be picked instead.
        int randomNumber = Random.Range(0, 101);
        for (int i = spot.prefabChances.Length, j = 0; j < i; ++j) {
          if (randomNumber <= (percentageTotalIncludingIndex + spot.prefabChances[j].chance)) {
            RailriderObject railriderObject = spot.prefabChances[j].prefab.GetComponent<RailriderObject>();
            if (
              null != railriderObject &&
              !railrider.charComp.ShouldAvoidSpawningObjectType(railriderObject.objectType)
            ) {
              spot.chosenPrefabIndex = j;
              break;
            }
          }
          percentageTotalIncludingIndex += spot.prefabChances[j].chance;
        }
      }
    }

    // Spawn from the component prefabs first
    // Store off the pertinent vars for possible use at the end
    this.splineOffset = spawnerAlignment.InverseTransformPoint(this.transform.position);
    // The template's own offset is stored before anything spawns, relative to the spawner
    // alignment.
    ObjectTemplatePrefab[] objectTemplatePrefabComponents = this.GetComponents<ObjectTemplatePrefab>();
    foreach (ObjectTemplatePrefab objectTemplatePrefabComponent in objectTemplatePrefabComponents) {
      if (null != objectTemplatePrefabComponent.prefab) {
        ObjectTemplate.SpawnObjectPrefab(
          objectTemplatePrefabComponent.prefab,
          this.interp,
          this.transform.position,
          this.transform.rotation,
          spawnerAlignment
        );
      }
    }

    // Spawn from the component spot
    ObjectTemplateSpot[] objectTemplateSpotComponents = this.GetComponents<ObjectTemplateSpot>();
    foreach (ObjectTemplateSpot objectTemplateSpotComponent in objectTemplateSpotComponents) {
      // An out-of-range index stops processing of all remaining own spot components, not just this
      // one.
      if (
        objectTemplateSpotComponent.templateSpotIndex < 0 ||
        objectTemplateSpotComponent.templateSpotIndex >= this.spots.Length
      ) {
        break;
      }
      // The spawned flag is inherited from the first template, so a solo prefab already spawned
      // there counts as spawned here as well.
      if (
        null != firstSpawnedObjectTemplate &&
        objectTemplateSpotComponent.templateSpotIndex < firstSpawnedObjectTemplate.spots.Length
      ) {
        this.spots[objectTemplateSpotComponent.templateSpotIndex].spawned =
            firstSpawnedObjectTemplate.spots[objectTemplateSpotComponent.templateSpotIndex].spawned;
      } else {
        this.spots[objectTemplateSpotComponent.templateSpotIndex].spawned = false;
      }
      if (this.CanObjectTemplateSpotSpawn(objectTemplateSpotComponent)) {
        // Solo prefabs spawn only when there is no first template or when this is the first
        // template itself.
        if (
          null == firstSpawnedTransformer ||
          this.transform == firstSpawnedTransformer ||
          !this.spots[objectTemplateSpotComponent.templateSpotIndex].prefabChances[this.spots[objectTemplateSpotComponent.templateSpotIndex].chosenPrefabIndex].solo
        ) {
          if (null != ObjectTemplate.SpawnObjectPrefab(
            this.spots[objectTemplateSpotComponent.templateSpotIndex].prefabChances[this.spots[objectTemplateSpotComponent.templateSpotIndex].chosenPrefabIndex].prefab,
            this.interp,
            this.transform.position,
            this.transform.rotation,
            spawnerAlignment
          )) {
            // The flag is set only when the manager actually returned a transform.
            this.spots[objectTemplateSpotComponent.templateSpotIndex].spawned = true;
          }
        }
      }
    }

    // Spawn from children
    foreach (Transform transformer in this.transform) {
      // Only direct children are visited; grandchildren are not searched.
      objectTemplatePrefabComponents = transformer.GetComponents<ObjectTemplatePrefab>();
      foreach (ObjectTemplatePrefab objectTemplatePrefabComponent in objectTemplatePrefabComponents) {
        if (null != objectTemplatePrefabComponent.prefab) {
          double interpyterp;
          Vector3 childSplineOffset;
          // The child's objects are measured against this.alignment after PreSpawnSetup has moved
          // it, not against the spawner alignment.
          this.PreSpawnSetup(spawnerAlignment, objectTemplatePrefabComponent.transform, out interpyterp, out childSplineOffset);
          ObjectTemplate.SpawnObjectPrefab(
            objectTemplatePrefabComponent.prefab,
            interpyterp,
            this.alignment.TransformPoint(childSplineOffset),
            this.transform.rotation,
            this.alignment
          );
        }
      }

      objectTemplateSpotComponents = transformer.GetComponents<ObjectTemplateSpot>();
      foreach (ObjectTemplateSpot objectTemplateSpotComponent in objectTemplateSpotComponents) {
        // Child spots do not reset their spawned flag, so a solo prefab spawned by a
        // template-level spot or by an earlier child blocks later children that use the same
        // index.
        if (this.CanObjectTemplateSpotSpawn(objectTemplateSpotComponent)) {
          if (
            null == firstSpawnedTransformer ||
            this.transform == firstSpawnedTransformer ||
            !this.spots[objectTemplateSpotComponent.templateSpotIndex].prefabChances[this.spots[objectTemplateSpotComponent.templateSpotIndex].chosenPrefabIndex].solo
          ) {
            double interpyterp;
            Vector3 childSplineOffset;
            this.PreSpawnSetup(spawnerAlignment, objectTemplateSpotComponent.transform, out interpyterp, out childSplineOffset);
            if (null != ObjectTemplate.SpawnObjectPrefab(
              this.spots[objectTemplateSpotComponent.templateSpotIndex].prefabChances[this.spots[objectTemplateSpotComponent.templateSpotIndex].chosenPrefabIndex].prefab,
              interpyterp,
              this.alignment.TransformPoint(childSplineOffset),
              this.transform.rotation,
              this.alignment
            )) {
              this.spots[objectTemplateSpotComponent.templateSpotIndex].spawned = true;
            }
          }
        }
      }
    }

    // Finally, recursively deactivate since we don't need this as is
    // any longer.
    this.gameObject.DeactivateRecursively();
  }

  // NOTE: These help us to know where they are in the scene.
  private void OnDrawGizmos () {
    Gizmos.color = new Color(0, 0.2f, 1, 0.2f); // Blue
    // The translucent fill and the wire outline share a size, so the marker stays visible in the
    // editor from any angle.
    Gizmos.DrawCube(this.transform.position, Vector3.one * 0.333f);
    Gizmos.DrawWireCube(this.transform.position, Vector3.one * 0.333f);
  }
}
