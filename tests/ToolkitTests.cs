/*
 * Unit tests for the toolkit beneath the game: gesture input, cursor colliders, pixel movers, the
 * audio and animation managers, the menu stack, text menus and their tags, MenuObject, conditions,
 * sprite highlights and Memory. Each test creates the objects it uses on the reset engine of the
 * Play base. The stub's Time.deltaTime is fixed at 1/60, so frame counts map straight to seconds:
 * 60 frames make one second, 30 make half a second and 12 make 0.2 seconds. Frames steps time
 * without input, while Mouse sets the pointer and button and then runs one frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ToolkitTests : Play {

	/// <summary>
	/// Records every single flag set in each event it receives, leaving out the NONE and ALL
	/// values. Its flags field is the mask that InputFlags reports.
	/// </summary>
	private class Recorder : InputHandler {
		public int flags = (int)InputFlag.ALL;
		public List<InputFlag> seen = new List<InputFlag>();

		protected override int InputFlags(){
			return flags;
		}

		public override void HandleInput(InputEvent inputEvent){
			foreach(InputFlag flag in Enum.GetValues(typeof(InputFlag))){
				if(flag != InputFlag.NONE && flag != InputFlag.ALL && inputEvent.HasFlag(flag))
					seen.Add(flag);
			}
		}
	}

	/// <summary>
	/// Hit is private and Cheer is public, so calls to them show which visibility MenuObject
	/// reaches.
	/// </summary>
	private class Target : MonoBehaviour {
		public string got;
		public bool cheered;

		private void Hit(string value){
			got = value;
		}

		public void Cheer(){
			cheered = true;
		}
	}

	/// <summary>
	/// Cursor tests expect mouse coordinates to land on the same world coordinates through this
	/// camera; for example, (105, 95) falls inside the 20-by-20 box at (100, 100).
	/// </summary>
	private static void Camera(){
		GameObject camera = new GameObject("Camera");
		camera.transform.position = new Vector3(240, 160, -10);
		camera.AddComponent<Camera>();
	}

	private static TextMenu NewMenu(string name, Transform parent = null){
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<RagePixelText>().text = "A\nB";
		return go.AddComponent<TextMenu>();
	}

	private static int Highlighted(TextMenu menu){
		// The highlighted line is the one whose click tag has a colour tag directly before it; the
		// result is -1 when no line has one.
		Match m = Regex.Match(menu.GetComponent<RagePixelText>().Text, "<color=[^>]*><click=(\\d+)>");
		return m.Success ? int.Parse(m.Groups[1].Value) : -1;
	}

	[Fact]
	public void GesturesAreClassedByHeldTimeAndTravelAndSentToEnabledHandlersWhoseFlagsOverlap(){
		Camera();
		Recorder all = new GameObject("all").AddComponent<Recorder>();
		Recorder taps = new GameObject("taps").AddComponent<Recorder>();
		taps.flags = (int)InputFlag.TAP;
		Recorder off = new GameObject("off").AddComponent<Recorder>();
		off.Enabled = false;
		Mouse(10, 10, false);
		// Moving the pointer from the origin with the button up yields MOVE alone.
		Frames(1);
		Assert.Equal(new[] { InputFlag.MOVE }, all.seen);
		all.seen.Clear();
		Mouse(10, 10, true);
		Mouse(10, 10, false);
		// Pressing and releasing on the very next frame gives MOUSE_DOWN and then TAP.
		Assert.Equal(new[] { InputFlag.MOUSE_DOWN, InputFlag.TAP }, all.seen);
		Frames(1);
		all.seen.Clear();
		Mouse(10, 10, true);
		// 20 frames held in place, a third of a second, count as a hold, and the release that
		// follows gives RELEASE.
		Frames(20);
		Assert.Contains(InputFlag.HOLD, all.seen);
		Mouse(10, 10, false);
		Assert.Equal(InputFlag.RELEASE, all.seen.Last());
		all.seen.Clear();
		Mouse(10, 10, true);
		Frames(20);
		// After a long hold, moving 20 units begins a drag; further moves update it, and releasing
		// ends it.
		Mouse(30, 10, true);
		Assert.Equal(InputFlag.DRAG_BEGIN, all.seen.Last());
		Mouse(40, 10, true);
		Assert.Equal(InputFlag.DRAG_UPDATE, all.seen.Last());
		Mouse(40, 10, false);
		Assert.Equal(InputFlag.DRAG_END, all.seen.Last());
		all.seen.Clear();
		Mouse(10, 10, true);
		// The same 20-unit move made within two frames of the press is a swipe, and no HOLD is
		// reported.
		Mouse(30, 10, true);
		Mouse(30, 10, false);
		Assert.Equal(InputFlag.SWIPE, all.seen.Last());
		Assert.DoesNotContain(InputFlag.HOLD, all.seen);
		// The TAP-only recorder saw just the one tap, and the disabled recorder saw nothing.
		Assert.Equal(new[] { InputFlag.TAP }, taps.seen);
		Assert.Empty(off.seen);
	}

	[Fact]
	public void CursorColliderReportsEnterClickAndExit(){
		Camera();
		GameObject item = new GameObject("item");
		item.transform.position = new Vector3(100, 100, 0);
		BoxCollider2D box = item.AddComponent<BoxCollider2D>();
		box.size = new Vector2(20, 20);
		BoxCollider2D far = item.AddComponent<BoxCollider2D>();
		far.size = box.size;
		// The far box is centred 40 units right, covering x = 130 to 150, so the pointer at x =
		// 120 lies in neither box.
		far.center = new Vector2(40, 0);
		CursorCollider cursor = item.AddComponent<CursorCollider>();
		cursor.BoxColliders = new BoxCollider2D[] { box, far };
		List<string> seen = new List<string>();
		cursor.OnMouseEnter = go => seen.Add("enter");
		cursor.OnMouseExit = go => seen.Add("exit");
		cursor.OnMouseClick = go => seen.Add("click " + go.name);
		Frames(1);
		Mouse(105, 95, false);
		Mouse(105, 95, true);
		Mouse(105, 95, false);
		Mouse(120, 95, false);
		Mouse(120, 95, true);
		Mouse(120, 95, false);
		// The click reports the GameObject, and the press at x = 120 gives an exit but no click.
		Assert.Equal(new[] { "enter", "click item", "exit" }, seen);
	}

	[Fact]
	public void PixelMoverFollowsQueuedPathsWithLockedAxesFlipAndAnimations(){
		RagePixelSprite boat = Sprite("boat", 0, 0, "row");
		PixelMover mover = boat.gameObject.AddComponent<PixelMover>();
		mover.flipOnBackwards = true;
		PixelMover.MovePoint point = new PixelMover.MovePoint();
		// The first point moves the boat by (20, 10) from where it stands and plays "row"; the
		// second goes to (5, 5) in world coordinates.
		point.point = new Vector2(20, 10);
		point.animationToPlay = "row";
		mover.Move(point);
		point = new PixelMover.MovePoint();
		point.point = new Vector2(5, 5);
		point.relative = false;
		mover.Move(point);
		GameObject looped = new GameObject("looped");
		looped.SetActive(false);
		PixelMover looping = looped.AddComponent<PixelMover>();
		// Steps of +10 and -10 repeat, so x swings between 0 and 10, while lockY keeps y at 0.
		looping.defaultPath = new PixelMover.MovePoint[] { new PixelMover.MovePoint(), new PixelMover.MovePoint() };
		looping.defaultPath[0].point = new Vector2(10, 10);
		looping.defaultPath[1].point = new Vector2(-10, -10);
		looping.loopDefault = true;
		looping.lockY = true;
		looped.SetActive(true);
		Frames(1);
		Assert.Equal("row", boat.animationName);
		Frames(30);
		// Halfway along its first leg, after half a second, the boat is at x = 10.
		Assert.Equal(10, boat.transform.position.x);
		float farthest = 0;
		for(int i = 0; i < 270; i++){
			EngineHost.RunFrame();
			farthest = Math.Max(farthest, boat.transform.position.x);
		}
		Assert.Equal(20, farthest);
		Assert.Equal(new Vector3(5, 5, 0), boat.transform.position);
		// On the way back toward x = 5 the boat is flipped by 180 degrees about y, and with its
		// queue empty its velocity is zero.
		Assert.Equal(180, boat.transform.rotation.eulerAngles.y);
		Assert.Equal(Vector2.zero, mover.velocity);
		float[] xs = new float[120];
		for(int i = 0; i < xs.Length; i++){
			EngineHost.RunFrame();
			xs[i] = looped.transform.position.x;
		}
		Assert.Equal(new[] { 0f, 10f }, new[] { xs.Min(), xs.Max() });
		Assert.Equal(0, looped.transform.position.y);
	}

	[Fact]
	public void AudioReusesIdleChannelsCapsAndRepeatsSoundsAndStopsPausesMutesAndClears(){
		AudioManager audio = AudioManager.Instance;
		// An unknown clip gives -1, and simultaneous sounds take channels 0 and 1.
		Assert.Equal(-1, audio.PlaySound("missing"));
		Assert.Equal(0, audio.PlaySound("toggle"));
		Assert.Equal(1, audio.PlaySound("back"));
		Frames(61);
		// After 61 frames both clips have ended, so channel 0 is free again and is reused.
		Assert.Equal(0, audio.PlaySound("back"));
		// With these arguments the call returns -1, yet siren plays and is gone after 31 frames,
		// just past 0.5 seconds.
		Assert.Equal(-1, audio.PlaySound("siren", 1, true, .5f));
		Assert.NotNull(Source("siren"));
		Frames(31);
		Assert.Null(Source("siren"));
		audio.PlaySound("toggle", 1, false, 0, 0, true, .2f, .2f);
		Frames(30);
		// After half a second, three channels are playing toggle at once.
		Assert.Equal(3, Channels().Count(c => c.isPlaying && c.clip.name == "toggle"));
		int song = audio.PlaySound("whaleSong");
		audio.muteChannel(song);
		Assert.True(audio.isMuted(song));
		audio.pauseClipOnChannel(song);
		// A paused channel no longer reports isPlaying, so Source finds no whaleSong.
		Assert.Null(Source("whaleSong"));
		audio.Clear();
		// Clear stops the sound channels within 15 frames.
		Frames(15);
		Assert.Null(Source("toggle"));
		Assert.Null(Source("back"));
	}

	[Fact]
	public void MusicFadesBetweenTracksKeepsItsChannelAndTalkChatters(){
		AudioManager audio = AudioManager.Instance;
		audio.playMusic("shanty");
		Assert.Equal(.5f, Source("shanty").volume);
		audio.PlaySound("toggle");
		audio.playMusic("siren");
		Frames(15);
		// Switching tracks fades the old one: a quarter second in, the shanty is between 0.1 and
		// 0.4. Siren then plays and reaches 0.5 after about another half second.
		Assert.InRange(Source("shanty").volume, .1f, .4f);
		Frames(16);
		Assert.NotNull(Source("siren"));
		Frames(31);
		Assert.Equal(.5f, Source("siren").volume);
		audio.musicVolume = .2f;
		// Setting musicVolume takes effect at once, and Clear leaves the music playing.
		Assert.Equal(.2f, Source("siren").volume);
		audio.Clear();
		Assert.NotNull(Source("siren"));
		audio.stopMusic();
		Frames(31);
		// stopMusic fades the volume to 0, but the channel still reports that siren is playing.
		Assert.Equal(0, Source("siren").volume);
		audio.Talk();
		Assert.NotNull(Source("talk"));
		audio.StopTalking();
		Frames(2);
		Assert.Null(Source("talk"));
	}

	[Fact]
	public void AnimationsPlayBySpriteNameCappedRepeatedOnAllThatHaveThemAndTintsFade(){
		// Two sprites share the name "fish", and calls by name reach both of them.
		RagePixelSprite fish = Sprite("fish", 0, 0, "swim"), other = Sprite("fish", 0, 0, "swim"), bird = Sprite("bird", 0, 0, "fly");
		AnimationManager animations = AnimationManager.Instance;
		RagePixelSprite gone = Sprite("gone", 0, 0, "swim");
		animations.SetSprites(new List<RagePixelSprite> { fish, other, bird, gone });
		// gone is destroyed after it is registered, and later calls must pass over it.
		UnityEngine.Object.DestroyImmediate(gone.gameObject);
		animations.NewAnimation("fish", "swim", 0, false, 0, 0, "toggle");
		Assert.True(fish.isPlaying() && other.isPlaying() && !bird.isPlaying());
		// An animation can start a sound along with it.
		Assert.NotNull(Source("toggle"));
		animations.NewAnimation("fish", "swim", .5f, false, 0, 0, "back");
		Frames(32);
		// A cap of 0.5 seconds stops both fish within 32 frames, and the sound started with that
		// call is gone as well.
		Assert.False(fish.isPlaying() || other.isPlaying());
		Assert.Null(Source("back"));
		// With a missing sound, the enumerator ends on its first step.
		Assert.False(animations.CapAnimationLength("fish", "swim", 0, "missing").MoveNext());
		animations.NewAnimation("bird", "fly", 0, true, .2f, .2f, null);
		bird.StopAnimation();
		Frames(13);
		// A repeat time of 0.2 seconds, or 12 frames, restarts the stopped bird within 13 frames.
		Assert.True(bird.isPlaying());
		animations.PlayAnimationOnAllObjects("swim");
		// Only sprites that have "swim" play it: the bird keeps "fly", and the destroyed sprite
		// stays still.
		Assert.True(fish.isPlaying() && bird.animationName == "fly" && !gone.isPlaying());
		animations.SetColor("fish", new Color(1, 0, 0, 1));
		Assert.Equal(new Color(1, 0, 0, 1), other.tintColor);
		animations.SetColor("bird", new Color(0, 0, 0, 0), 1);
		Frames(31);
		// A one-second fade is halfway after 31 frames and exact after 62.
		Assert.InRange(bird.tintColor.a, .4f, .6f);
		Frames(31);
		Assert.Equal(new Color(0, 0, 0, 0), bird.tintColor);
		animations.Clear();
		bird.StopAnimation();
		Frames(13);
		// Clear stops the repeats and forgets the registered sprites.
		Assert.False(bird.isPlaying());
		Assert.Empty(animations.FindSpritesWithName("fish"));
	}

	[Fact]
	public void MenuStackPushesPopsGoesToByNameNextFrameAndUnregistersAndClears(){
		TextMenu a = NewMenu("a"), b = NewMenu("b"), c = NewMenu("c");
		Frames(1);
		// No menu is active until one is pushed.
		Assert.Null(MenuManager.ActiveMenu());
		MenuManager.PushMenu(a);
		MenuManager.PushMenu(b);
		// Pushing a menu disables the one below it, and popping re-enables it.
		Assert.True(b.Enabled && !a.Enabled);
		MenuManager.PopMenu();
		Assert.True(a.Enabled && !b.Enabled);
		// PopMenuIf pops only when its argument is on top; otherwise, or with an empty stack,
		// nothing changes.
		MenuManager.PopMenuIf(b);
		Assert.Same(a, MenuManager.ActiveMenu());
		MenuManager.PopMenuIf(a);
		Assert.Null(MenuManager.ActiveMenu());
		MenuManager.PopMenuIf(b);
		MenuManager.GoToMenu(MenuManager.NameToMenu("c"));
		MenuManager.PushMenuNextFrame(a);
		// A push made with PushMenuNextFrame takes effect only after a frame runs.
		Assert.Same(c, MenuManager.ActiveMenu());
		Frames(1);
		Assert.Same(a, MenuManager.ActiveMenu());
		MenuManager.UnregisterMenu(a);
		// Unregistering removes the menu both from the stack and from the name lookup.
		Assert.Same(c, MenuManager.ActiveMenu());
		Assert.Null(MenuManager.NameToMenu("a"));
		MenuManager.ClearMenus();
		Assert.Null(MenuManager.NameToMenu("b"));
		Assert.Null(MenuManager.NameToMenu("c"));
		UnityEngine.Object.DestroyImmediate(AudioManager.Instance.gameObject);
		// After ClearMenus and the destruction of the AudioManager object, a new menu can be found
		// by name at once, without a frame running.
		Assert.Same(NewMenu("d"), MenuManager.NameToMenu("d"));
	}

	[Fact]
	public void MenuDirectionsClampOrWrapAndCrossLinksPastTheEdge(){
		TextMenu a = NewMenu("a"), b = NewMenu("b");
		// b's text starts with an empty line, and UP at its top leaves no line highlighted.
		b.GetComponent<RagePixelText>().text = "\nA\nB";
		Frames(1);
		a.LinkMenu(b, InputFlag.RIGHT);
		MenuManager.PushMenu(a);
		a.HandleInput(new InputEvent((int)InputFlag.DOWN));
		Assert.Equal(1, Highlighted(a));
		a.HandleInput(new InputEvent((int)InputFlag.DOWN));
		// On two lines, DOWN stops at index 1 unless wrap is set; with wrap, it goes back to 0.
		Assert.Equal(1, Highlighted(a));
		a.wrap = true;
		a.HandleInput(new InputEvent((int)InputFlag.DOWN));
		Assert.Equal(0, Highlighted(a));
		// Moving RIGHT past the edge follows the link to b.
		a.HandleInput(new InputEvent((int)InputFlag.RIGHT));
		Assert.Same(b, MenuManager.ActiveMenu());
		b.HandleInput(new InputEvent((int)InputFlag.UP));
		Assert.Equal(-1, Highlighted(b));
		Assert.True(a.HasEnabledLink());
		a.UnlinkMenu(b);
		Assert.False(a.HasEnabledLink());
	}

	[Fact]
	public void TextMenuSkipsSpacersColoursLinesHidesTextAfterABarAndRunsTags(){
		GameObject root = new GameObject("root");
		root.transform.position = new Vector3(50, 60, 0);
		Target target = new GameObject("target").AddComponent<Target>();
		GameObject prefabs = new GameObject("prefabs");
		prefabs.SetActive(false);
		// The prefab menu sits under an inactive parent and is registered under the path "sub"
		// used by the loadAndPush tag.
		EngineHost.RegisterPrefab("sub", NewMenu("sub", prefabs.transform).gameObject);
		TextMenu menu = NewMenu("menu", root.transform);
		menu.highlightColor = new Color(1, 0, 0, 1);
		menu.selectedColor = new Color(0, 1, 0, 1);
		menu.toggleSound = "toggle";
		menu.confirmSound = "back";
		Frames(1);
		MenuManager.PushMenu(menu);
		string picked = null;
		// ONE hides the text after its bar. The empty line is a spacer. TWO sends Hit to target
		// with "x". THREE loads and pushes sub, plays siren and removes this menu.
		menu.SetMenuText("ONE|hidden\n\nTWO<sendMessage target=target message=Hit messageString=x>\nTHREE<loadAndPush path=sub><playSound name=siren><remove>", s => picked = s);
		Assert.Equal(new[] { "ONE", "TWO", "THREE" }, Lines(menu));
		menu.HandleInput(new InputEvent((int)InputFlag.DOWN));
		// DOWN skips the spacer: TWO has click index 2, counting the empty line, and gets the red
		// highlight and the toggle sound.
		Assert.Contains("<color=255,0,0,255><click=2>TWO", menu.GetComponent<RagePixelText>().Text);
		Assert.NotNull(Source("toggle"));
		menu.HandleInput(new InputEvent((int)InputFlag.SELECT));
		Assert.Equal("x", target.got);
		// The callback receives the raw line with its tags, and selecting TWO plays no confirm
		// sound.
		Assert.StartsWith("TWO<sendMessage", picked);
		Assert.Null(Source("back"));
		menu.HandleInput(new InputEvent((int)InputFlag.DOWN));
		// After a selection, TWO keeps the green selected colour when the highlight moves on.
		Assert.Contains("<color=0,255,0,255><click=2>TWO", menu.GetComponent<RagePixelText>().Text);
		menu.HandleInput(new InputEvent((int)InputFlag.SELECT));
		Assert.NotNull(Source("back"));
		Assert.NotNull(Source("siren"));
		Frames(1);
		// Selecting THREE plays the confirm sound and siren, and the menu is destroyed one frame
		// later.
		Assert.True(menu == null);
		Menu pushed = MenuManager.ActiveMenu();
		Assert.Equal(new Vector3(50, 60, 0), pushed.transform.position);
		// The pushed copy of sub takes the menu's position and its parent, root.
		Assert.Same(root.transform, pushed.transform.parent);
	}

	[Fact]
	public void TagsMatchPlainEndParameterisedAndTokenFormsSkipUnknownOnesAndReadFields(){
		Tag plain = new Tag("remove", "Remove", null);
		Tag fields = new Tag("sendMessage", "SendMessageToTarget", null, TAG_VALIDATION.PARAMETERIZED);
		Tag token = new Tag("c", null, null, TAG_VALIDATION.TOKEN);
		Assert.Equal(TAG_RESPONSE.VALID, plain.Valid("<remove>"));
		Assert.Equal(TAG_RESPONSE.VALID_END, plain.Valid("</remove>"));
		// Extra words inside a plain tag make it invalid, and a tag built with "Nothing" as its
		// fourth argument rejects the same text.
		Assert.Equal(TAG_RESPONSE.INVALID, plain.Valid("<remove x>"));
		Assert.Equal(TAG_RESPONSE.VALID, token.Valid("<c=1,2>"));
		Assert.Equal(TAG_RESPONSE.INVALID, new Tag("remove", null, null, "Nothing").Valid("<remove>"));
		int index = 3;
		TagCheckResult result;
		Assert.True(Tag.CheckTags(new List<Tag> { plain, fields }, ref index, "ab <sendMessage target=\"the ship\" to> x", out result));
		Assert.Same(fields, result.tag);
		// Index 3 is the '<'. Counting "sendMessage" (4 to 14), target="the ship" (16 to 32) and
		// "to" (34, 35), the index ends on the '>' at 36.
		Assert.Equal(36, index);
		Assert.Equal(new[] { "to" }, result.Fields.Components);
		// A quoted value keeps its space, and the bare word becomes a component.
		Assert.Equal("the ship", result.Fields.Evaluated["target"]);
		Assert.Null(result.tag.Close(new object()));
		index = 0;
		Assert.True(Tag.CheckToSkipTag(ref index, "<b>bold<i>"));
		// Skipping "<b>" leaves the index on its '>' at 2, but a '<' before the '>' makes the tag
		// unskippable.
		Assert.Equal(2, index);
		index = 0;
		Assert.False(Tag.CheckToSkipTag(ref index, "<b<i>"));
		Assert.Equal(new[] { "a", "b" }, token.GetParametersFromTag("<c=a,b>"));
	}

	[Fact]
	public void MenuObjectCallsTheMethodOfTheVisibilityItAsksForOnTheTargetsScript(){
		Target script = new GameObject("target").AddComponent<Target>();
		MenuObject button = new GameObject("button").AddComponent<MenuObject>();
		button.target = script.gameObject;
		button.function = "Cheer";
		button.OnSelection();
		// With publicFunction false, only the private Hit is reached and the public Cheer is not
		// called; with it true, only Cheer is reached.
		Assert.False(script.cheered);
		button.publicFunction = true;
		button.OnSelection();
		Assert.True(script.cheered);
		button.function = "Hit";
		button.message = "psst";
		button.OnSelection();
		Assert.Null(script.got);
		button.publicFunction = false;
		button.OnSelection();
		Assert.Equal("psst", script.got);
	}

	[Fact]
	public void ConditionsCompareSavedValuesAndAllMustHold(){
		Memory.SetString("gold", "5");
		SetOnConditional set = new GameObject("set").AddComponent<SetOnConditional>();
		// No conditions at all count as holding.
		Assert.True(set.Check());
		SetOnConditional.ConditionalItem.Evaluator[] holding = { SetOnConditional.ConditionalItem.Evaluator.EQ, SetOnConditional.ConditionalItem.Evaluator.LTE, SetOnConditional.ConditionalItem.Evaluator.GTE };
		set.Conditionals = holding.Select(e => Condition("gold", e, "5")).ToArray();
		Assert.True(set.Check());
		set.Conditionals = new[] {
			Condition("gold", SetOnConditional.ConditionalItem.Evaluator.GT, "4.5"),
			Condition("gold", SetOnConditional.ConditionalItem.Evaluator.LT, "6"),
			Condition("gold", SetOnConditional.ConditionalItem.Evaluator.NEQ, "5.0"),
			Condition("none", SetOnConditional.ConditionalItem.Evaluator.LT, "1") };
		// All four must hold. "5" counts as different from "5.0", and an unset key still satisfies
		// LT "1".
		Assert.True(set.Check());
		set.Conditionals[2].eval = SetOnConditional.ConditionalItem.Evaluator.EQ;
		// Changing the third condition to EQ fails, since "5" and "5.0" do not match.
		Assert.False(set.Check());
	}

	private static SetOnConditional.ConditionalItem Condition(string variable, SetOnConditional.ConditionalItem.Evaluator eval, string value){
		SetOnConditional.ConditionalItem item = new SetOnConditional.ConditionalItem();
		item.variable = variable;
		item.eval = eval;
		item.value = value;
		return item;
	}

	[Fact]
	public void HighlightOutlinesTheSpriteWithFourCopiesThatKeepItsFrameAndTint(){
		RagePixelSprite ship = Sprite("ship", 50, 50, "sail");
		SpriteHighlight outline = new GameObject("outline").AddComponent<SpriteHighlight>();
		outline.Highlight(ship, new Color(1, 0, 0, 1));
		RagePixelSprite[] copies = ship.transform.Cast<Transform>().Select(t => t.GetComponent<RagePixelSprite>()).ToArray();
		// The four copies sit one unit left, right, down and up, at z = 0.01.
		Assert.Equal(new[] { new Vector3(49, 50, .01f), new Vector3(51, 50, .01f), new Vector3(50, 49, .01f), new Vector3(50, 51, .01f) }, copies.Select(c => c.transform.position));
		Assert.All(copies, c => Assert.Equal("HighlightMaterial", c.renderer.material.name));
		Assert.All(copies, c => Assert.Equal(new Color(1, 0, 0, 1), c.renderer.material.color));
		ship.PlayNamedAnimation("sail");
		ship.GoToFrame(3);
		Frames(1);
		// Each copy follows the sprite's frame, and SetTintColor recolours them all.
		Assert.All(copies, c => Assert.Equal(3, c.GetCurrentCellIndex()));
		outline.SetTintColor(new Color(0, 0, 1, 1));
		Assert.All(copies, c => Assert.Equal(new Color(0, 0, 1, 1), c.renderer.material.color));
		outline.Clear();
		Frames(1);
		// Clear removes the copies within a frame.
		Assert.Empty(ship.transform.Cast<Transform>());
	}

	[Fact]
	public void MemoryKeepsFloatsAndStringsAcrossRunsAndHasNoSavesWithoutAFolder(){
		Assert.Empty(Memory.SaveFiles());
		Memory.SetFloat("musicVolume", .25f);
		Memory.SetString("name", "Ahab");
		string folder = Application.persistentDataPath;
		Application.persistentDataPath = folder + "-other";
		// Values are read from the file under the current persistentDataPath, so a different
		// folder shows none, and switching back restores them.
		Assert.Equal("", Memory.GetString("name"));
		Application.persistentDataPath = folder;
		Assert.Equal(.25f, Memory.GetFloat("musicVolume"));
		Assert.Equal("Ahab", Memory.GetString("name"));
	}
}
