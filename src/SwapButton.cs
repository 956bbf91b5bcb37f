/*
 * Swaps a tab button's two images. The selected button is made non-interactable so it cannot be
 * pressed again.
 */
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class SwapButton : MonoBehaviour {

	public GameObject selectImage;
	public GameObject deselectImage;

	public void select(){
		selectImage.SetActive(true);
		deselectImage.SetActive(false);
		GetComponent<Button>().interactable = false;
	}

	public void deselect(){
		selectImage.SetActive(false);
		deselectImage.SetActive(true);
		GetComponent<Button>().interactable = true;
	}
}
