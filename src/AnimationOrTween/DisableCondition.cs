/*
 * Disable conditions numbered -1, 0 and 1, lining up with Direction's values.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
