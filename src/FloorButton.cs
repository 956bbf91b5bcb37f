/*
 * Labels one floor button and tells the castle manager to switch to that floor when it is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Json;

public class FloorButton : MonoBehaviour {

	public MyCastleManager myCastle;
	public Text text;

	public int i;

	public void build(int i, int j, bool one){
		// A floor with a single button uses a localized name; otherwise the label is a number and
		// a letter, so i = 0, j = 1 gives "1B".
		if(one){
			text.text = TextLang.get("floor_" + (i+1)) + " " + TextLang.get("floor");
		}else{
			text.text = (i+1) + "" + (char)('A' + j);
		}
	}

	public void select(){
		// This uses the field i, the flat index set by FloorButtons, not the parameter given to
		// build.
		myCastle.setFloor(i);
	}
}
