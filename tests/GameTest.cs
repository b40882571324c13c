using System.IO;
using OnePF;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh at scene 0, with nothing saved, nothing bought and a lite build.
/// </summary>
public abstract class GameTest {
	protected GameTest() {
		PlayerPrefs.DeleteAll();
		OpenIAB.recordTestPurchase(null);
		TGConfig.isFree = true;
		TGConfig.isAmazon = false;
		Program.start();
	}

	/// <summary>Types the commands, checks that none failed and gives what they printed.</summary>
	protected static string run(params string[] commands) {
		StringWriter writer = new StringWriter();
		TextWriter console = System.Console.Out;
		System.Console.SetOut(writer);
		try {
			foreach (string command in commands) {
				Program.run(command);
			}
		} finally {
			System.Console.SetOut(console);
		}
		string output = writer.ToString();
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("cannot run", output);
		Assert.DoesNotContain("no button for", output);
		return output;
	}

	protected static GameObject find(string name, string parent = null) {
		foreach (GameObject go in Host.scene) {
			if (go.name == name && (parent == null || go.transform.parent?.name == parent)) {
				return go;
			}
		}
		return null;
	}

	protected static bool active(string name) {
		return find(name).activeInHierarchy;
	}

	protected static string text(string name, string parent = null) {
		return find(name, parent).GetComponent<Text>().text;
	}

	protected static string image(string name, string parent = null) {
		return find(name, parent).GetComponent<Image>().sprite.name;
	}

	protected static void playLevel(string stagePanel) {
		run("wait 0.1", "tap openLevelSelectPanel", "tap " + stagePanel, "tap playStage", "wait 0.1");
	}
}
