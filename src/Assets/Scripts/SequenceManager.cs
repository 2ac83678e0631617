/*
 * Switches the active sequence and drives its spawning. Assigning CurrentSequence ends the old
 * sequence and begins the new one, with null falling back to defaultSequence, unless the current
 * sequence refuses to yield. Update then polls the active sequence every frame. The manager
 * survives scene loads and registers itself on the Railrider instance.
 */
using UnityEngine;

public class SequenceManager : RailriderBase
{
    public Sequence defaultSequence;
    public Sequence uberSequence;
    public Sequence uberStreamSequence;

    private Sequence currentSequence;

    public bool bOnBossSeq;

    public Sequence CurrentSequence
    {
        get
        {
            return currentSequence;
        }
        set
        {
            Sequence newSequence = value;
            if (null == newSequence)
                newSequence = defaultSequence;

            if (null != newSequence && newSequence.isBoss)
                bOnBossSeq = true;
            else
                bOnBossSeq = false;

            // Reassigning the same non-boss sequence restarts it with Begin and never calls End.
            if (currentSequence == newSequence)
            {
                if (null != currentSequence && !currentSequence.isBoss)
                    currentSequence.Begin();
                return;
            }
            else if (null != currentSequence)
            {
                // An onlyEndForDefault sequence only yields to a boss or the default, unless it is
                // uber and the new sequence can force-end uber.
                if ((currentSequence.onlyEndForDefault && !newSequence.isBoss && defaultSequence != newSequence) &&
                        (!currentSequence.isUber || !newSequence.canForceEndUber))
                    return;
                else if (currentSequence.isBoss)
                {
                    // A robot boss sequence stays active while its robotBoss still exists.
                    Sequence_RobotBoss sequenceRobotBoss = currentSequence as Sequence_RobotBoss;
                    if (null != sequenceRobotBoss && null != sequenceRobotBoss.robotBoss)
                        return;
                }
            }

            Sequence oldSequence = currentSequence;
            // End runs while currentSequence is null.
            currentSequence = null;

            if (null != oldSequence)
                oldSequence.End();

            currentSequence = newSequence;
            if (null != currentSequence)
                currentSequence.Begin();
        }
    }

    public override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this.gameObject);

        Railrider railrider = Railrider.Instance;
        if (railrider)
            railrider.sequenceManager = this;
    }

    private void Update()
    {
        // spawnTick advances only on frames where TrySpawn succeeds and spawnNum is zero or below.
        if (null != currentSequence && currentSequence.TrySpawn() && currentSequence.spawnNum <= 0)
            currentSequence.spawnTick++;
    }
}
