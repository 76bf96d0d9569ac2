/// <summary>
/// Coin layout a GeneratorBox lays out.
/// </summary>
public enum ECoinPresetType
{
	STRAIGHT,
	JUMP,
	HORIZONTAL_WAVE
}
