// Stand-in for the RagePixel text renderer (not RagePixel): keeps the markup and draws nothing.
// Each <click=N>...</click> span gets a CursorCollider on a child object named N, with a box over
// the span at a fixed glyph size, the first line's top left at the text's position.
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class RagePixelText : MonoBehaviour {

	public class TextCollider {
		public CursorCollider cursorCollider;
	}

	public const float GLYPH_WIDTH = 8;
	public const float LINE_HEIGHT = 12;

	// the text that the scene gives it
	public string text;
	public List<TextCollider> textColliders = new List<TextCollider>();
	private string markup;

	// The markup as set; what shows is the markup less its tags.
	public string Text {
		get { return markup; }
		set {
			markup = value;
			LayOutColliders();
		}
	}

	// Colliders are kept by name across redraws, so a hovered item stays hovered.
	private void LayOutColliders(){
		List<TextCollider> previous = textColliders;
		textColliders = new List<TextCollider>();
		string[] lines = markup.Split('\n');
		for(int line = 0; line < lines.Length; line++){
			int column = 0;
			int start = 0;
			string item = null;
			foreach(Match token in Regex.Matches(lines[line], "<[^>]*>|<|[^<]+")){
				if(token.Value.StartsWith("<click=")){
					item = token.Value.Substring(7, token.Length - 8);
					start = column;
				}else if(token.Value == "</click>" && item != null){
					TextCollider textCollider = previous.Find(c => c.cursorCollider.name == item);
					if(textCollider == null)
						textCollider = NewCollider(item);
					previous.Remove(textCollider);
					textColliders.Add(textCollider);
					BoxCollider2D box = textCollider.cursorCollider.GetComponent<BoxCollider2D>();
					box.center = new Vector2((start + column) * GLYPH_WIDTH / 2, -(line + .5f) * LINE_HEIGHT);
					box.size = new Vector2((column - start) * GLYPH_WIDTH, LINE_HEIGHT);
					item = null;
				}else if(token.Value.Length == 1 || token.Value[0] != '<'){
					column += token.Length;
				}
			}
		}
		foreach(TextCollider unused in previous)
			Destroy(unused.cursorCollider.gameObject);
	}

	private TextCollider NewCollider(string item){
		GameObject itemObject = new GameObject(item);
		itemObject.transform.parent = transform;
		itemObject.transform.localPosition = Vector3.zero;
		TextCollider textCollider = new TextCollider();
		textCollider.cursorCollider = itemObject.AddComponent<CursorCollider>();
		textCollider.cursorCollider.BoxColliders = new BoxCollider2D[] { itemObject.AddComponent<BoxCollider2D>() };
		return textCollider;
	}
}
