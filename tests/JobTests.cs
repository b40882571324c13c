/*
 * Drives the game through the base class's typed commands and checks scene objects by name, the
 * loaded scene index and saved progress in PlayerPrefsManager. Each test seeds any progress or a
 * recorded OpenIAB purchase first, then runs commands, so the game reads that state when the menus
 * are built. Most tests begin with "wait 0.1" because the game sits in scene 0 until time passes
 * and only then loads the main menu in scene 1. The game's state is static and shared, so each
 * test relies on the base constructor's reset and on tests not running in parallel.
 */
using System.Linq;
using OnePF;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test for each of the game's jobs, run through the example's scenes and commands.
/// </summary>
public class JobTests : GameTest {
	/// <summary>
	/// Gives whichever Bike the scene holds now; a respawn replaces the object, so a test that must
	/// compare instances keeps the old one before the crash.
	/// </summary>
	static Bike bike() {
		return Object.FindObjectOfType<Bike>();
	}

	/// <summary>
	/// Counts scene objects whose AudioSource has the named clip, so a one-off sound counts only
	/// while its object exists.
	/// </summary>
	static int sounds(string clip) {
		return Host.scene.Count(go => go.GetComponent<AudioSource>()?.clip?.name == clip);
	}

	[Fact]
	public void startAsksForAdsThenLoadsTheMainMenu() {
		// Ad taps on the first scene only print requests; the scene stays at index 0 until a wait
		// lets it load the menu.
		string output = run("tap chartboostTapped", "tap amazonAdsTapped");
		Assert.Contains("Chartboost ad asked for", output);
		Assert.Contains("Amazon ad asked for", output);
		Assert.Equal(0, Application.loadedLevel);
		run("wait 0.1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.False(PlayerPrefsManager.fullVersionIsUnlocked());
	}

	[Fact]
	public void paidBuildUnlocksTheFullVersionFirst() {
		// The base constructor already started a lite build, so the game is started again to read
		// the paid setting.
		TGConfig.isFree = false;
		Program.start();
		run("wait 0.1");
		Assert.True(PlayerPrefsManager.fullVersionIsUnlocked());
		Assert.Equal("main_full", image("PANEL_MAIN"));
	}

	[Fact]
	public void mainMenuShowsTheLiteMenuAndPlaysItsMusic() {
		run("wait 0.1");
		Assert.True(active("PANEL_MAIN"));
		Assert.False(active("PANEL_ABOUT"));
		Assert.Equal("main_lite", image("PANEL_MAIN"));
		Assert.Equal("stage_select_lite", image("PANEL_LEVEL_SELECT"));
		Assert.True(find("GetFullVersion").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.Equal("score_highlighted", image("Score_MOUNTAINS"));
		Assert.Equal("00:00:00", text("Time", "Row1"));
		AudioSource music = find("MainMenuMusic").GetComponent<AudioSource>();
		// At first the menu music plays once without looping; after 20 seconds it loops and its
		// position lies between 6.7 and 7 seconds.
		Assert.True(music.isPlaying && !music.loop);
		run("wait 20");
		Assert.True(music.isPlaying && music.loop);
		Assert.InRange(music.time, 6.7f, 7f);
	}

	[Fact]
	public void mainMenuShowsOneAdAfterALevel() {
		playLevel("openMountainsPanel");
		string output = run("tap loadMainMenuAtLevelSelect", "wait 2");
		// Splitting gives two parts only when the phrase appears exactly once, so one ad is asked
		// for, not one per scene change.
		Assert.Equal(2, output.Split("video ad asked for").Length);
		Assert.True(active("PANEL_LEVEL_SELECT"));
		AudioSource music = find("MainMenuMusic").GetComponent<AudioSource>();
		Assert.True(music.loop && music.time >= 6.7f);
	}

	[Fact]
	public void liteVersionOpensOnlyTheMountains() {
		run("wait 0.1", "tap openMountainsPanel");
		Assert.True(active("PANEL_MOUNTAINS"));
		run("tap backToMainPanel", "tap openLasVegasPanel");
		Assert.False(active("PANEL_LAS_VEGAS"));
		Assert.True(active("PANEL_UNLOCK_FULL_VERSION"));
		// Opening a locked stage in the lite build shows the unlock panel with its price instead
		// of the stage.
		Assert.Equal("$1.99", text("Price"));
	}

	[Fact]
	public void campaignShowsProgressAndPlaysTheNextLevel() {
		// Level 2 of stage 2 is saved as done and the full version is bought, so level 2 shows
		// completed and cannot be tapped, level 3 is next, level 4 is locked, and the campaign
		// hides the time-trial record.
		PlayerPrefsManager.saveLastLevelOfStage(2, 2);
		OpenIAB.recordTestPurchase("full_version");
		run("wait 0.1", "tap openLevelSelectPanel", "tap openSuburbiaPanel");
		Assert.Equal("completed", image("Level2", "PANEL_SUBURBIA"));
		Assert.False(find("Level2", "PANEL_SUBURBIA").GetComponent<UnityEngine.UI.Button>().interactable);
		Assert.Equal("active", image("Level3", "PANEL_SUBURBIA"));
		Assert.Equal("locked", image("Level4", "PANEL_SUBURBIA"));
		Assert.False(find("TimeTrial", "PANEL_SUBURBIA").activeSelf);
		run("tap playStage", "wait 0.1");
		Assert.Equal(11, Application.loadedLevel);
	}

	[Fact]
	public void timeTrialShowsTheRecordAndComesBackToTheLevelPlayed() {
		// A record of 65.5 seconds is shown as "01:05:50": minutes, seconds and hundredths.
		PlayerPrefsManager.saveRecordOfLevel(1, 3, 65.5f);
		run("wait 0.1", "tap openTimeTrialPanel", "tap openMountainsPanel", "tap stage3");
		Assert.Equal("selected", image("Level3", "PANEL_MOUNTAINS"));
		Assert.Equal("01:05:50", text("TimeTrial", "PANEL_MOUNTAINS"));
		// Reaching the end checkpoint in a time trial returns to the menu with the same stage
		// panel and level selected, showing the record as it stands after the run.
		run("tap playStage", "wait 0.5", "enter checkpoint_3800_400", "wait 1.5");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(active("PANEL_MOUNTAINS"));
		Assert.Equal("selected", image("Level3", "PANEL_MOUNTAINS"));
		Assert.Equal(UIManager.formatTime(PlayerPrefsManager.getRecordOfLevel(1, 3)), text("TimeTrial", "PANEL_MOUNTAINS"));
		run("tap playStage", "wait 0.1");
		Assert.Equal(4, Application.loadedLevel);
		run("tap loadMainMenuAtLevelSelect", "wait 0.1", "tap backToLevelSelectPanel", "tap openMountainsPanel");
		Assert.Equal("selected", image("Level1", "PANEL_MOUNTAINS"));
		Assert.Equal("completed", image("Level3", "PANEL_MOUNTAINS"));
	}

	[Fact]
	public void scoresHighlightTheStageAndShowItsBestTotals() {
		// Stage 5's total of 100 seconds becomes its first record, so row 1 reads position 1 and
		// "01:40:00" while row 2, with no record, shows zeros.
		PlayerPrefsManager.addTimeToTotalTimeOfStage(5, 100);
		PlayerPrefsManager.saveRecordOfStage(5);
		run("wait 0.1", "tap openScorePanel", "tap scoreLasVegas");
		Assert.True(active("PANEL_SCORE"));
		Assert.Equal("score_highlighted", image("Score_LAS_VEGAS"));
		Assert.Equal("score", image("Score_MOUNTAINS"));
		Assert.Equal("1", text("Position", "Row1"));
		Assert.Equal("01:40:00", text("Time", "Row1"));
		Assert.Equal("00:00:00", text("Time", "Row2"));
	}

	[Fact]
	public void navigationMovesBetweenPanelsAndEscapeQuits() {
		// The first closePanel closes About and the second leaves level select, ending on the main
		// panel.
		run("wait 0.1", "tap openLevelSelectPanel", "tap openAboutPanel", "tap closePanel", "tap closePanel");
		Assert.True(active("PANEL_MAIN"));
		run("tap openLevelSelectPanel", "tap openMountainsPanel", "tap backToLevelSelectPanel");
		Assert.True(active("PANEL_LEVEL_SELECT"));
		run("tap backToMainPanel", "tap getFullVersionTapped", "tap closeFullVersionTapped");
		Assert.True(active("PANEL_MAIN"));
		run("tap getFullVersionTapped", "tap hideBuyFullVersionPanel");
		Assert.False(active("PANEL_UNLOCK_FULL_VERSION"));
		// Escape on the main panel sets the host's quit flag.
		run("key escape");
		Assert.True(Host.quit);
	}

	[Fact]
	public void restartProgressAsksThenResetsTheStage() {
		// Answering no keeps the saved level 3; answering yes sets it to 0, so level 1 becomes the
		// next one to play.
		PlayerPrefsManager.saveLastLevelOfStage(1, 3);
		run("wait 0.1", "tap openLevelSelectPanel", "tap openMountainsPanel", "tap restartStage");
		Assert.True(active("RestartPrompt"));
		run("tap restartProgressNoTapped");
		Assert.False(active("RestartPrompt"));
		Assert.Equal(3, PlayerPrefsManager.getLastLevelOfStage(1));
		run("tap restartStage", "tap restartProgressYesTapped");
		Assert.False(active("RestartPrompt"));
		Assert.Equal(0, PlayerPrefsManager.getLastLevelOfStage(1));
		Assert.Equal("active", image("Level1", "PANEL_MOUNTAINS"));
	}

	[Fact]
	public void fullVersionIsRefusedHereAndUnlockedByARecordedPurchase() {
		run("wait 0.1", "tap getFullVersionTapped");
		Assert.True(active("PANEL_UNLOCK_FULL_VERSION"));
		// With no recorded purchase, buying fails with OpenIAB.NO_PAYMENT and restoring also
		// reports an error, leaving the lite menu.
		Assert.Contains("Error making purchase: " + OpenIAB.NO_PAYMENT, run("tap buyFullVersionTapped"));
		Assert.Contains("Error making purchase", run("tap restorePurchasesTapped", "wait 0.1"));
		Assert.False(PlayerPrefsManager.fullVersionIsUnlocked());
		Assert.Equal("main_lite", image("PANEL_MAIN"));
		OpenIAB.recordTestPurchase("full_version");
		// Once a full-version purchase is recorded, restoring unlocks the game, switches the menu
		// image, disables the buy button and opens stages that were locked.
		run("tap restorePurchasesTapped", "wait 0.1");
		Assert.True(PlayerPrefsManager.fullVersionIsUnlocked());
		Assert.Equal("main_full", image("PANEL_MAIN"));
		Assert.False(find("GetFullVersion").GetComponent<UnityEngine.UI.Button>().interactable);
		run("tap openDesertPanel");
		Assert.True(active("PANEL_DESERT"));
	}

	[Fact]
	public void rateMoreGamesAndLeaderboardsReachTheirServices() {
		// Each button only prints its request: a rating page, an ad, or a notice that no
		// leaderboard service is signed in.
		string output = run("wait 0.1", "tap rateTapped", "tap moreGamesTapped", "tap gameCenterTapped");
		Assert.Contains("open rating page https://play.google.com/store/apps/details?id=com.talvitix.turbogrannies_lite", output);
		Assert.Contains("any ad asked for", output);
		Assert.Contains("no leaderboard service is signed in", output);
	}

	/// <summary>
	/// The level file builds one terrain part of 5 points, giving 5 vertices, 3 triangles as 9
	/// indices and a 5-point collider, plus two scenery children and checkpoints under one parent.
	/// </summary>
	[Fact]
	public void levelLoadsItsFile() {
		playLevel("openMountainsPanel");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(12f, Camera.main.orthographicSize);
		Mesh mesh = find("TerrainPart(Clone)").GetComponent<MeshFilter>().mesh;
		Assert.Equal(5, mesh.vertices.Length);
		Assert.Equal(3 * 3, mesh.triangles.Length);
		Assert.Equal(5, find("TerrainPart(Clone)").GetComponent<PolygonCollider2D>().points.Length);
		Assert.Equal("terrain_MOUNTAINS", find("TerrainPart(Clone)").GetComponent<Renderer>().material.name);
		Assert.Equal(2, find("Scenery").transform.childCount);
		Assert.Equal("blank", find("Sprite(Clone)").GetComponent<SpriteRenderer>().sprite.name);
		Assert.NotNull(find("checkpoint_1500_400", "Checkpoints"));
		Assert.Equal(1, find("checkpoint_3800_400").transform.GetSiblingIndex());
	}

	[Fact]
	public void rideFollowsTouchAndTilt() {
		playLevel("openMountainsPanel");
		SoundManager soundManager = SoundManager.getSingleton();
		// Half a second of right touch gives forward speed, while the deaccelerate sound, not the
		// accelerate one, is playing.
		run("touch right 0.5");
		Assert.True(bike().GetComponent<Rigidbody2D>().velocity.x > 0);
		Assert.True(soundManager.isPlayingCachedSound(SoundManager.SoundFXType.BIKE_DEACCELERATE));
		Assert.False(soundManager.isPlayingCachedSound(SoundManager.SoundFXType.BIKE_ACCELERATE));
		run("wait 0.5");
		Assert.InRange(Camera.main.transform.position.x, bike().transform.position.x - 3, bike().transform.position.x);
		float speed = bike().GetComponent<Rigidbody2D>().velocity.x;
		// A left touch then a wait lowers the speed and leaves the idle sound playing.
		run("touch left 0.2", "wait 2.5");
		Assert.True(bike().GetComponent<Rigidbody2D>().velocity.x < speed);
		Assert.True(soundManager.isPlayingCachedSound(SoundManager.SoundFXType.BIKE_IDLE));
		// Two tilt readings end with an angular velocity of -55, checked to one decimal place.
		run("tilt 0.2", "wait 0.1", "tilt 0.1", "wait 0.1");
		Assert.Equal(-55, bike().GetComponent<Rigidbody2D>().angularVelocity, 1);
	}

	[Fact]
	public void crashCountsOnceAndRespawnsAtTheLastCheckpoint() {
		playLevel("openMountainsPanel");
		Bike crashed = bike();
		// The second crash is ignored, so only one crash sound plays; the bike stays the same
		// object through 1.4 seconds.
		run("enter checkpoint_1500_400", "crash", "crash", "wait 1.4");
		Assert.True(crashed.playerCollided());
		Assert.Same(crashed, bike());
		Assert.Equal(1, sounds("GRANNY_CRASH"));
		run("wait 0.2");
		// Between 1.4 and 1.6 seconds a new bike is spawned, not yet collided, with its parent
		// placed at the last checkpoint entered.
		Assert.NotSame(crashed, bike());
		Assert.False(bike().playerCollided());
		Assert.Equal(find("checkpoint_1500_400").transform.position, bike().transform.parent.position);
	}

	[Fact]
	public void checkpointsAreRecordedOnceAndTheEndFinishesTheLevel() {
		playLevel("openMountainsPanel");
		// Entering the same checkpoint twice records it once and plays one happy sound.
		run("enter checkpoint_1500_400", "enter checkpoint_1500_400", "wait 0.9");
		Assert.Equal(1, sounds("GRANNY_HAPPY_1"));
		Assert.Same(find("checkpoint_1500_400"), bike().getCheckpoint());
		// The end checkpoint finishes the level after about one second, saving that time as both
		// the level record and the stage total and marking level 1 as the last one done.
		run("enter checkpoint_3800_400");
		Assert.True(Gameplay.getSingleton().isFinished());
		Assert.InRange(PlayerPrefsManager.getRecordOfLevel(1, 1), 0.9f, 1.1f);
		Assert.Equal(PlayerPrefsManager.getRecordOfLevel(1, 1), PlayerPrefsManager.getTotalTimeOfStage(1));
		Assert.Equal(1, PlayerPrefsManager.getLastLevelOfStage(1));
		run("wait 1.3");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(active("PANEL_MOUNTAINS"));
		Assert.Equal("active", image("Level2", "PANEL_MOUNTAINS"));
	}

	[Fact]
	public void lastLevelOfAStageShowsTheStageCompleted() {
		// Level 6 saved as done makes the stage panel load scene 8; the stage total starts at 60
		// seconds and level 1's record at 10.
		PlayerPrefsManager.saveLastLevelOfStage(1, 6);
		PlayerPrefsManager.saveRecordOfLevel(1, 1, 10);
		PlayerPrefsManager.addTimeToTotalTimeOfStage(1, 60);
		playLevel("openMountainsPanel");
		Assert.Equal(8, Application.loadedLevel);
		run("enter checkpoint_3800_400", "wait 2");
		float total = PlayerPrefsManager.getTotalTimeOfStage(1);
		Assert.InRange(total, 60f, 60.5f);
		// Finishing the stage's last level stores the total as the stage's first record and shows
		// the completed panel with each level's record and the total.
		Assert.Equal(total, PlayerPrefsManager.getRecordsOfStage(1)[0].time);
		Assert.True(active("StageCompleted"));
		Assert.Equal("00:10:00", text("Level1", "Scores"));
		Assert.Equal(UIManager.formatTime(total), text("Total"));
		Assert.Contains("Android share (fb)", run("tap facebookTapped"));
		run("tap continueTapped", "wait 0.1");
		Assert.True(active("PANEL_LEVEL_SELECT"));
	}

	[Fact]
	public void pauseStopsTimeAndTheBikesSounds() {
		playLevel("openMountainsPanel");
		run("touch right 0.2", "tap togglePause");
		// Pausing sets the time scale to 0, so touching no longer moves the bike and the first
		// four sound types stop.
		Assert.Equal(0, Time.timeScale);
		Vector3 position = bike().transform.position;
		run("touch right 0.5");
		Assert.Equal(position, bike().transform.position);
		for (int i = 0; i < 4; i++) {
			Assert.False(SoundManager.getSingleton().isPlayingCachedSound((SoundManager.SoundFXType) i));
		}
		run("tap togglePause");
		Assert.Equal(1, Time.timeScale);
		// The pause and resume buttons work apart from the toggle, and the bike moves again once
		// time runs.
		run("tap pause");
		Assert.Equal(0, Time.timeScale);
		run("tap resume", "wait 0.1");
		Assert.NotEqual(position, bike().transform.position);
	}

	[Fact]
	public void megaJumpPushesTheBike() {
		playLevel("openMountainsPanel");
		run("enter MegaJump");
		// The jump zone sets the bike's velocity to exactly 15 upward with no sideways part.
		Assert.Equal(new Vector2(0, 15), bike().GetComponent<Rigidbody2D>().velocity);
	}

	[Fact]
	public void stageSelectArrowBobs() {
		run("wait 0.1", "tap openLevelSelectPanel", "wait 0.4");
		RectTransform arrow = find("Arrow").GetComponent<RectTransform>();
		// The arrow's lower offset is near 8 after 0.4 seconds and its upper offset near 4 after
		// 0.8 seconds, each within 0.5.
		Assert.Equal(8, arrow.offsetMin.y, 0.5);
		run("wait 0.4");
		Assert.Equal(4, arrow.offsetMax.y, 0.5);
	}

	[Fact]
	public void soundManagerPlaysOneOffSoundsAndPausesAll() {
		playLevel("openMountainsPanel");
		SoundManager.getSingleton().playSound(SoundManager.SoundFXType.GRANNY_MAD_2);
		Assert.Equal(1, sounds("GRANNY_MAD_2"));
		// A one-off sound's object is gone after 5.1 seconds; pausing all game sounds works
		// through the global audio listener.
		run("wait 5.1");
		Assert.Equal(0, sounds("GRANNY_MAD_2"));
		SoundManager.getSingleton().pauseAllGameSounds();
		Assert.True(AudioListener.pause);
		SoundManager.getSingleton().resumeAllGameSounds();
		Assert.False(AudioListener.pause);
	}
}
