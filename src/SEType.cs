/// <summary>
/// Catch sound of a sweets object (set per prefab): S, M, L and LL are the sweets sizes
/// ("SweetsS".."SweetsLL"), Medal and Curry have their own sounds.
/// </summary>
public enum SEType
{
	S,
	M,
	L,
	LL,
	Medal,
	Curry,
}
