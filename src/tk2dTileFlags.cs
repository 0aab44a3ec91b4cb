/// <summary>
/// Flags combine with bitwise OR: FlipX 0x01000000, FlipY 0x02000000, Rot90 0x04000000.
/// </summary>
[System.Flags]
public enum tk2dTileFlags {
	None = 0,
	FlipX    = 0x0100 << 16,
	FlipY    = 0x0200 << 16,
	Rot90    = 0x0400 << 16,
}
