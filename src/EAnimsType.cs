/// <summary>
/// Direction of a legacy scroll or selector button.
/// </summary>
public enum EAnimsType
{
	EAT_Increase,
	EAT_Decrease
}
