using UnityEngine;
using UnityEngine.UI;

public class AutoGridLayout : MonoBehaviour {
	public RectTransform view;
	RectTransform r;
	GridLayoutGroup g;
	public int space = 20;
	public int verticalSpace = 20;
	int n;

	private void OnEnable () {
		r = GetComponent<RectTransform>();
		g = GetComponent<GridLayoutGroup>();
		g.padding.left = space;
		g.padding.right = space;
		g.padding.top = verticalSpace;
		g.padding.bottom = verticalSpace;

		// Fits as many cells per row as the width allows and spreads the spare width into the
		// gaps. With only one cell per row there is no gap to spread it into.
		float usable = r.rect.width - space * 2;
		n = (int) ( usable / g.cellSize.x);
		g.spacing = new Vector2(n > 1 ? (usable - n*g.cellSize.x)/(n-1) : 0, g.spacing.y);
	}

	void Update () {
		// Rows are rounded up, so 7 children at 3 per row give 3 rows.
		int lines = Mathf.CeilToInt((float)r.childCount / n);
		view.sizeDelta = new Vector2(view.sizeDelta.x, lines * g.cellSize.y + lines * g.spacing.y + g.padding.top + g.padding.bottom);
	}
}
