// Indexes UIManager.MenuList.
public enum MenuType {
	mainMenu = 0,
	CarrierSelectionMenu,
	carrierlevelselection,
	/// <summary>
	/// RouteSelectionMenu opens this after the to pick, and keeps its back menu when returning from
	/// it.
	/// </summary>
	timeSelectionMenu,
	EngineSelectionMenu,
	CompartmentSelectionMenu,
	RouteSelectionMenu,
	LoadingScreen,
	optionsMenu,
	downloadManager,
	downloadmanagerdetails,
	downloadList,
	driveSelection,
	express,
}
