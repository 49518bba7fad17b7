using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

// handles tracking of menus, menu switches, menu objects
public class MenuManager : Manager {

	private static MenuManager instance;

	// list of menus with weights and the stacked menu arrangement
	protected List<Menu> menus;
	protected Stack<Menu> activeMenus;	
	protected Dictionary<string, Menu> menusByName;
	
	protected override void Init()
	{
		menus = new List<Menu> ();
		activeMenus = new Stack<Menu> ();
		menusByName = new Dictionary<string, Menu> ();
	}
	
	public static MenuManager Instance 
	{
		get
		{
			return GetInstance( ref instance ) ;
		}
		private set{}
	}

	public static void RegisterMenu( Menu menu )
	{
		// During shutdown nothing registers, so no new manager is created while objects are
		// destroyed.
		if (shuttingDown) {
			return;
		}

		// adding itself to the list of menus
		// disables the component by default
		Instance.menus.Add (menu);

		// search of the dictionary for the menu's name
		// this lets us easily get the menu from its name
		if (Instance.menusByName.ContainsKey (menu.gameObject.name)) {
			// A later menu with the same object name replaces the name lookup, but both stay in
			// the list.
			Instance.menusByName [menu.gameObject.name] = menu;
		} else {
			Instance.menusByName.Add (menu.gameObject.name, menu);
		}
		menu.registeredAsMenu = true;
		menu.Enabled = false;
	}

	public static void ClearMenus(){
		for (int i = Instance.menus.Count - 1 ; i >= 0 ; --i) {
			UnregisterMenu (Instance.menus [i]);
		}
	}

	public static void UnregisterMenu( Menu menu )
	{
		if (shuttingDown) {
			return;
		}
		
		// removes the menu from our list
		if (Instance.menus.Contains (menu)) {
			// The menu is popped first so the stack top never points at an unregistered menu.
			if ( menu == ActiveMenu() ){
				PopMenu();
			}
			Instance.menus.Remove( menu );

			// scrap all menus links
			foreach(Menu m in Instance.menus)
			{
				m.UnlinkMenu( menu );
			}

			// Only this menu's own entry goes; a later menu with the same name keeps its entry.
			if ( NameToMenu( menu.gameObject.name ) == menu ) {
				Instance.menusByName.Remove( menu.gameObject.name );
			}
		}
	}

	// adds a new menu condition to the list and updates the menu state accordingly
	public static void PushMenu( Menu menu )
	{
		if (shuttingDown) {
			return;
		}
		
		// if this is a menu we don't know about, then we're done!
		if ( !Instance.menus.Contains( menu ) ) {
			// An unknown menu is not pushed. The stack is only tidied.
			Instance.UpdateActiveMenus ();
			return;
		}
		
		// deactivate all the menus
		Instance.DeactivateMenus();

		// activate this menu
		menu.Enabled = true;
		// The old top stays on the stack, disabled, and gets OnPop. The new top gets OnPush.
		if (Instance.activeMenus.Count > 0) {
			Instance.activeMenus.Peek().OnPop();
		}
		menu.OnPush();

		Instance.activeMenus.Push(menu);

		// update based on changes
		Instance.UpdateActiveMenus ();
	}

	public static void PushMenuNextFrame( Menu menu )
	{
		// Reads the field rather than Instance, so the manager must already exist.
		instance.StartCoroutine (PushMenuRoutine (menu));
	}

	protected static IEnumerator PushMenuRoutine( Menu menu )
	{
		yield return new WaitForEndOfFrame ();
		PushMenu (menu);
	}

	// removes the most recently added menu
	public static void PopMenu()
	{
		if (shuttingDown) {
			return;
		}
		// The stack must not be empty: Stack.Peek throws on an empty stack.
		Instance.activeMenus.Peek().OnPop();

		Instance.activeMenus.Pop ().Enabled = false;
		if (Instance.activeMenus.Count > 0) {
			// The menu underneath is enabled again and gets OnPush again.
			Instance.activeMenus.Peek().Enabled = true;
			Instance.activeMenus.Peek().OnPush();
		}
	}

	public static void PopMenuIf( Menu menu )
	{
		// If the menu is not on top it is only disabled. UpdateActiveMenus then drops it if it
		// sits on top.
		if ( Instance.activeMenus.Count > 0 && Instance.activeMenus.Peek () == menu) {
			PopMenu();
		} else {
			menu.Enabled = false;
		}
		
		// update based on changes
		Instance.UpdateActiveMenus ();
	}
	
	public static Menu ActiveMenu()
	{
		if (Instance.activeMenus.Count > 0) {
			return Instance.activeMenus.Peek();
		}
		return null;
	}

	private void UpdateActiveMenus()
	{	
		if (activeMenus == null || activeMenus.Count == 0) {
			return ; // nothing to do
		}
		
		Menu top = activeMenus.Peek ();
		if ( top != null && menus.Contains(top) && top.Enabled ) {
			return; // top is not null and is on (no updates)
		}
		
		// Pops destroyed, unregistered or disabled menus from the top until an enabled one is
		// found. That one gets OnPush.
		while (activeMenus.Count > 0) {
			if(top == null || !menus.Contains(top) || !top.Enabled ){
				activeMenus.Pop ();
				if (activeMenus.Count > 0) {
					top = activeMenus.Peek ();
				}
			} else {
				top.OnPush();
				break ;
			}
		}
	}

	public static void GoToMenu( Menu menu )
	{
		if (shuttingDown) {
			return;
		}

		// if this is a menu we don't know about, then we're done!
		if ( !Instance.menus.Contains( menu ) ) {
			return;
		}

		// go to the selected menu
		Instance.UpdateActiveMenus ();
		// Unlike PushMenu, no OnPop or OnPush runs, and older entries stay underneath.
		Instance.DeactivateMenus ();
		menu.Enabled = true;
		Instance.activeMenus.Push (menu);
	}

	// look up the menu based on its name
	public static Menu NameToMenu( string menuName )
	{
		if (shuttingDown) {
			return null;
		}

		// Unknown names give null, which GoToMenu then ignores.
		if ( Instance.menusByName.ContainsKey( menuName ) ) {
			return Instance.menusByName[ menuName ];
		}
		return null;
	}

	private void DeactivateMenus()
	{
		foreach (Menu menu in menus) {
			menu.Enabled = false;
		}
	}
}
