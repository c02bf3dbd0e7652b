/// <summary>
/// The type values an ExpressClass preset can carry: two of them.
/// </summary>
public enum ExpressType {
	oridinary,
	express,
}
