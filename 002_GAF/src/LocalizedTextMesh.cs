/*
 * Swaps a tk2d bitmap text for a Unity TextMesh using built-in Arial when the current language is
 * one of five listed, and swaps back for other languages. OnEnable waits until the end of the
 * frame, then compares that need with wasDynamic so each swap happens once per change. The tk2d
 * component stays on the object and supplies text, anchor, scale and wrap width. Its materials are
 * kept in lastMaterial for the return trip, and while the TextMesh exists Update mirrors new tk2d
 * text into it.
 */
using UnityEngine;
using System.Collections;

public class LocalizedTextMesh : MonoBehaviour {
	
	Material[] lastMaterial;

	Font _bFont;
	public Font BuiltinFont{
		get{
			if(_bFont == null){
				_bFont = Resources.GetBuiltinResource<Font>("Arial.ttf");
			}
			return _bFont;
		}
	}
	
	bool wasDynamic;
	
	string lastText;

	void Update(){
		// tm is null outside fallback, so nothing is copied then.
		if(tm != null && lastText != tktm.text){
			lastText = tktm.text;
			tm.text = tktm.text;
		}
	}

	tk2dTextMesh tktm;

	void Awake(){
		tktm = GetComponent<tk2dTextMesh>();
	}

	void OnEnable(){
		StartCoroutine(OnLocalize0());
	}

	IEnumerator OnLocalize0(){
		yield return new WaitForEndOfFrame();
		OnLocalize();
	}

	void OnLocalize(){
		if(needsDynamic(I2.Loc.LocalizationManager.CurrentLanguage) && wasDynamic == false){ // if need dynamic and wasnt dynamic
			wasDynamic = true;
			FallbackToDynamicFont();
		}
		else if(needsDynamic(I2.Loc.LocalizationManager.CurrentLanguage) == false && wasDynamic){ // if not need dynamic and was dynamic
			wasDynamic = false;
			UnFallbackToDynamicFont();
		}
	}
	
	void UnFallbackToDynamicFont(){
		if(tm == null){
			return;
		}
		StartCoroutine(UnFallbackToDynamicFontCoroutine());
	}
	
	IEnumerator UnFallbackToDynamicFontCoroutine(){
		// The TextMesh's current text is carried back into the tk2d mesh, which gets a fresh
		// MeshFilter to replace the one destroyed on fallback.
		string txt = tm.text;
		DestroyImmediate(tm);
		DestroyImmediate(GetComponent<TextWidthLimiter>());
		MeshFilter filt = gameObject.AddComponent<MeshFilter>();
		tk2dTextMesh tk2dMesh = GetComponent<tk2dTextMesh>();
		tk2dMesh.meshFilter = filt;
		filt.sharedMesh = tk2dMesh.mesh;
		tk2dMesh.enabled = true;
		MeshRenderer meshRendererComponent = GetComponent<MeshRenderer>();
		meshRendererComponent.materials = lastMaterial;
		tk2dMesh.text = txt;
		tm = null;
		yield return new WaitForEndOfFrame();
	}
	
	bool needsDynamic(string currentLanguage)
	{
		// IndexOf matches exactly, so language names must equal these strings, including case.
		string[] s = new string[]{
			"Russian",
			"Japanese",
			"Korean",
			"Chinese (Simplified)",
			"Chinese (Traditional)"
		};
		return System.Array.IndexOf<string>(s, currentLanguage) > -1;
	}
	
	void FallbackToDynamicFont(){
		StartCoroutine(FallbackToDynamicFontCoroutine());
	}
	
	TextMesh tm;

	IEnumerator FallbackToDynamicFontCoroutine(){
		// The original materials are saved before being replaced by one empty slot, and the
		// reverse swap restores them.
		DestroyImmediate(GetComponent<MeshFilter>());
		MeshRenderer meshRendererComponent = GetComponent<MeshRenderer>();
		lastMaterial = meshRendererComponent.materials;
		meshRendererComponent.materials = new Material[1];
		tk2dTextMesh otm = GetComponent<tk2dTextMesh>();
		tm = gameObject.AddComponent<TextMesh>();
		float width = otm.wordWrapWidth;
		tm.fontSize = 30;
		tm.font = BuiltinFont;
		// The tk2d x scale times 17 is truncated to an int: a scale of 0.1 gives 1.7, which
		// becomes 1.
		tm.characterSize = (int)(otm.scale.x * 17);
		tm.anchor = otm.anchor;
		// The anchor name is lowercased, so "UpperLeft" aligns left and "MiddleCenter" centers;
		// names with neither align right.
		string tmAl = tm.anchor.ToString().ToLower();
		if(tmAl.Contains("center")){
			tm.alignment = TextAlignment.Center;
		}
		else if(tmAl.Contains("left")){
			tm.alignment = TextAlignment.Left;
		}
		else{
			tm.alignment = TextAlignment.Right;
		}
		tm.lineSpacing = .85f;
		tm.fontStyle = FontStyle.Normal;
		tm.text = otm.text;
		// The wrap width comes from WidthLimiterAmount when present, otherwise from the tk2d
		// wordWrapWidth times the local x scale.
		if(gameObject.GetComponent<WidthLimiterAmount>()){
			gameObject.AddComponent<TextWidthLimiter>().myWidth = gameObject.GetComponent<WidthLimiterAmount>().amount;
		}
		else{
			gameObject.AddComponent<TextWidthLimiter>().myWidth = width * otm.transform.localScale.x;
		}
		UpdateColor();
		yield return new WaitForEndOfFrame();
	}

	private void UpdateColor()
	{
		tk2dTextMesh originalBitmapText = GetComponent<tk2dTextMesh>();
		if(originalBitmapText){
			TextMesh mytext = gameObject.GetComponent<TextMesh>();
			CustomColorIfForeign cif = gameObject.GetComponent<CustomColorIfForeign>();

			if(mytext != null){
				if(cif != null){ // store initial color
					cif.initialColor = mytext.color;
				}
				// Fonts whose name contains "basic" keep the tk2d color. Otherwise the
				// CustomColorIfForeign color is used if present, after its initialColor is saved.
				mytext.color = originalBitmapText.font.name.Contains("basic") ? originalBitmapText.color:(cif != null ? cif.color:mytext.color);
			}
			else if(cif){
				originalBitmapText.color = cif.initialColor;
			}
		}
	}
}
