/// <summary>
/// Direction of a character browse button.
/// </summary>
public enum ChangeDirection
{
	Next,
	Previous
}
