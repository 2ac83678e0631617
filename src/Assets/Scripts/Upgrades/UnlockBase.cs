/*
 * Requires each unlock to report its type and log a segment event.
 */
using UnityEngine;

public abstract class UnlockBase {
	
	public abstract UNLOCKTYPE GetUnlockType();
	public abstract void LogEventPlayerSegment();
	
};
