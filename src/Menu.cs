/*
 * Base for input-driven menus. Each registers with MenuManager on Awake, starts disabled, and
 * keeps a highlighted and a selected index that HandleInput moves. A direction press that does not
 * move the highlight hands control to a linked menu. Every Enabled change and input ends in
 * UpdateMenu, and the protected tag methods let option text push, pop, load or message objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Unity adds a MenuManager component to any object that carries a Menu.
/// </summary>
[RequireComponent( typeof(MenuManager) )]
public abstract class Menu : InputHandler {

	[System.Serializable]
	public class MenuLink{
		public Menu menu;
		public InputFlag inputDirection;

		public MenuLink(Menu _menu, InputFlag _inputDir){
			menu = _menu;
			inputDirection = _inputDir;
		}
	}
	
	/// <summary>
	/// TextMenu clears this on the first selection it handles, so that one is silent and later ones
	/// play confirmSound.
	/// </summary>
	public bool ignoreConfirmSound = true;
	protected int selectedIndex;
	protected int highlightedIndex;
	protected bool highlight = true;
	/// <summary>
	/// Set by MenuManager.RegisterMenu; OnDestroy only unregisters while it is true.
	/// </summary>
	public bool registeredAsMenu = false;
	public string confirmSound;
	public string toggleSound;

	protected int maxIndex;
	public bool wrap;

	public bool pushOnAwake;
	
	public MenuLink[] linkedMenus;
	protected List<MenuLink> linkages;

	/// <summary>
	/// Enabling also turns the highlight back on; disabling leaves it as is, and either way the
	/// menu redraws.
	/// </summary>
	public override bool Enabled{
		get {
			return base.Enabled;
		}
		set {
			if (value) {
				highlight = value;
			}
			base.Enabled = value;

			UpdateMenu ();
		}
	}

	// display option for unselected freeform options
	public virtual void UpdateMenu(){

	}

	public virtual bool CanPush(){
		return true;
	}
	
	protected virtual bool CheckMenuLinks(InputEvent inputEvent){
		// The first link whose direction is in the event and whose menu accepts a push wins: this
		// menu leaves the stack, or is just disabled if not on top, and the linked one is pushed.
		foreach (MenuLink link in linkages) {
			if (inputEvent.HasFlag(link.inputDirection) && link.menu != null && link.menu.CanPush()) {
				MenuManager.PopMenuIf(this);
				MenuManager.PushMenu(link.menu);
				AudioManager.Instance.PlaySound(toggleSound);
				return true;
			}
		}
		
		return false;
	}

	public override void Awake(){
		base.Awake ();
		MenuManager.RegisterMenu (this);
		Enabled = false;

		// Links added through LinkMenu before Awake already built the list, so it is not rebuilt
		// and they are kept.
		if (linkages == null)
			BuildLinkages ();
	}

	private void BuildLinkages(){
		linkages = new List<MenuLink> ();
		if (linkedMenus != null) {
			foreach (MenuLink link in linkedMenus) {
				linkages.Add (link);
			}
			
			if (pushOnAwake) {
				MenuManager.PushMenu (this);
			}
		}
	}

	private void OnApplicationQuit()
	{
		// Lets OnDestroy skip unregistering while the application quits.
		registeredAsMenu = false;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if (registeredAsMenu) {
			MenuManager.UnregisterMenu (this);
		}

		base.OnDestroy ();
	}

	public void LinkMenu( Menu menu, InputFlag inputDir ){
		if (linkages == null)
			BuildLinkages ();
		linkages.Add (new MenuLink (menu, inputDir));
	}

	public bool HasEnabledLink(){
		if (linkages != null) {
			foreach (MenuLink m in linkages) {
				if (m.menu.Enabled)
					return true;
			}
		}
		return false;
	}

	// unlink a menu
	public void UnlinkMenu( Menu menu ){
		if (linkages != null) {
			// Stepping back after a removal keeps the next entry, now shifted into slot i, from
			// being skipped.
			for (int i = 0 ; i < linkages.Count ; ++i) {
				if (linkages[i].menu == menu) {
					linkages.Remove (linkages [i]);
					--i;
				}
			}
		}
	}

	protected override int InputFlags ()
	{
		return (int)InputFlag.UP | (int)InputFlag.DOWN | (int)InputFlag.LEFT | (int)InputFlag.RIGHT | (int)InputFlag.SELECT;
	}

	public override void HandleInput (InputEvent inputEvent)
	{
		if (maxIndex == 0) {
			return ;
		}
		
		highlight = true;
		bool newInput = false;
		if(inputEvent.HasFlag(InputFlag.UP)){
			highlightedIndex--;
			newInput = true;
		}
		if(inputEvent.HasFlag(InputFlag.DOWN)){
			highlightedIndex++;
			newInput = true;
		}
		
		// With maxIndex 3 at index 0, pressing UP: wrap gives (-1+3)%3 = 2, no wrap clamps to 0.
		// Either differs from -1, so the edge press goes to CheckMenuLinks instead of the toggle
		// sound, as does input with no move.
		int modHighlighted = wrap ? (highlightedIndex + maxIndex) % maxIndex : Mathf.Clamp (highlightedIndex, 0, maxIndex-1);
		if (highlightedIndex != modHighlighted || !newInput) {
			highlightedIndex = modHighlighted;
			CheckMenuLinks( inputEvent );
		} else {
			AudioManager.Instance.PlaySound( "toggle" );
		}

		if (inputEvent.HasFlag (InputFlag.SELECT)) {
			selectedIndex = highlightedIndex;		
		}

		UpdateMenu ();
	}

	// methods available from button press tags
	protected void Go( string targetMenu )
	{
		MenuManager.GoToMenu( MenuManager.NameToMenu( targetMenu ) );
	}

	protected void Pop( TagCheckResult result )
	{
		if ( MenuManager.ActiveMenu() == this ) {
			MenuManager.PopMenu();
		}
	}

	protected void Remove( TagCheckResult result )
	{
		// Destroying the object unregisters this menu through OnDestroy.
		Destroy(gameObject);
	}

	// plays the sound that the tag's name field names
	protected void PlaySound( TagCheckResult result )
	{
		TagFieldResult stats = result.Fields;
		if (stats.Evaluated.ContainsKey ("name")) {
			AudioManager.Instance.PlaySound( stats.Evaluated["name"] );
		}
	}

	// takes a path and instantiates a prefab at that location
	protected void LoadObjectAtPath( TagCheckResult result )
	{
		TagFieldResult stats = result.Fields;
		if (stats.Evaluated.ContainsKey ("path")) {
			Instantiate( Resources.Load(stats.Evaluated["path"]) as GameObject );
		}
	}

	// sends a message to a gameobject
	protected void SendMessageToTarget( TagCheckResult result )
	{
		TagFieldResult stats = result.Fields;	
		// set a target specified by the tag	
		if (stats.Evaluated.ContainsKey ("target")) {
			string targetName = stats.Evaluated ["target"];

			// get the message for the target
			if (stats.Evaluated.ContainsKey ("message")) {
				string targetMessage = stats.Evaluated["message"];

				if ( stats.Evaluated.ContainsKey("messageString")){
					// Both target and message are needed; messageString, when given, is passed as
					// the message's argument.
					GameObject.Find(targetName).SendMessage( targetMessage,stats.Evaluated["messageString"] );
				} else {
					GameObject.Find(targetName).SendMessage( targetMessage );
				}
			}
		}
	}

	// load a new menu and push it into the stack
	protected void LoadAndPushMenu( TagCheckResult result )
	{
		TagFieldResult stats = result.Fields;
		if (stats.Evaluated.ContainsKey ("path")) {
			// update this menu before pushing another
			UpdateMenu();

			// make new menu
			Menu submenu = (Instantiate( Resources.Load(stats.Evaluated["path"]) as GameObject ) as GameObject).GetComponent<Menu>();

			// shift submenu to match top menu
			submenu.transform.position = submenu.transform.position + transform.parent.position;
			// The prefab's own position was added to this menu's parent position, so it acts as an
			// offset within the same parent.
			submenu.transform.parent = transform.parent;

			MenuManager.PushMenu( submenu );
		}
	}


	// perform custom behaviors when popped/pushed
	public virtual void OnPop()
	{
		
	}
	
	/// <summary>
	/// MenuManager calls OnPush when a menu is pushed or uncovered by a pop, and OnPop on the top
	/// menu when it is popped or covered.
	/// </summary>
	public virtual void OnPush()
	{
		
	}
}
