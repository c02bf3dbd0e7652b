/// <summary>
/// The four aspects a signal can show, from Red to Green.
/// </summary>
public enum SignalState {
	Red,
	Yellow,
	DoubleYellow,
	Green,
}
