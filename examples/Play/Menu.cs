// The start: the menu scene (menu_scene): "MenuTransform" with the MenuCamera, its transforms and the character models.
using UnityEngine;

public static partial class Scenes
{
	static void Menu()
	{
		new GameObject("menu_scene");
		GameObject go = new GameObject("MenuTransform");
		MenuCamera mc = Get<MenuCamera>(go);
		// The out arguments write the regular and heavy models straight into the camera's fields.
		mc.menuTransform = Place("menuTransform", go.transform, out mc.mainMenuModel, out mc.mainMenuHeavyModel);
		// The helmet model shares the Regular holder of the main-menu placement.
		mc.mainMenuHelmetModel = MenuModel("mainMenuHelmetModel", mc.mainMenuModel.transform.parent);
		mc.shopEquipTransform = Place("shopEquipTransform", go.transform, out mc.upgradesModel, out mc.upgradesHeavyModel);
		mc.missionTransform = Place("missionTransform", go.transform, out mc.missionModel, out mc.missionHeavyModel);
		mc.optionsTransform = Place("optionsTransform", go.transform, out mc.optionsModel, out mc.optionsHeavyModel);
		mc.shopUpgradeTransform = Go("shopUpgradeTransform", go.transform).transform;
		mc.viperRoomTransform = Go("viperRoomTransform", go.transform).transform;
		// These two have no models but start inactive like the placements.
		mc.shopUpgradeTransform.gameObject.active = mc.viperRoomTransform.gameObject.active = false;
	}

	// A camera placement (inactive until the code shows it) with the regular and heavy suit models, each under its own holder.
	static Transform Place(string name, Transform parent, out GameObject regular, out GameObject heavy)
	{
		GameObject place = Go(name, parent);
		regular = MenuModel(name + "Model", Go("Regular", place.transform).transform);
		heavy = MenuModel(name + "HeavyModel", Go("Heavy", place.transform).transform);
		// Deactivated after the models are made, so the models stay hidden until the placement is
		// shown.
		place.active = false;
		return place.transform;
	}

	static GameObject MenuModel(string name, Transform parent)
	{
		GameObject m = Go(name, parent);
		// One material named after the model. LookCombat prints this name for the shop model.
		Get<SkinnedMeshRenderer>(m).materials = new[] { Mat(name) };
		return m;
	}
}
