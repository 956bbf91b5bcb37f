/*
 * Publishes the scene's shared managers through static fields and holds the debug switches. It
 * also saves every SaveLoad object when the app quits or pauses. Its own save and load are empty,
 * because it has no state to keep.
 */
using UnityEngine;
public class Globals : SaveLoad {


	public Castles _castles;
	public NPCS _npcs;
	public Weapons _weapons;
	public Maps _maps;
	public Texture2D cursorTex;
	public Texture2D pressCursorTex;
	public Vector2 cursorOffset;
	private static Globals instance;
	public static Castles castles;
	public static NPCS npcs;
	public static Weapons weapons;
	public static Maps maps;

	public bool resetGame;
	public string forceLang;
	public bool tutorialOff;
	public bool forceMissionPass;
	public bool maxMoney;
	public bool maxCoins;
	private bool focusOff;
	/// <summary>
	/// The static fields are copied here in Awake so other scripts can use them from their Start
	/// methods. The resetGame switch erases all PlayerPrefs before anything else can load them.
	/// </summary>
	void Awake () {
		instance = this;
		castles = _castles;
		npcs = _npcs;
		weapons = _weapons;
		maps = _maps;
		if (resetGame) {
			PlayerPrefs.DeleteAll ();
		}
	}

	public override void Start()
	{
		// The software cursor mode draws cursorTex, with cursorOffset as its hotspot.
		Cursor.SetCursor (cursorTex, cursorOffset, CursorMode.ForceSoftware);
		if (!string.IsNullOrEmpty (forceLang)) {
			SmartLocalization.LanguageManager.Instance.ChangeLanguage(forceLang);
		}
	}
	
	void OnApplicationQuit()
	{
		// This collects every SaveLoad in the scene, including this one, whose save does nothing.
		SaveLoad[] saves=FindObjectsOfType<SaveLoad> ();
		foreach (SaveLoad s in saves) {
			s.save();
		}
		
	}
	
	void OnApplicationPause()
	{
		SaveLoad[] saves=FindObjectsOfType<SaveLoad> ();
		foreach (SaveLoad s in saves) {
			s.save();
		}
	}
	
	public override void Update() {
	base.Update ();
				
		}


	public override void save()
	{
	}
	
	public override void load()
	{

	}
	
	/// <summary>
	/// This returns null until Awake has run.
	/// </summary>
	public static Globals get()
	{
		return instance;
	}
}
