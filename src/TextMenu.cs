/*
 * Turns a block of text into a selectable list: each line is an option, and tags in angle brackets
 * on a line call Menu's tag methods when that option is selected. Keys, mouse handlers and
 * SetMenuText change the indices and call UpdateMenu, which compares them with the last values to
 * skip blank lines, run the chosen line's tags and callback, and redraw the text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TextMenu : Menu {
	
	// colors highlighted matching option
	public Color highlightColor;
	public Color selectedColor;
	
	// defines the raw text options
	public string textOptions;
	/// <summary>
	/// Replaced on every SetMenuText call, so a call without a callback clears it; it receives the
	/// whole raw line, tags included.
	/// </summary>
	public Action<string> OnSelection;
	
	private List<Tag> tags;
	
	// the text should be assigned to the same object as this script
	private RagePixelText textObject;
	
	/// <summary>
	/// UpdateMenu acts on a selection only when selectedIndex differs from this, so selecting the
	/// same option twice in a row runs it once.
	/// </summary>
	private int lastSelected = -1;
	private int lastHighlighted = -1;
	
	public bool horizontal;
	
	private string[] menuItems;
	
	/// <summary>
	/// Enabling restores the last selection so it is not run again; disabling redraws before and
	/// after the flag changes.
	/// </summary>
	public override bool Enabled {
		get {
			return base.Enabled;
		}
		set {
			if ( value ) {
				selectedIndex = lastSelected;
			} else {
				UpdateMenu() ;
			}
			base.Enabled = value;
		}
	}
	
	// Use this for initialization
	void Start () {
		
		tags = new List<Tag>();

		tags.Add( new Tag( "loadAndPush", "LoadAndPushMenu", null, TAG_VALIDATION.PARAMETERIZED ) );
		tags.Add( new Tag( "sendMessage", "SendMessageToTarget", null, TAG_VALIDATION.PARAMETERIZED ) );
		tags.Add( new Tag( "remove", "Remove", null, TAG_VALIDATION.STANDARD ) );
		tags.Add( new Tag( "setMode", "SetMode", null, TAG_VALIDATION.PARAMETERIZED ) );
		tags.Add( new Tag( "loadDialog", "LoadDialog", null, TAG_VALIDATION.PARAMETERIZED ) );
		tags.Add( new Tag( "loadSet", "LoadSet", null, TAG_VALIDATION.PARAMETERIZED ) );
		tags.Add( new Tag( "playSound", "PlaySound", null, TAG_VALIDATION.PARAMETERIZED ) );

		textObject = GetComponent<RagePixelText>();
		SetMenuText( textObject.text );
	}
	
	public void SetMenuText( string source, Action<string> callback = null )
	{
		OnSelection = callback;
		if ( source != null ) {
			textOptions = source;
			BuildMenu( source );
		} else {
			menuItems = new string[0];
		}

		UpdateMenu();
	}
	
	public void BuildMenu( string source )
	{
		// Blank lines count as options: "A", blank, "B" gives maxIndex 3, and UpdateMenu steps the
		// highlight over the blank one.
		menuItems = source.Split( '\n' );
		
		maxIndex = menuItems.Length;
		highlight = true;
		highlightedIndex = 0;
		selectedIndex = -1;
	}
	
	public override void UpdateMenu()
	{
		if (menuItems == null) {
			return;
		}

		if(menuItems.Length == 0){
			return;
		}

		// modify the highlighted index until you land on a valid location
		if( lastHighlighted != highlightedIndex && highlightedIndex != -1 && highlightedIndex < menuItems.Length-1 ){
			// Moving up steps back over blank lines and may reach -1; moving down stops at the
			// last item. With A, blank, B: 0 to 1 lands on 2, 2 to 1 lands on 0.
			if(lastHighlighted >= highlightedIndex){
				while( highlightedIndex >= 0 && menuItems[highlightedIndex].Trim().Equals(string.Empty) ){
					--highlightedIndex;
				}
			} else {
				while( menuItems[highlightedIndex].Trim().Equals(string.Empty) && highlightedIndex < menuItems.Length-1 ){
					++highlightedIndex;
				}
			}
		}
		lastHighlighted = highlightedIndex;
		
		// after selection changes - trigger select operations
		if (selectedIndex != lastSelected) {
			int justSelected = selectedIndex;
			lastSelected = selectedIndex;

			if( justSelected >= 0 && justSelected < maxIndex ){
				string selection = menuItems[ justSelected ];
				if( selection.IndexOf( '<' ) != -1 ){
					// Each pass cuts the line to its next '<', parses one tag there, strips it and
					// opens or closes it; a failed parse ends the loop.
					do{
						int offset =0;
						selection = selection.Substring( selection.IndexOf( '<' ) );
						TagCheckResult result;

						if( Tag.CheckTags( tags, ref offset, selection, out result ) ){
							// Replace strips every copy of the tag text, so an identical tag
							// repeated on the line runs once.
							selection = selection.Replace(result.tagString,string.Empty);
							switch(result.response){
							case TAG_RESPONSE.VALID:
								result.tag.Open( this, result);
								break;
							case TAG_RESPONSE.VALID_END:
								result.tag.Close( this );
								break;
							}
						} else {
							selection = null;
						}
					} while( selection != null && selection.IndexOf( '<' ) != -1 );
				}

				if(OnSelection != null){
					OnSelection( menuItems[justSelected] );
				}

				if (ignoreConfirmSound) {
					ignoreConfirmSound = false;
				} else if (confirmSound != null) {
					AudioManager.Instance.PlaySound (confirmSound);
				}
			}
		}
		
		// colorize the text based on the proper indices
		string displayText = string.Empty;
		for (int i = 0 ; i < menuItems.Length ; ++i) {
			string targetLine = menuItems[i];
			if( targetLine.Contains ( "|" ) ){
				targetLine = targetLine.Split ('|')[0];
			}
			
			// The mouse handlers parse the hovered object's name as the index, and a name that
			// fails to parse gives 0.
			targetLine = "<click="+i+">" + targetLine + "</click>";
			// Highlight color wins over selected color and only shows while highlight is on and
			// the menu is enabled.
			if( i == highlightedIndex && highlight && Enabled ){
				displayText += BuildColorTag( targetLine, highlightColor );
			} else if(i == selectedIndex) {
				displayText += BuildColorTag( targetLine, selectedColor );
			} else {
				displayText += targetLine;
			}

			displayText += horizontal ? " | " : "\n";
		}

		if (textObject != null) {
			textObject.Text = displayText;
			foreach( RagePixelText.TextCollider textCollider in textObject.textColliders ){
				// Assigning replaces the handlers from the last redraw; each acts only while this
				// menu or a linked one is enabled.
				textCollider.cursorCollider.OnMouseEnter = 
					(GameObject item) =>
					{
						if( Enabled || HasEnabledLink() ){
							int.TryParse(item.name, out highlightedIndex);
							Enabled = true;
							UpdateMenu ();
						}
					};
				textCollider.cursorCollider.OnMouseExit = 
					(GameObject item) =>
					{
						if( Enabled || HasEnabledLink() ){
							highlightedIndex = -1;
							// Leaving an option clears the highlight, and this menu disables
							// itself when a linked menu is enabled.
							if( HasEnabledLink() )
								Enabled = false;
							UpdateMenu ();
						}
					};
				textCollider.cursorCollider.OnMouseClick = 
					(GameObject item) =>
					{
						if( Enabled || HasEnabledLink() ){
							selectedIndex = highlightedIndex;
							UpdateMenu ();
						}
					};
			}
		}
	}
	
	// handles the inputs sent to the text menu
	public override void HandleInput( InputEvent inputEvent )
	{
		// Same movement rules as Menu.HandleInput, but a horizontal menu moves with LEFT and
		// RIGHT.
		if (maxIndex == 0) {
			return ;
		}
		
		highlight = true;
		bool newInput = false;
		// vertical is default
		if(inputEvent.HasFlag(horizontal ? InputFlag.LEFT : InputFlag.UP)){
			highlightedIndex--;
			newInput = true;
		}
		if(inputEvent.HasFlag(horizontal ? InputFlag.RIGHT : InputFlag.DOWN)){
			highlightedIndex++;
			newInput = true;
		}

		int modHighlighted = wrap ? (highlightedIndex + maxIndex) % maxIndex : Mathf.Clamp (highlightedIndex, 0, maxIndex-1);
		if (highlightedIndex != modHighlighted || !newInput) {
			highlightedIndex = modHighlighted;
			CheckMenuLinks( inputEvent );
			// added movement - horizontal or wrap
			if( wrap && selectedIndex != modHighlighted ){
				// This branch also runs for input with no move, so with wrap set the toggle sound
				// plays whenever the highlight differs from the selection.
				AudioManager.Instance.PlaySound( toggleSound );
			}
		} else {
			if(toggleSound != null)
				AudioManager.Instance.PlaySound( toggleSound );
		}
		
		if (inputEvent.HasFlag (InputFlag.SELECT)) {
			selectedIndex = highlightedIndex;		
		}

		UpdateMenu ();
	}
	
	// add extras in addition to closing
	public override void OnPush()
	{
		base.OnPush ();
	}
	
	/// <summary>
	/// Channels scale to 0-255 and truncate: Color(1, 0.5, 0, 1) gives &lt;color=255,127,0,255&gt;.
	/// </summary>
	private string BuildColorTag( string embeddedText, Color color )
	{
		return "<color="+(int)(color.r*255)+","+(int)(color.g*255)+","+(int)(color.b*255)+","+(int)(color.a*255)+">"
			+embeddedText+"</color>";
	}
}
