/// <summary>
/// Forward moves toward larger track positions, backward toward smaller ones.
/// </summary>
public enum Direction {
	forward,
	backward,
}
