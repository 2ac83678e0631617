/*
 * Plays a credits roll as a spawn sequence whose spawn type is always its main object type,
 * inherited from Sequence_OneType. Awake reads every credit element of the "Credits" XML resource
 * into a list. Each SetNextSpawnInterp call advances a shared index and pushes the next spawn
 * point along the falling guide by that entry's spawnGap. The following Spawn then fills the
 * spawned GraphicHelper_Credit from the same entry, so the two calls must alternate in that order.
 * Once the index runs past the last entry, the credits are marked played and the footer fade tween
 * starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Globalization;

public class Sequence_Credits : Sequence_OneType {
    /// <summary>
    /// Awake keeps this sprite's UITweener with tweenGroup 2 as the footer fade-out tweener.
    /// </summary>
    public UISprite faderSprite;
    private UITweener _fadeOutTweener;
    public UILabel categoryLabel;
    /// <summary>
    /// Pending category text. It is only copied into categoryLabel in OnCategoryFadedOut, so the
    /// old text stays visible while the label fades out.
    /// </summary>
    private string categoryText;
    private List<CreditElement> _creditElements = new List<CreditElement>();
    private GraphicHelper_Credit _lastGraphicHelper;
    /// <summary>
    /// -1 means no entry is selected yet, and a value equal to the entry count means the roll is
    /// finished. Spawn only reads entries for 0 to Count-1.
    /// </summary>
    private int _currentIdx = -1;
    private bool _isFadedIn;
    /// <summary>
    /// Both fade pairs start in the faded-out state, and the callbacks below always flip each pair
    /// together.
    /// </summary>
    private bool _isFadedOut = true;
    private bool _isCategoryFadedIn;
    private bool _isCategoryFadedOut = true;

    protected override ObjectManager objectManager {
        get {
            return base.objectManager;
        }
        // Any assigned manager is replaced by the Railrider's graphicsObjectManager when that
        // whole chain is non-null. The passed value is used only as a fallback.
        set {
            Railrider railrider = Railrider.Instance;
            if (null != railrider && (null != railrider.objectManager) && (null != railrider.objectManager.graphicsObjectManager))
            {
                base.objectManager = railrider.objectManager.graphicsObjectManager;
            }
            else
            {
                base.objectManager = value;
            }
        }
    }

    public override void Awake() { 
        base.Awake();
        _currentIdx = -1;
        // LoadCredits clears the list first, so calling it again does not duplicate entries.
        LoadCredits();
        if(null != faderSprite) {
            UITweener[] ts = faderSprite.GetComponents<UITweener>();
            if(null != ts && ts.Length > 0) {
                foreach(UITweener t in ts) {
                    // If several tweeners share group 2, the last one found is kept. It is
                    // disabled so the footer does not fade before the roll ends.
                    if(t.tweenGroup == 2) {	// Credits Footer
                        _fadeOutTweener = t;
                        _fadeOutTweener.enabled = false;
                    }
                }
            }
        }
    }

    public override void Start() {
        base.Start();
        // The footer tween is disabled again here and in Begin, so it stays idle until
        // SetNextSpawnInterp passes the last entry.
        if(null != _fadeOutTweener) {
            _fadeOutTweener.enabled = false;
        }
    }

    public override void Begin() {
        base.Begin();
        // The index is reset to -1 so the following SetNextSpawnInterp moves it to 0 and places
        // the first credit one spawnGap ahead.
        _currentIdx = -1;
        SetNextSpawnInterp();
        Railrider railrider = Railrider.Instance;
        if(null != railrider) {
            if(null != railrider.hudComp && null != railrider.hudComp.hudElements) {
                railrider.hudComp.hudElements.SetHUDAlpha(0.0f);
            }
            railrider.extraTimeScale = 1.0f;
        }
        if(null != _fadeOutTweener) {
            _fadeOutTweener.enabled = false;
        }
    }
    
    public override void End () {
        base.End();
        Railrider railrider = Railrider.Instance;
        if(null != railrider) {
            railrider.extraTimeScale = 1.0f;
        }
    }

    public override void SetNextSpawnInterp() {
        Railrider railrider = Railrider.Instance;
        // Once the index has reached Count, this guard makes later calls do nothing, so the
        // finishing branch runs once per Begin. For example, with 3 entries the calls move the
        // index 0, 1, 2 using each gap, the fourth call hits 3 and finishes, and a fifth call is
        // ignored.
        if ((null != railrider) && (null != railrider.movComp) && (_creditElements.Count > 0) 
                                                              && (_currentIdx < _creditElements.Count)) {
            _currentIdx++;
            if(_currentIdx < _creditElements.Count)
                railrider.fallingGuide.IncrementInterp(ref nextSpawnInterp, _creditElements[_currentIdx].spawnGap);
            else {
                // Just set it somewhere far.
                railrider.fallingGuide.IncrementInterp(ref nextSpawnInterp, 1024.0);
                // The credits are recorded as played at the moment the last entry has been used
                // up, not when the fade completes.
                railrider.charComp.missionManager.SetCreditsPlayed();
                if(null != _fadeOutTweener) {
                    _fadeOutTweener.Play(true);
                    _fadeOutTweener.Reset();
                }
            }
        }
    }

    public override Transform Spawn (bool isPartner, int num, ref Transform zeroTransformer, ref ObjectType refSpawnType, ref double refSpawnInterp, ref int refSpawnObjectPoolIndex, ref ObjectPool refSpawnObjectPool) {
        // The base class picks and places the pooled object. This override only rewrites its text
        // and layout from the current entry.
        Transform t = base.Spawn (isPartner, num, ref zeroTransformer, ref refSpawnType, ref refSpawnInterp, ref refSpawnObjectPoolIndex, ref refSpawnObjectPool);
        if(null != t) {
            _lastGraphicHelper = t.GetComponent<GraphicHelper_Credit>();
            if(null != _lastGraphicHelper) {
                // The index is -1 before Begin and Count after the last entry. Either case falls
                // through to the blank spawn below.
                if(_currentIdx >= 0 && _creditElements.Count > 0 && _currentIdx < _creditElements.Count) {
                    _lastGraphicHelper.header.text = _creditElements[_currentIdx].headerText;
                    _lastGraphicHelper.body.text = _creditElements[_currentIdx].bodyText;
                    _lastGraphicHelper.timeScale = _creditElements[_currentIdx].timeScale;
                    // Update the offset (Y only for now)
                    Vector3 p = _lastGraphicHelper.header.transform.transform.localPosition;
                    p.y = _creditElements[_currentIdx].offsetY;
                    _lastGraphicHelper.header.transform.transform.localPosition = p;
                    p = _lastGraphicHelper.body.transform.transform.localPosition;
                    p.y = _creditElements[_currentIdx].offsetY;
                    _lastGraphicHelper.body.transform.transform.localPosition = p;

                    // A category change happens only when the entry had a categoryText attribute;
                    // an empty attribute still counts. Playing the group 2 tweens fades the label
                    // out, and the new text waits in categoryText.
                    if(null != categoryLabel && _creditElements[_currentIdx].categoryText != null) {
                        categoryText = _creditElements[_currentIdx].categoryText;
                        UITweener[] ts = categoryLabel.GetComponents<UITweener>();
                        if(null != ts && ts.Length > 0) {
                            foreach(UITweener t2 in ts) {
                                if(t2.tweenGroup == 2) {
                                    t2.Play(true);
                                    t2.Reset();
                                }
                            }
                        }
                    }

                }
                else {
                    // Empty 'optimized' spawn
                    _lastGraphicHelper.header.text = string.Empty;
                    _lastGraphicHelper.body.text = string.Empty;
                    // This uses the same 0.5 that LoadCredits falls back to for an unparseable
                    // timeScale.
                    _lastGraphicHelper.timeScale = 0.5f;
                    Vector3 p = _lastGraphicHelper.header.transform.transform.localPosition;
                    p.y = 0.0f;
                    _lastGraphicHelper.header.transform.transform.localPosition = p;
                    p = _lastGraphicHelper.body.transform.transform.localPosition;
                    p.y = 0.0f;
                    _lastGraphicHelper.body.transform.transform.localPosition = p;
                }
            }
        }
        else {
            // This is cleared so it never points at an object from an earlier spawn.
            _lastGraphicHelper = null;
        }

        return t;
    }

    /** Load credit configuration from the "Credits" resource. **/
    private bool LoadCredits() {
        Railrider railrider = Railrider.Instance;
        _creditElements.Clear();
        TextAsset textAsset = (TextAsset)Resources.Load("Credits", typeof(TextAsset));
        MemoryStream memoryStream = new MemoryStream(textAsset.bytes);
        XmlTextReader xmlTextReader = new XmlTextReader(memoryStream);
        // With no resolver, external DTDs or entities referenced by the XML are not fetched.
        xmlTextReader.XmlResolver = null;
        while (xmlTextReader.Read ()) {
            // Each <credit> start element becomes one entry, in document order. Other elements are
            // skipped.
            if (xmlTextReader.IsStartElement("credit")) {
                CreditElement ce = new CreditElement();

                // Major requirement
                ce.spawnGap = float.Parse(xmlTextReader.GetAttribute("spawnGap"), CultureInfo.InvariantCulture);

                // Optional
                ce.headerText = xmlTextReader.GetAttribute("headerText");
                // A missing or empty header becomes string.Empty, so the Replace below never runs
                // on null.
                if(string.IsNullOrEmpty(ce.headerText))
                    ce.headerText = string.Empty;
                // The %version% token is swapped for bundleVersion only when a Railrider instance
                // exists. Otherwise it stays literal.
                if(null != railrider)
                    ce.headerText = ce.headerText.Replace("%version%", railrider.bundleVersion);
                ce.bodyText = xmlTextReader.GetAttribute("bodyText");
                if(string.IsNullOrEmpty(ce.bodyText))
                    ce.bodyText = string.Empty;
                if(null != railrider)
                    ce.bodyText = ce.bodyText.Replace("%version%", railrider.bundleVersion);
                // categoryText stays null when the attribute is absent, and Spawn reads null as
                // "leave the category unchanged".
                ce.categoryText = xmlTextReader.GetAttribute("categoryText");
                if(null != railrider && ce.categoryText != null)
                    ce.categoryText = ce.categoryText.Replace("%version%", railrider.bundleVersion);
                // An absent attribute leaves the field at its CreditElement default. A present but
                // unparseable one is set to 0.5, because TryParse writes 0 on failure.
                // AllowThousands lets "1,000.5" parse as 1000.5.
                string att = xmlTextReader.GetAttribute("timeScale");
                if(string.IsNullOrEmpty(att) == false) {
                    if(!float.TryParse(att, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ce.timeScale))
                        ce.timeScale = 0.5f;
                }
                att = xmlTextReader.GetAttribute("offsetY");
                if(string.IsNullOrEmpty(att) == false) {
                    // Same pattern as timeScale, but an unparseable offsetY falls back to 0.
                    if(!float.TryParse(att, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out ce.offsetY))
                        ce.offsetY = 0.0f;
                }

                _creditElements.Add(ce);
            }
        }

        return true;
    }

    #region Fade in/out
    private void OnFadedIn() {
        _isFadedIn = true;
        _isFadedOut = false;
    }
    private void OnFadedOut() {
        // Completing the fade-out ends the credits by loading the main menu.
        _isFadedOut = true;
        _isFadedIn = false;
        Railrider railrider = Railrider.Instance;
        if(null != railrider) {
            railrider.LoadMainMenuFromInGame();
        }
    }
    private void OnCategoryFadedIn() {
        _isCategoryFadedIn = true;
        _isCategoryFadedOut = false;
        if(null == categoryLabel) { return; }
    }
    private void OnCategoryFadedOut() {
        _isCategoryFadedOut = true;
        _isCategoryFadedIn = false;
        if(null == categoryLabel) { return; }
        // The new category text is applied while the label is hidden. The label is then faded back
        // in with the group 1 tweens.
        categoryLabel.text = categoryText;
        UITweener[] ts = categoryLabel.GetComponents<UITweener>();
        if(null != ts && ts.Length > 0) {
            foreach(UITweener t in ts) {
                if(t.tweenGroup == 1) {	// Category header
	                t.Play(true);
	                t.Reset();
                }
            }
        }
    }
    #endregion
}
