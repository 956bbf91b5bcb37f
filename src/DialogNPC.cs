/*
 * Fills a mission dialog for one NPC and runs its accept, complete, refuse and give-up actions.
 * build must come first: it draws the title, text, task panel and reward, and stores the NPC index
 * that every later action reads. Each action logs an analytics event, updates Globals.npcs and
 * closes the mission screen. Opening the dialog hides the map buttons, and closing it shows them
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class DialogNPC : MonoBehaviour{

	public Image image;
	public Text missionNameText, missionText;
	[Space]
	public GameObject missionNormalView, missionAcceptView, missionEndView;
	[Space]
	public GameObject taskMonstersView;
	public GameObject taskSizeView;
	public Image missionTaskSizeImage;
	public Text missionTaskSizeText;
	public GameObject taskSpecialView;
	public Image missionTaskSpecialImage;
	public Text missionTaskSpecialText;
	public GameObject taskTextView;
	public Text missionTaskText;
	[Space]
	public LanreNo.Reward reward;
	public MissionMonster monsterBase;

	/// <summary>
	/// Index into the NPC arrays. It is set at the end of build and used by show and by each
	/// action.
	/// </summary>
	private int npc;

	public void build (MissionAttrs m, int i) {
		image.sprite = NPCS.instance.npcs[i].sprite;

		// An accepted mission keeps its title and gets an "in progress" suffix.
		if(!NPCS.instance.npcs[i].accept){
			missionNameText.text = TextLang.get("Quests", ':', m.nameText);
		}else{
			missionNameText.text = TextLang.get("Quests", ':', m.nameText) + " (" + TextLang.get("in_progress") + ")";
		}

		missionText.text = processText(m, TextLang.get("Quests", ':', m.text));

		// Picks one task panel. If the first monster has no minimum size, a list of monsters is
		// shown; a positive minimum size gives a size task; otherwise a special monster is shown
		// if one is named, or else plain text.
		if(m.monsters.Length > 0 && m.monsters[0].minSize <= 0){
			// DestroyImmediate is needed because Destroy only takes effect at the end of the
			// frame, so childCount would never drop and the loop would not end.
			while(taskMonstersView.transform.childCount > 0){
				GameObject.DestroyImmediate(taskMonstersView.transform.GetChild(0).gameObject);
			}
		
			foreach(MissionMonsterAttr a in m.monsters){
				GameObject g = Instantiate(monsterBase.gameObject);
				g.transform.SetParent(taskMonstersView.transform, true);
				g.transform.localScale = Vector3.one;
				
				g.GetComponent<MissionMonster>().set(a);
			}
		}else if(m.monsters.Length > 0 && m.monsters[0].minSize > 0){
			missionTaskSizeImage.sprite = MonsterAttrs.get(m.monsters[0].name).sprite;
			missionTaskSizeText.text = TextLang.get("size") + ":\n> " + m.monsters[0].minSize.ToString("F1") + "m";	
		}else if(!string.IsNullOrEmpty(m.specialMonster)){
			missionTaskSpecialImage.sprite = MonsterAttrs.get(m.specialMonster).sprite;
			missionTaskSpecialText.text = m.specialMonsterName;
		}else{
			missionTaskText.text = processText(m, TextLang.get("Quests", ':', m.descText));
		}
		// These flags follow the same priority as the branches above, so exactly one task view is
		// active.
		taskMonstersView.SetActive(m.monsters.Length > 0 && m.monsters[0].minSize <= 0);
		taskSizeView.SetActive(m.monsters.Length > 0 && m.monsters[0].minSize > 0);
		taskSpecialView.SetActive(!taskMonstersView.activeSelf && !taskSizeView.activeSelf && !string.IsNullOrEmpty(m.specialMonster));
		taskTextView.SetActive(!taskMonstersView.activeSelf && !taskSizeView.activeSelf && !taskSpecialView.activeSelf);
	

		reward.build(m.reward);

		npc = i;
	}

	string processText(MissionAttrs m, string text){
		if(string.IsNullOrEmpty(text))
			return text;
		
		// Replaces tokens such as %s0, %q0 and %l0 with data from monster 0. For example, with
		// minSize 2.5 and quantity 5 they become "2.5m", "5" and "4". Replace changes every copy
		// of a token at once.
		foreach(Match match in Regex.Matches(text, @"%([sql])(\d+)")){
			int i = int.Parse(match.Groups[2].Value);
			if(match.Groups[1].Value.Equals("s")){
				text = text.Replace(match.Groups[0].Value, m.monsters[i].minSize.ToString("F1") + "m");
			}else
			if(match.Groups[1].Value.Equals("q")){
				text = text.Replace(match.Groups[0].Value, m.monsters[i].quantity.ToString());
			}else
			if(match.Groups[1].Value.Equals("l")){
				text = text.Replace(match.Groups[0].Value, (m.monsters[i].quantity - 1).ToString());
			}
		}
		return text;
	}

	public void show () {
		// When valid(npc) is true the end view is shown; otherwise the accept view is shown if the
		// mission was accepted, and the normal view if it was not.
		missionNormalView.SetActive (!Globals.npcs.valid (npc) && !Globals.npcs.npcs [npc].accept);
		missionAcceptView.SetActive (!Globals.npcs.valid (npc) && Globals.npcs.npcs [npc].accept);
		missionEndView.SetActive (Globals.npcs.valid (npc));
	}

	void hide () {
		MissionScreen.hide ();
	}

	public void accept () {
		// The labels count from 1: NPC index 0 with actualMission 2 logs "NPC_1_mission=3". The
		// event is logged before the state changes.
		Analytics.LogEvent("Missions", "Accept", "NPC_" + (npc + 1) + "_mission=" + (Globals.npcs.npcs [npc].actualMission + 1));
		Globals.npcs.npcs [npc].accept = true;
		hide ();
	}

	public void complete () {
		// The reward is read before Globals.npcs.process runs. An extra event carries its value,
		// split by whether the reward is coins.
		MissionRewardAttr r = Globals.npcs.getMission (npc).reward;
		RewardScreen.show (TextLang.get ("earned"), r, Color.black, Color.black);
		
		Analytics.LogEvent("Missions", "Completed", "NPC_" + (npc + 1) + "_mission=" + (Globals.npcs.npcs [npc].actualMission + 1));
		SocialController.instance.sendEvent("YOUR_EVENT_ID_1", 1);
		if (r.value > 0 && ! r.coin) {
			SocialController.instance.sendEvent("YOUR_EVENT_ID_2", (uint)r.value);
		}
		
		if (r.value > 0 && r.coin) {
			SocialController.instance.sendEvent("YOUR_EVENT_ID_3", (uint)r.value);
		}
		
		Globals.npcs.process (npc);
		hide ();
	}

	public void refuse () {
		Analytics.LogEvent("Missions", "Refuse", "NPC_" + (npc + 1) + "_mission=" + (Globals.npcs.npcs [npc].actualMission + 1));
		Globals.npcs.anotheMission (npc);
		hide ();
	}

	public void giveUp () {
		Analytics.LogEvent("Missions", "Give_up", "NPC_" + (npc + 1) + "_mission=" + (Globals.npcs.npcs [npc].actualMission + 1));
		Globals.npcs.npcs [npc].accept = false;
		Globals.npcs.anotheMission (npc);
		hide ();
	}

	public void end () {
		hide ();
	}

	/// <summary>
	/// The map buttons are hidden while the dialog is open and restored in OnDisable.
	/// </summary>
	void OnEnable(){
		MapScreen.hideButtons();
	}

	void OnDisable(){
		MapScreen.showButtons();
	}
}
