/*
 * Each frame, sets the global _LightColor shader color from a gradient across the day and tints
 * the camera background with waterColor times that color. After setMode is called with any value
 * other than 0, plain white is used instead.
 */
using UnityEngine;

public class Sun : MonoBehaviour {
	public Gradient colors;
	public bool onlyDay;
	
	public Color waterColor;
	
	int mode = 0;
	
	static Sun s;
	
	void Awake () {
		s = this;
	}

	void Update () {
		Color c = Color.white;
		if (mode == 0) {
			// The time factor runs from 0 to 1 over the day, so 12:00 samples the gradient at 0.5.
			c = colors.Evaluate(TimeSystem.getTimeFactor());
		}
		
		Shader.SetGlobalColor("_LightColor", c);
		Camera.main.backgroundColor = new Color (waterColor.r*c.r, waterColor.g*c.g, waterColor.b*c.b, 1);
	}
	
	public static void setMode (int i) {
		s.mode = i;
	}
}
