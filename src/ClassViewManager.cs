/*
 * Fills the rank-progress panel from Stars. It shows the current and remaining stars for this
 * rank, and a bar sized by the rank's percentage.
 */
using UnityEngine;
using UnityEngine.UI;
public class ClassViewManager : MonoBehaviour {

	public static ClassViewManager instance;
	public GameObject screen;
	public Text minText;
	public Text maxText;
	public Text fillText;
	public Text emptyText;
	public RectTransform fillBar;
	public GameObject xpView;
	public GameObject maxRankView;
	public BarView barView;

	void Awake ()
	{
		instance = this;
	}

	public void show()
	{
		screen.SetActive (true);
		Rank rank=Stars.instance.getRank ();
		minText.text = "0";
		maxText.text = rank.maxStars.ToString();
		fillText.text = Stars.instance.stars.ToString ();
		// This shows how many stars are left until the rank's maximum. For example, maxStars 50
		// with 20 stars shows 30.
		emptyText.text = (rank.maxStars - Stars.instance.stars).ToString ();
		Vector2 size = fillBar.parent.GetComponent<RectTransform> ().rect.size;
		// The fill width is the progress fraction times the parent's width. For example, 0.25 of a
		// 400-wide parent gives a width of 100.
		fillBar.GetComponent<LayoutElement> ().preferredWidth = Stars.instance.getPercent()*size.x;
		barView.Build (Stars.instance.getPercent());
		// The last entry in ranks is the top rank, so exactly one of these two views is active.
		xpView.SetActive (Stars.instance.rank < Stars.instance.ranks.Length-1);
		maxRankView.SetActive (Stars.instance.rank >= Stars.instance.ranks.Length-1);

	}

	public void hide(){
		screen.SetActive (false);
	}
}
