/*
 * Opens the roulette screen from its OnClick handler.
 */
using UnityEngine;

public class RouletteButton : MonoBehaviour {
    void Start() {

    }

    void Update() {

    }

    void OnClick() {
        RouletteScreen.show();
    }
}
