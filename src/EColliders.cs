/// <summary>
/// Which collider DestructableObject gives its pieces.
/// </summary>
public enum EColliders
{
	NONE,
	BOX_C,
	MESH_C
}
