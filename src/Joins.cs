/// <summary>
/// Join modes with explicit values 0, 1 and 2; note that None is 2, not 0.
/// </summary>
public enum Joins
{
	Fill = 0,
	Weld = 1,
	None = 2,
}
