using UnityEngine;

public class Trophy : MonoBehaviour 
{
	public int i;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
		// Writes only when the state changes.
		if(GetComponent<Renderer>().enabled != TrophyManager.isActive(i))
			GetComponent<Renderer>().enabled = TrophyManager.isActive(i);
	}
}
