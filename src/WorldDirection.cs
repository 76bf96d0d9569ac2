/// <summary>
/// Heading of a segment connection point.
/// </summary>
public enum WorldDirection
{
	Forward,
	Left,
	Right,
	Back
}
