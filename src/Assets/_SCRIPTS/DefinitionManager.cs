// The game's UI definition holder (missing from the decompile): the reference NGUI atlases and fonts and their HD/SD/LD variants that Railrider swaps.
using UnityEngine;

public class DefinitionManager : MonoBehaviour
{
	/// <summary>
	/// Each asset appears as the reference plus its HD, SD and LD variants. The Panels fields are
	/// arrays of each.
	/// </summary>
	public UIAtlas[] referenceAtlasPanels, hdAtlasPanels, sdAtlasPanels, ldAtlasPanels;
	public UIAtlas referenceAtlas, hdAtlas, sdAtlas, ldAtlas;
	public UIAtlas referenceAtlasLoading, hdAtlasLoading, sdAtlasLoading, ldAtlasLoading;
	public UIAtlas referenceAtlasInapp, hdAtlasInapp, sdAtlasInapp, ldAtlasInapp;
	public UIFont referenceFontOptimus, hdFontOptimus, sdFontOptimus, ldFontOptimus;
	public UIFont referenceFontReadable, hdFontReadable, sdFontReadable, ldFontReadable;
}
