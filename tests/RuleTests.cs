/*
 * Checks game rules against the static helpers of Gameplay, UIManager, PlayerPrefsManager and
 * PolyUtils, and drives scenes with run, active, text and image from GameTest. The tests share
 * saved preferences, so each one writes the values it reads before asserting on them. Tests that
 * load scenes or tap UI objects wait between steps so the scene and its panels are ready.
 */
using System.Collections.Generic;
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: level numbering, times, records, the lite gates and terrain.
/// </summary>
public class RuleTests : GameTest {

	/// <summary>
	/// The cases sit on both sides of each stage boundary: 8 and 9 split stages 1 and 2, 22 and 23
	/// split 3 and 4, and 30 and 31 split 4 and 5.
	/// </summary>
	[Theory]
	[InlineData(2, 1)]
	[InlineData(8, 1)]
	[InlineData(9, 2)]
	[InlineData(22, 3)]
	[InlineData(23, 4)]
	[InlineData(30, 4)]
	[InlineData(31, 5)]
	[InlineData(37, 5)]
	public void sceneIndexGivesItsStage(int scene, int stage) {
		Assert.Equal(stage, Gameplay.getStage(scene));
	}

	/// <summary>
	/// Index 29 gives level 8 because the stage from 22 to 29 has eight levels, so the next stage
	/// restarts at 30.
	/// </summary>
	[Theory]
	[InlineData(1, 1)]
	[InlineData(7, 7)]
	[InlineData(8, 1)]
	[InlineData(21, 7)]
	[InlineData(22, 1)]
	[InlineData(29, 8)]
	[InlineData(30, 1)]
	[InlineData(36, 7)]
	public void levelIndexGivesItsLevelWithinTheStage(int index, int level) {
		Assert.Equal(level, Gameplay.getLevel(index));
	}

	[Theory]
	[InlineData(22, 7)]
	[InlineData(23, 8)]
	[InlineData(30, 8)]
	[InlineData(31, 7)]
	public void onlyTheDesertHasEightLevels(int scene, int levels) {
		// The first wait lets the starting scene settle, and the second lets loadedLevel report
		// the new scene.
		run("wait 0.1");
		Application.LoadLevel(scene);
		run("wait 0.02");
		Assert.Equal(scene, Application.loadedLevel);
		Assert.Equal(levels, Gameplay.getNumOfLevels());
	}

	[Fact]
	public void timesAreMinutesSecondsAndHundredths() {
		Assert.Equal("00:00:00", UIManager.formatTime(0));
		// 65.5 seconds is 1 minute, 5 seconds and 50 hundredths.
		Assert.Equal("01:05:50", UIManager.formatTime(65.5f));
		Assert.Equal("10:00:25", UIManager.formatTime(600.25f));
	}

	[Fact]
	public void levelRecordKeepsTheFastestAndTheRunKeepsTheLatest() {
		PlayerPrefsManager.saveRecordOfLevel(3, 2, 30);
		// The slower time of 40 is ignored, so the record stays 30.
		PlayerPrefsManager.saveRecordOfLevel(3, 2, 40);
		Assert.Equal(30, PlayerPrefsManager.getRecordOfLevel(3, 2));
		PlayerPrefsManager.resetTotalTimeOfStage(3);
		PlayerPrefsManager.addTimeToTotalTimeOfStage(3, 40);
		PlayerPrefsManager.addTimeToTotalTimeOfStage(3, 2);
		List<string> times = PlayerPrefsManager.getCurrentTimesOfStage(3, 7);
		// For 7 levels the list holds 8 strings, and the last one, 00:42:00, is the running total
		// 40 + 2.
		Assert.Equal(8, times.Count);
		Assert.Equal("00:40:00", times[1]);
		Assert.Equal("00:00:00", times[2]);
		Assert.Equal("00:42:00", times[7]);
		// A faster time of 20 replaces the record of 30.
		PlayerPrefsManager.saveRecordOfLevel(3, 2, 20);
		Assert.Equal(20, PlayerPrefsManager.getRecordOfLevel(3, 2));
	}

	[Fact]
	public void bestTotalsAreFastestFirstInFivePlaces() {
		// Each total counts as one finished run: the stage time is reset, set to the total and
		// saved as a stage record.
		float[] finish(params float[] totals) {
			foreach (float total in totals) {
				PlayerPrefsManager.resetTotalTimeOfStage(2);
				PlayerPrefsManager.addTimeToTotalTimeOfStage(2, total);
				PlayerPrefsManager.saveRecordOfStage(2);
			}
			return System.Array.ConvertAll(PlayerPrefsManager.getRecordsOfStage(2), r => r.time);
		}
		// Records come back sorted, with 0 in the empty places.
		Assert.Equal(new float[] { 100, 200, 300, 0, 0 }, finish(300, 100, 200));
		// The three earlier records stay, so the sorted times run 50 to 400, and only the first
		// five are kept; 300 and 400 drop out.
		Assert.Equal(new float[] { 50, 100, 150, 200, 250 }, finish(50, 400, 250, 150));
	}

	[Fact]
	public void resetStageStartsItsCampaignAgain() {
		PlayerPrefsManager.saveLastLevelOfStage(4, 5);
		PlayerPrefsManager.resetStage(4);
		Assert.Equal(0, PlayerPrefsManager.getLastLevelOfStage(4));
		Assert.Equal(1, PlayerPrefsManager.getAccelerometerSensitivity());
	}

	[Fact]
	public void liteGatesStayShutWithoutALoadedProduct() {
		// The Amazon build sets up no store, so no product is loaded.
		TGConfig.isAmazon = true;
		// With level 7 of stage 1 done, playing the stage reaches level 8, where the lite gate
		// applies.
		PlayerPrefsManager.saveLastLevelOfStage(1, 7);
		Assert.Contains("Billing unavailable", run("wait 0.1", "tap openFloridaPanel"));
		Assert.True(active("PANEL_MAIN"));
		run("tap openLevelSelectPanel", "tap openMountainsPanel", "tap playStage", "wait 0.1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(active("RestartPrompt"));
		Assert.False(active("PANEL_UNLOCK_FULL_VERSION"));
	}

	[Fact]
	public void liteLevelEightShowsThePriceWithALoadedProduct() {
		PlayerPrefsManager.saveLastLevelOfStage(1, 7);
		run("wait 0.1", "tap openLevelSelectPanel", "tap openMountainsPanel", "tap playStage", "wait 0.1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(active("PANEL_UNLOCK_FULL_VERSION"));
		Assert.Equal("$1.99", text("Price"));
		Assert.False(active("RestartPrompt"));
	}

	[Fact]
	public void fullVersionContinuesToTheNextStage() {
		// With level 6 of stage 3 saved, playing Florida loads its last level, scene 22.
		OpenIAB.recordTestPurchase("full_version");
		PlayerPrefsManager.saveLastLevelOfStage(3, 6);
		playLevel("openFloridaPanel");
		Assert.Equal(22, Application.loadedLevel);
		// Reaching the checkpoint ends the level, and continue returns to scene 1 with the desert
		// panel open.
		run("enter checkpoint_3800_400", "tap continueTapped", "wait 1.3");
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(active("PANEL_DESERT"));
		Assert.Equal("active", image("Level1", "PANEL_DESERT"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void terrainIsCutIntoTrianglesThatCoverIt(bool reversed) {
		// A concave outline: a valley between two hills.
		List<Vector2> outline = new List<Vector2> {
			new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 5), new Vector2(7, 2), new Vector2(5, 6), new Vector2(3, 2), new Vector2(0, 5)
		};
		if (reversed) {
			// Reversing the outline gives clockwise corners, so both windings are tested.
			outline.Reverse();
		}
		List<Vector2> corners = PolyUtils.Triangulate(outline);
		// Seven corners give 5 triangles, which is 15 points.
		Assert.Equal(3 * (outline.Count - 2), corners.Count);
		float area = 0;
		for (int i = 0; i < corners.Count; i += 3) {
			// Half the absolute cross product gives each triangle's area, whatever its winding.
			area += System.Math.Abs((corners[i + 1].x - corners[i].x) * (corners[i + 2].y - corners[i].y) - (corners[i + 1].y - corners[i].y) * (corners[i + 2].x - corners[i].x)) / 2;
		}
		// By the shoelace formula the outline's area is 74 / 2 = 37, so the triangles cover it
		// without overlapping.
		Assert.Equal(37, area, 3);
	}
}
