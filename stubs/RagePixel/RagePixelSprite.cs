// Stand-in for the RagePixel sprite renderer (not RagePixel): a plain sprite record that draws
// nothing. It keeps a frame, a tint and the rows of named animations that the scene gives it.
using UnityEngine;

public class RagePixelSprite : MonoBehaviour {

	public Color tintColor = new Color(1, 1, 1, 1);
	public int animationSpeed = 1;
	public bool playAnimation = true;
	public bool useCustomMaterial;
	public RagePixelRow[] rows = { new RagePixelRow() };
	// the animation last played
	public string animationName;

	private int rowIndex;
	private int cellIndex;
	private bool playing;

	// SpriteHighlight copies the mesh and material that the renderer would hold.
	private void Awake () {
		if(GetComponent<MeshFilter>() == null)
			gameObject.AddComponent<MeshFilter>().mesh = new Mesh();
		if(GetComponent<MeshRenderer>() == null)
			gameObject.AddComponent<MeshRenderer>().material = new Material();
	}

	public void GoToFrame(int frame){
		cellIndex = frame;
	}

	public void SetTintColor(Color color){
		tintColor = color;
	}

	public RagePixelRow GetCurrentRow(){
		return rows[rowIndex];
	}

	// Plays a name that the current row has; any other name is ignored.
	public void PlayNamedAnimation(string name){
		if(GetCurrentRow().GetAnimationByName(name) != null){
			animationName = name;
			playing = true;
		}
	}

	public void StopAnimation(){
		playing = false;
	}

	public bool isPlaying(){
		return playing;
	}

	public void selectRow(int index){
		rowIndex = index;
	}

	public void selectCell(int index){
		cellIndex = index;
	}

	public int GetCurrentRowIndex(){
		return rowIndex;
	}

	public int GetCurrentCellIndex(){
		return cellIndex;
	}

	public void refreshMesh(){
	}
}

public class RagePixelRow {
	public RagePixelAnimation[] animations = new RagePixelAnimation[0];

	public RagePixelAnimation GetAnimationByName(string name){
		foreach(RagePixelAnimation animation in animations){
			if(animation.name == name)
				return animation;
		}
		return null;
	}
}

public class RagePixelAnimation {
	public string name;
}
