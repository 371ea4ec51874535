/// <summary>
/// Two integer coordinates in public mutable fields; the default value is (0, 0).
/// </summary>
public struct Vec2i
{
	public int x;
	public int y;
}
