/// <summary>
/// Slope of a segment connection point.
/// </summary>
public enum VerticalDirection
{
	Flat,
	Up,
	Down
}
