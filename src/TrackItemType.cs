/// <summary>
/// Kinds of TrackItem; TrainController looks ahead only for Signal items.
/// </summary>
public enum TrackItemType {
	Train,
	Compartment,
	Platform,
	Signal,
}
