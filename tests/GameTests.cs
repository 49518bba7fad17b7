/*
 * End-to-end tests that build the game scene, drive it with the same "move", "click" and "wait"
 * commands a user types, or with raw frames, and then check menu text, playing audio channels,
 * object positions and the event lists of GameManager. The Play base gives each test a reset
 * engine, a fresh save folder and Random seeded with 7, so the constellations and positions come
 * out the same on every run. Many tests call Enter, which puts an event on the first constellation
 * and the ship at x = 200, then steps up to 600 frames until that event is triggered. Menu lines
 * sit 12 units apart from y = 194 downward: 194 is the first line, 182 the second and 170 the
 * third.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play {

	[Fact]
	public void MainMenuShowsItsLinesHighlightsOnHoverAndRunsTagsOnClick(){
		StartMenu();
		// With no started_game key and no Saves folder, only these two lines are offered.
		Assert.Equal(new[] { "NEW GAME", "BACK" }, Lines(scene.menu));
		Assert.True(scene.menu.GetComponent<MainMenu>().box[0].gameObject.activeSelf);
		// Hovering over BACK, the second line at y = 182, wraps it in a yellow colour tag ahead of
		// its click index 1. Lines strips tags, so the raw Text is checked instead.
		Run("move 176 182");
		Assert.Contains("<color=255,255,0,255><click=1>BACK", scene.menu.GetComponent<RagePixelText>().Text);
		// Clicking BACK plays the "back" sound, leaves the menu reference comparing equal to null
		// and makes StartMenu the active menu.
		Run("click 176 182");
		Assert.NotNull(Source("back"));
		Assert.True(scene.menu == null);
		Assert.Equal("StartMenu", MenuManager.ActiveMenu().name);
	}

	[Fact]
	public void MainMenuOffersContinueAfterAGameAndLoadGameWhenSavesExist(){
		// A started_game key and a single .sav file under Saves are enough to add CONTINUE and
		// LOAD GAME; an empty file does the job.
		Memory.SetString("started_game", "true");
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Saves"));
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "Saves", "one.sav"), "");
		StartMenu();
		Assert.Equal(new[] { "CONTINUE", "NEW GAME", "LOAD GAME", "BACK" }, Lines(scene.menu));
		Assert.True(scene.menu.GetComponent<MainMenu>().box[2].gameObject.activeSelf);
		// y = 170 is the third line here, which is LOAD GAME in this four-line menu.
		Run("click 196 170");
		Assert.Equal("LoadMenu", MenuManager.ActiveMenu().name);
	}

	[Fact]
	public void NewGameStartsTheVoyageAndTheNextRunContinuesIt(){
		StartMenu();
		// y = 194 hits the first line, which is NEW GAME on a fresh save folder.
		Run("click 192 194");
		Assert.True(scene.voyage.activeSelf);
		Assert.Equal("true", Memory.GetString("started_game"));
		// The preferences file outlives the reset, so the rebuilt menu leads with CONTINUE, and
		// the same click at y = 194 now picks it.
		EngineHost.Reset();
		StartMenu();
		Assert.Equal("CONTINUE", Lines(scene.menu)[0]);
		Run("click 192 194");
		Assert.True(scene.voyage.activeSelf);
	}

	[Fact]
	public void VoyageStartsWithShantyDistinctFramesOpenCurtainsMoonAndAnEventOnEachConstellation(){
		StartVoyage();
		GameManager game = scene.game;
		Assert.Equal(.5f, Source("shanty").volume);
		// Five events, one on each sprite frame from 0 to 4.
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, game.gameEvents.Select(e => e.frame).OrderBy(f => f));
		Assert.Equal(new Vector3(232, 235, 4), game.moon.transform.localPosition);
		// Five seconds after NEW GAME the curtains have opened to x = -30 and x = 510.
		Run("wait 3");
		Assert.Equal(-30, game.leftCurtain.transform.position.x);
		Assert.Equal(510, game.rightCurtain.transform.position.x);
		// Each constellation's current frame selects exactly one event, and the three
		// constellations must show three different events.
		Assert.Equal(3, game.constellations.Select(c => game.gameEvents.Single(e => e.frame == c.constellation.GetCurrentCellIndex())).Distinct().Count());
	}

	[Fact]
	public void ConstellationsShowOnlyEventsThatVisitsBlockersAndRequiresAllow(){
		StartMenu();
		GameManager game = scene.game;
		// With only two constellations kept, Shown returns exactly two events.
		game.constellations = game.constellations.Take(2).ToArray();
		RainEvent rain = Event<RainEvent>();
		SharkEvent shark = Event<SharkEvent>();
		WhaleEvent whale = Event<WhaleEvent>();
		SirenEvent siren = Event<SirenEvent>();
		KrakenEvent kraken = Event<KrakenEvent>();
		// The expected results fit these rules: an event is shown only when minimumVisited <=
		// visited < maximumVisited, every event in requires has been visited and none in blockers
		// has.
		rain.minimumVisited = 1;
		shark.maximumVisited = 1;
		whale.requires = new GameEvent[] { shark };
		siren.blockers = new GameEvent[] { shark };
		kraken.maximumVisited = 0;
		Run("click 192 194");
		Run("wait 1");
		// At the start nothing is visited. Rain needs 1, whale needs shark and kraken's limit of 0
		// excludes it, which leaves shark and siren.
		Assert.Equal(new GameEvent[] { shark, siren }, Shown(game));
		kraken.maximumVisited = int.MaxValue;
		// The scene after an event is drawn from the history before it, less that event.
		Enter(shark);
		// Traced: the history before shark is empty. Shark itself is left out, rain and whale
		// still fail, and siren and kraken pass.
		Assert.Equal(new GameEvent[] { siren, kraken }, Shown(game));
		Run("wait 6");
		Enter(kraken);
		// The history before kraken is {shark}. Shark reaches its limit of 1 and siren is blocked
		// by it, while rain (1 visited) and whale (shark visited) pass.
		Assert.Equal(new GameEvent[] { rain, whale }, Shown(game));
	}

	private static GameEvent[] Shown(GameManager game){
		// Keeps the order of gameEvents, which the array comparisons above depend on.
		return game.gameEvents.Where(e => game.constellations.Any(c => c.constellation.GetCurrentCellIndex() == e.frame)).ToArray();
	}

	[Fact]
	public void TapSailsTheShipAlongXAndInputIsOffWhileAnEventLoads(){
		StartVoyage();
		// The ship starts at x = 80, so reaching x = 150 at 10 units per second takes 7 seconds.
		// After 2 seconds it is partway there, and after 8 it has stopped.
		Run("click 150 100");
		Assert.Equal(10, Ship.velocity.x);
		Run("wait 2");
		Assert.InRange(Ship.transform.position.x, 81, 149);
		Run("wait 6");
		Assert.Equal(new Vector3(150, 40, 0), Ship.transform.position);
		Assert.Equal(0, Ship.velocity.x);
		// x = 200 puts the ship under the first constellation. The 50 units take 5 seconds, so by
		// 7 seconds an event is loading and input is off.
		Run("click 200 100");
		Run("wait 7");
		Assert.False(Ship.useInput);
		Run("click 300 100");
		Run("wait 1");
		// The tap made during loading is ignored, and the ship stays at 200.
		Assert.Equal(200, Ship.transform.position.x);
	}

	[Fact]
	public void ShipStoppedUnderAConstellationTriggersItsEventAndTheNextOneAfterSailing(){
		StartVoyage();
		GameManager game = scene.game;
		RainEvent rain = Event<RainEvent>();
		game.constellations[0].SetConstellation(rain);
		game.ship.transform.position = new Vector3(200, 40, 0);
		Run("wait 3");
		Assert.Equal(rain, game.currEvent);
		Assert.False(Ship.useInput);
		// While an event runs, no constellation is active.
		Assert.All(game.constellations, c => Assert.False(c.active));
		Run("wait 4");
		// Four seconds later the left curtain has closed from -30 to 120.
		Assert.Equal(120, game.leftCurtain.transform.position.x);
		Run("wait 1.5");
		Assert.Contains(rain, game.triggeredEvents);
		// Once the event is triggered, the moon has left its starting position and rain no longer
		// appears on a constellation.
		Assert.NotEqual(new Vector3(232, 235, 4), game.moon.transform.localPosition);
		Assert.DoesNotContain(rain, Shown(game));
		Run("wait 5");
		// The ship is set back to x = 80 and sails on at 10 units per second, so 5 seconds bring
		// it to 130.
		Assert.Equal(130, Ship.transform.position.x);
		Enter(Event<SharkEvent>());
	}

	[Fact]
	public void RainShowsTheFirstTimeFallsAndCompletes(){
		StartVoyage();
		RainEvent rain = Event<RainEvent>();
		Enter(rain);
		Assert.True(rain.rain.activeSelf);
		Assert.True(Ship.useInput);
		Transform drop = rain.rain.transform.Cast<Transform>().First();
		Frames(1);
		float y = drop.position.y;
		Frames(10);
		// The first drop starts at y >= 300 and falls over the next 10 frames.
		Assert.True(drop.position.y < y && y >= 300);
		rain.rain.SetActive(false);
		Run("wait 5");
		Enter(rain);
		// On a second visit the rain is not shown again, and input stays on.
		Assert.False(rain.rain.activeSelf);
		Assert.True(Ship.useInput);
	}

	[Fact]
	public void SharkShowsCirclesTheShipAndCompletes(){
		StartVoyage();
		SharkEvent shark = Event<SharkEvent>();
		Enter(shark);
		Assert.True(shark.shark.activeSelf);
		Assert.True(Ship.useInput);
		float Gap() => shark.shark.transform.position.x - Ship.transform.position.x;
		float least = 1000, most = 0;
		// 600 frames are 10 seconds. The shark must pass more than 30 units to each side of the
		// ship.
		for(int i = 0; i < 600; i++){
			EngineHost.RunFrame();
			least = System.Math.Min(least, Gap());
			most = System.Math.Max(most, Gap());
		}
		Assert.True(least < -30 && most > 30);
		// The next event sets the ship back to x = 80, and the shark moves with it.
		scene.game.constellations[0].SetConstellation(Event<RainEvent>());
		Ship.transform.position = new Vector3(200, 40, 0);
		float gap;
		do {
			gap = Gap();
			EngineHost.RunFrame();
		} while(!scene.game.triggeredEvents.Contains(Event<RainEvent>()));
		// Across the frame where the ship is reset for the rain event, the gap changes by at most
		// 2 units, so the shark moves together with the ship.
		Assert.InRange(Gap() - gap, -2, 2);
	}

	[Fact]
	public void WhaleRisesSpraysSingsSinksAndTheShantyReturns(){
		StartVoyage();
		WhaleEvent whale = Event<WhaleEvent>();
		Enter(whale);
		Assert.True(whale.whale.gameObject.activeSelf);
		// The whale is up at y = 30 and spraying 3.2 seconds in. Half a second later the shanty is
		// silent, the song plays and input is off.
		Run("wait 3.2");
		Assert.Equal(30, whale.whale.transform.position.y);
		Assert.True(whale.spray.isPlaying());
		Run("wait 0.5");
		Assert.Equal(0, Source("shanty").volume);
		Assert.NotNull(Source("whaleSong"));
		Assert.Equal("mouth", whale.whale.animationName);
		Assert.False(Ship.useInput);
		Run("wait 12");
		Assert.Equal("close", whale.whale.animationName);
		Run("wait 4");
		Assert.Equal(0, whale.whale.transform.position.y);
		// After the whale sinks back to y = 0, the shanty returns to half volume and input comes
		// back on.
		Assert.Equal(.5f, Source("shanty").volume);
		Assert.True(Ship.useInput);
	}

	[Fact]
	public void SirenSlidesAwayWhenItRainedBefore(){
		StartVoyage();
		SirenEvent siren = Event<SirenEvent>();
		Enter(Event<RainEvent>());
		Run("wait 6");
		Enter(siren);
		Assert.True(siren.siren.activeSelf);
		// When rain came before, the siren shows the "turn" animation and, 8 seconds later, has
		// slid to (419, 5).
		Assert.Equal("turn", siren.sirenSprite.animationName);
		Run("wait 8");
		Assert.Equal(new Vector3(419, 5, 0), siren.sirenSprite.transform.position);
		Assert.True(Ship.useInput);
	}

	[Fact]
	public void SirenLuresTheShipOntoTheRocksWithoutRainAndTheGameStartsAgain(){
		StartVoyage();
		GameManager game = scene.game;
		SirenEvent siren = Event<SirenEvent>();
		Enter(Event<SharkEvent>());
		Run("wait 6");
		Enter(siren);
		// Without rain, the siren waves and its song draws the ship toward x = 225 to 240, then
		// onto the rocks at y = 10 while the curtains close.
		Assert.Equal("wave", siren.sirenSprite.animationName);
		Run("wait 10");
		Assert.NotNull(Source("siren"));
		Assert.InRange(Ship.transform.position.x, 225, 240);
		Run("wait 9.5");
		Assert.Equal(10, Ship.transform.position.y);
		Assert.Equal(120, game.leftCurtain.transform.position.x);
		Assert.Equal(0, Source("siren").volume);
		Run("wait 1.5");
		// 1.5 seconds later the game starts again: the ship is at the start, the event lists are
		// empty, the event objects are hidden and input is back on.
		Assert.Equal(new Vector3(80, 40, 0), Ship.transform.position);
		Assert.Empty(game.triggeredEvents);
		Assert.Null(game.currEvent);
		Assert.False(siren.siren.activeSelf);
		Assert.False(Event<SharkEvent>().shark.activeSelf);
		Assert.True(Ship.useInput);
		Run("wait 1");
		Assert.Equal(.5f, Source("shanty").volume);
		Assert.Equal(3, Shown(game).Length);
	}

	[Fact]
	public void KrakenIsDrivenOffWhenTheWhaleCameBefore(){
		StartVoyage();
		KrakenEvent kraken = Event<KrakenEvent>();
		Enter(Event<WhaleEvent>());
		// 20 seconds covers the whale's run of about 3.2 + 0.5 + 12 + 4 = 19.7 seconds.
		Run("wait 20");
		Enter(kraken);
		Run("wait 7");
		Assert.True(Ship.useInput);
		Run("wait 20");
		// The whale drives the kraken off: both sink to these depths, and kraken stays in
		// triggeredEvents.
		Assert.Equal(-20, kraken.whale.transform.position.y);
		Assert.Equal(-14, kraken.kraken.transform.position.y);
		Assert.Contains(kraken, scene.game.triggeredEvents);
	}

	[Fact]
	public void KrakenEatsTheShipWithoutTheWhaleAndTheShipStaysAtTheStartAfterwards(){
		StartVoyage();
		KrakenEvent kraken = Event<KrakenEvent>();
		Enter(kraken);
		Run("wait 16.5");
		// Without the whale, the ship is pulled to x = 285. After the reset it is back at (80, 40)
		// with no events triggered, and the tentacle is back at its local position.
		Assert.Equal(285, Ship.transform.position.x);
		Run("wait 10");
		Assert.Empty(scene.game.triggeredEvents);
		Assert.Equal(new Vector3(80, 40, 0), Ship.transform.position);
		Assert.Equal(new Vector3(-54, -60, -1), kraken.krakenTentacle.transform.localPosition);
	}
}
