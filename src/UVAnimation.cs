using UnityEngine;

/// <summary>
/// A named run of sprite sheet cells: the UV lower-left corner of each frame, played at fps.
/// </summary>
public class UVAnimation
{
	public string name;
	public string prevAnim = string.Empty;
	public string nextAnim = string.Empty;
	public bool infinite;
	// Extra plays after the first; -1 loops forever.
	public int loopCycles;
	public float framerate;
	public Vector2[] frames = new Vector2[0];

	/// <summary>
	/// start is the first cell's lower-left corner measured from the sheet's top-left corner and
	/// cellSize the step to the next column (x) and row (y, negative downward); cells are read
	/// from (row yOffset, column xOffset) left to right, wrapping to the next row.
	/// </summary>
	public void BuildUVAnim(Vector2 start, Vector2 cellSize, int columns, int rows, int frameCount, float fps, int yOffset, int xOffset)
	{
		framerate = fps;
		frames = new Vector2[frameCount];
		int cell = yOffset * columns + xOffset;
		for (int i = 0; i < frameCount; i++, cell++)
		{
			int row = (cell / columns) % rows;
			int column = cell % columns;
			frames[i] = new Vector2(start.x + column * cellSize.x, 1 + start.y + row * cellSize.y);
		}
	}
}
