// The game's InGameShop (missing from the decompile): the 3D shop set-piece behind the shop UI, showing the player model in the chosen suit.
using UnityEngine;

public class InGameShop : MonoBehaviour {
	// The model RailriderModel.ChangeMaterial re-skins (it needs a renderer and a parent): the regular or the heavy one.
	public GameObject shopModel;
	public GameObject regularModel;
	public GameObject heavyModel;

	void Awake() {
		Railrider rr = Railrider.Instance;
		if (rr) {
			rr.inGameShop = this;
		}
		if (null == regularModel) {
			// An unassigned regularModel falls back to the model set as shopModel.
			regularModel = shopModel;
		}
	}

	// As MenuCamera.SetCharacterModel: suit 7 (Colossus) uses the heavy model.
	public void SetCharacterModelInGameShop(int materialIndex, bool preview) {
		Railrider rr = Railrider.Instance;
		// Outside preview, materialIndex is ignored and the model's current index is used.
		int curMatIndex = preview ? materialIndex : rr.modComp.materialIndex;
		// Without a heavyModel, suit 7 stays on the regular model.
		bool heavy = curMatIndex == 7 && null != heavyModel;
		if (null != heavyModel) {
			if (heavy) {
				heavyModel.ActivateRecursively();
			} else {
				heavyModel.DeactivateRecursively();
			}
		}
		if (null != regularModel) {
			if (heavy) {
				regularModel.DeactivateRecursively();
			} else {
				regularModel.ActivateRecursively();
			}
		}
		// shopModel ends up as whichever model was just activated.
		shopModel = heavy ? heavyModel : regularModel;
	}
}
