using UnityEngine;

public class Landscape : MonoBehaviour 
{

	public Renderer limits;
	public SimpleMapLayer ground;
    public TileObject grass;
	// Use this for initialization
	void Start () 
	{
		for(int i = 0; i < ground.tileMap.lines; i+=4)
		{
			for(int j = 0; j < ground.tileMap.cols; j+=4)
			{
				ground.placeObject(Instantiate(grass).GetComponent<TileObject>(),i,j,0);
			}
		}	
	}

	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Re-clamps the camera to this landscape's limits each time it is enabled.
	/// </summary>
	void OnEnable() 
	{
		MainCamera.set(this.limits.bounds, false);
	}
}
