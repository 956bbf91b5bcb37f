/*
 * Converts between world points and tile indices on a grid whose tile (0,0) corner sits at origin.
 * It steps by TileSize.height per line i and by TileSize.width per column j. validTile and
 * getBounds use the lines x cols size, and loaded polls the MapLayer children.
 */
using UnityEngine;

public class TileMap : MonoBehaviour {
	public int lines;
	public int cols;

	public GameObject origin;

	MapLayer[] layers;

	/// <summary>
	/// Solves p - origin = i*height + j*width by Cramer's rule with the basis determinant, then
	/// floors to get the tile containing the point. Example with width (1,0) and height (0,1): the
	/// determinant is 1, so (2.5, 1.2) gives j 2 and i 1.
	/// </summary>
	public void pointToTile (Vector2 p, out int i, out int j) {
		Vector2 originDist = p - (Vector2) origin.transform.position;
		float baseAreaDivision = TileSize.width.x * TileSize.height.y - TileSize.width.y * TileSize.height.x;
		j = Mathf.FloorToInt((originDist.x * TileSize.height.y - originDist.y * TileSize.height.x) / baseAreaDivision);
		i = Mathf.FloorToInt((originDist.x * TileSize.width.y - originDist.y * TileSize.width.x) / -baseAreaDivision);
	}

	/// <summary>
	/// Same solve as pointToTile but rounded, giving the nearest tile corner; with the basis above,
	/// (2.6, 1.2) gives j 3 and i 1.
	/// </summary>
	public void pointToTileRound (Vector2 p, out int i, out int j) {
		Vector2 originDist = p - (Vector2) origin.transform.position;
		float baseAreaDivision = TileSize.width.x * TileSize.height.y - TileSize.width.y * TileSize.height.x;
		j = Mathf.RoundToInt((originDist.x * TileSize.height.y - originDist.y * TileSize.height.x) / baseAreaDivision);
		i = Mathf.RoundToInt((originDist.x * TileSize.width.y - originDist.y * TileSize.width.x) / -baseAreaDivision);
	}

	/// <summary>
	/// World position of the corner of tile (i,j); tileToOffset is the same without the origin.
	/// </summary>
	public Vector2 tileToPoint (int i, int j) {
		return (Vector2) origin.transform.position + TileSize.height * i + TileSize.width * j;
	}

	public Vector2 tileToOffset (int i, int j) {
		return TileSize.height * i + TileSize.width * j;
	}

	public bool validTile (int i, int j) {
		return i >= 0 && i < lines && j >= 0 && j < cols;
	}

	/// <summary>
	/// Tile corners run from (0,0) to (lines, cols), so the four extreme corners give the
	/// axis-aligned box of the whole grid, whatever the slant of the basis.
	/// </summary>
	public Bounds getBounds () {
		Bounds b = new Bounds(tileToPoint(0, 0), Vector3.zero);
		b.Encapsulate(tileToPoint(lines, 0));
		b.Encapsulate(tileToPoint(0, cols));
		b.Encapsulate(tileToPoint(lines, cols));
		return b;
	}

	/// <summary>
	/// Caches the child MapLayers on the first call. Returns true only when each of them reports
	/// loaded, and also when there are none.
	/// </summary>
	public bool loaded () {
		if (layers == null) {
			layers = GetComponentsInChildren<MapLayer>();
		}
		for (int i = 0; i < layers.Length; i++) {
			if (!layers[i].loaded()) {
				return false;
			}
		}
		return true;
	}
}
