// The game's per-cycle statistics (missing from the decompile).
public class CycleStatTracker
{
	public int cyclesComplete, pointsInCycle, totalPoints, totalDistance;
	public int coinCycleActual, powerCycleActual, healthCycleActual, armorCycleActual;
	public int coinCycleTotal, powerCycleTotal, healthCycleTotal, armorCycleTotal;
	public int enemiesShot, obstaclesPunched, obstaclesDodged, boostsHit;
	float avgSpeed, avgSpeedTime;

	// Everything but cyclesComplete, which the run keeps (Railrider resets it when a level loads).
	public void ResetValues()
	{
		pointsInCycle = totalPoints = totalDistance = 0;
		coinCycleActual = powerCycleActual = healthCycleActual = armorCycleActual = 0;
		coinCycleTotal = powerCycleTotal = healthCycleTotal = armorCycleTotal = 0;
		enemiesShot = obstaclesPunched = obstaclesDodged = boostsHit = 0;
		avgSpeed = avgSpeedTime = 0f;
	}

	public void UpdateAvgSpeed(float speed, float dt)
	{
		avgSpeedTime += dt;
		// The guard skips the update when no time has accumulated, avoiding a divide by zero.
		if (avgSpeedTime > 0f)
			avgSpeed += (speed - avgSpeed) * dt / avgSpeedTime;
	}
}
