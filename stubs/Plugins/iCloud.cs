// Stand-in for Prime31 iCloud: no changes ever arrive (the events are declared and never raised).
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class iCloudManager : MonoBehaviour
{
	public class iCloudDocument {}
	public static event Action<ArrayList> keyValueStoreDidChangeEvent;
	public static event Action entitlementsMissingEvent;
	public static event Action<List<iCloudDocument>> documentStoreUpdatedEvent;
}
