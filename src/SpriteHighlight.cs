/*
 * Draws an outline around a RagePixel sprite with four copies shifted one unit left, right, down
 * and up, each tinted with a highlight material and parented to the sprite. Highlight builds a
 * stripped template from the sprite, clones it four times and destroys the template. While the
 * parent plays, Update copies its current row and cell into each copy, and Clear destroys the
 * copies. In standalone mode Start highlights parent or each child sprite.
 */
using UnityEngine;
using System;

public class SpriteHighlight : MonoBehaviour {

	public RagePixelSprite parent;
	private RagePixelSprite[] highlightSprites;
	private bool initialized;
	public Color color;
	public bool standalone;

	/// <summary>
	/// Each offset sits 0.01 further along z than the sprite.
	/// </summary>
	private Vector3[] offsets = new Vector3[4] {
		new Vector3(-1, 0, .01f),
		new Vector3(1, 0, .01f),
		new Vector3(0, -1, .01f),
		new Vector3(0, 1, .01f)
	};

	private void Start () {
		if(standalone){
			// Names containing "__Highlight" mark copies, which are skipped so that copies are not
			// highlighted again.
			if(parent != null && !parent.name.Contains("__Highlight"))
				Highlight(parent,color);
			else if(!name.Contains("__Highlight")){
				foreach(Transform transform in this.transform){
					if(transform.gameObject.GetComponent<RagePixelSprite>() != null)
						Highlight(transform.gameObject.GetComponent<RagePixelSprite>(),color);
				}
			}
		}
	}

	public void Highlight(RagePixelSprite sprite, Color _color,float zPosition = 0.0f) {
		initialized = true;
		parent = sprite;
		color = _color;

		if(highlightSprites != null)
		{
			Clear();
		}

		highlightSprites = new RagePixelSprite[4];

		GameObject _parent = Instantiate(parent.gameObject, parent.transform.position, parent.transform.rotation) as GameObject;
		// The template's children are renamed and destroyed so that each copy holds only the
		// sprite, and each mesh is instanced separately.
		foreach(Transform t in _parent.transform)
		{
			t.name += "__Highlight__CarriedChild";
			if(t.GetComponent<MeshFilter>() != null)
				t.GetComponent<MeshFilter>().mesh = Instantiate(parent.GetComponent<MeshFilter>().mesh) as Mesh;
			Destroy(t.gameObject);
		}
		_parent.name += "__Highlight__Parent";
		_parent.GetComponent<MeshFilter>().mesh = Instantiate(parent.GetComponent<MeshFilter>().mesh) as Mesh;
		_parent.GetComponent<RagePixelSprite>().playAnimation = false;

		for(int i = 0; i < 4; i++) {
			highlightSprites[i] = (Instantiate(_parent,
				parent.transform.position + offsets[i] + (zPosition*Vector3.forward),
				parent.transform.rotation) as GameObject).GetComponent<RagePixelSprite>();
			// Destroy is deferred to the end of the frame, so the template's children are still
			// cloned and have to be stripped again here.
			foreach(Transform t in highlightSprites[i].transform)
			{
				t.name += "__Highlight__CarriedChild";
				if(t.GetComponent<MeshFilter>() != null)
					t.GetComponent<MeshFilter>().mesh = Instantiate(parent.GetComponent<MeshFilter>().mesh) as Mesh;
				Destroy(t.gameObject);
			}
			highlightSprites[i].name += "__Highlight";
			highlightSprites[i].GetComponent<MeshFilter>().mesh = Instantiate(parent.GetComponent<MeshFilter>().mesh) as Mesh;

			highlightSprites[i].transform.parent = parent.transform;
			highlightSprites[i].useCustomMaterial = true;
			highlightSprites[i].renderer.material = Resources.Load("Materials/HighlightMaterial") as Material;
			highlightSprites[i].renderer.material.mainTexture = parent.renderer.material.mainTexture;
			highlightSprites[i].renderer.material.color = color;
		}
		DestroyImmediate(_parent);
	}

	public void SetTintColor(Color tintColor) {
		foreach(RagePixelSprite o in highlightSprites)
			o.renderer.material.color = tintColor;
	}

	public void Update() {
		if(parent != null && parent.isPlaying())
		{
			foreach(RagePixelSprite o in highlightSprites) {
				if(o != null) {
					o.selectRow(parent.GetCurrentRowIndex());
					o.selectCell(parent.GetCurrentCellIndex());
					o.refreshMesh();
				}
			}
		}
	}

	public void Clear() {
		if(initialized)
		{
			foreach(RagePixelSprite o in highlightSprites) {
				if(o != null) {
					Destroy(o.gameObject);
				}
			}
		}
	}
}
