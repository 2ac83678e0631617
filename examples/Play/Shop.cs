// The start: the shop's NGUI parts: the IAP store's item lists inside the clipping panels its tabs switch.
using UnityEngine;

public static partial class Scenes
{
	static void IAPStore(InteractionIAP p)
	{
		// Each list is a UIGrid inside its own clipping panel, and both panels are children of the
		// store.
		p.coinList = Go("coinList", (p.coinClippingPanel = Go("coinClippingPanel", p.transform, typeof(UIPanel))).transform, typeof(UIGrid));
		p.orbList = Go("orbList", (p.orbClippingPanel = Go("orbClippingPanel", p.transform, typeof(UIPanel))).transform, typeof(UIGrid));
	}
}
