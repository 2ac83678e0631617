/*
 * Winds the coin run around a spiral. Begin picks a per-run step of 10 to 25 degrees in a random
 * direction and a random start angle. Each Spawn adds the step before spawning, while TrySpawn
 * leaves offset and spiral rotation alone.
 */
using UnityEngine;

public class Sequence_Uber_Stream : Sequence_Uber
{
	private float		_spiralDir				= 15.0f;
	
	public override void Begin ()
	{
		base.Begin();
		
		_spiralDir				= Random.Range(10.0f, 25.0f);
		if(Random.Range(0, 2) == 0)
		{
			_spiralDir	*= -1.0f;
		}

		spawnInitialSpiralRotation	= Random.Range(-180.0f, 180.0f);
		
	}
	
	public override bool ShouldSetSpawnOffsetInTrySpawn()
	{
		return(false);
	}
	public override bool ShouldSetSpawnSpiralRotationInTrySpawn()
	{
		return(false);
	}
	
	public override Transform Spawn (bool isPartner, int num, ref Transform zeroTransformer, ref ObjectType refSpawnType, ref double refSpawnInterp, ref int refSpawnObjectPoolIndex, ref ObjectPool refSpawnObjectPool)
	{
		// With step -15 and start 100, successive coins sit at 85, 70, 55 and so on.
		spawnInitialSpiralRotation	+= _spiralDir;
		return(base.Spawn(isPartner, num, ref zeroTransformer, ref refSpawnType, ref refSpawnInterp, ref refSpawnObjectPoolIndex, ref refSpawnObjectPool));
	}
}
