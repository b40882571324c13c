/// <summary>
/// The menu's panels. The int values index UIManager.panels, and a stage panel's value is its stage
/// number.
/// </summary>
public enum PanelType {
	PANEL_MAIN = 0,
	PANEL_MOUNTAINS = 1,
	PANEL_SUBURBIA = 2,
	PANEL_FLORIDA = 3,
	PANEL_DESERT = 4,
	PANEL_LAS_VEGAS = 5,
	PANEL_LEVEL_SELECT = 6,
	PANEL_SCORE = 7,
	PANEL_ABOUT = 8,
	PANEL_UNLOCK_FULL_VERSION = 9
}

public static class PanelTypeExtensions {
	public static bool isStagePanel(this PanelType panel) {
		return panel >= PanelType.PANEL_MOUNTAINS && panel <= PanelType.PANEL_LAS_VEGAS;
	}
}
