/*
 * Runs a one-on-one real-time match over Google Play Games: matchmaking, exchanging castle
 * layouts, a joint start, a timed scoring phase and the result screen. Update moves a stage number
 * from finding through prepare, info, wait and game to end, and most listener callbacks and UI
 * handlers only set flags or store received data for Update to act on. Each message is a byte
 * array whose first byte is its type, with integers packed little-endian after it. Leave requests
 * go through youWannaFinish and opponentWannaFinish, which Update serves only while canFinish is
 * true, and finish() returns everything to stage 0.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using System.Linq;
using System.IO;

public class MultiplayerBattleManager : MonoBehaviour, RealTimeMultiplayerListener
{
	public static MultiplayerBattleManager instance;
    
	/// <summary>
	/// Message type ids, carried in byte 0 of every message.
	/// </summary>
	const byte START_MSG = 0;
	const byte END_MSG = 1;
	const byte SCORE_MSG = 2;
	const byte CASTLE_MSG = 3;

	/// <summary>
	/// Stages in order; Update tests stage &gt;= INFO_STAGE, so the order of these numbers matters.
	/// Stage 0 means no match is running.
	/// </summary>
	const byte FINDING_STAGE = 1;
	const byte PREPARE_STAGE = 2;
	const byte INFO_STAGE = 3;
	const byte WAIT_STAGE = 4;
	const byte GAME_STAGE = 5;
	const byte END_STAGE = 6;

	public GameObject start;
	public GameObject waiting_start;

	public MultiplayerEndScreen endScreen;
	public MultiplayerWaitRoomScreen waitRoomScreen;

	[HideInInspector]
	public bool active = false;
	[HideInInspector]
	public int youScore;
	[HideInInspector]
	public string youName;
	[HideInInspector]
	public int opponentScore;
	[HideInInspector]
	public string opponentName;
	[HideInInspector]
	public int time;

	string opponentID;
	float t0;
	public float prepareTimeout = 20;
	public int maxTime = 120;
	int lastCount = -1;

	bool isEnd = false;
	bool isStart = false;

	/// <summary>
	/// Set once the opponent's castle is loaded, and cleared when Globals.castles reports the bake
	/// finished and the map opens.
	/// </summary>
	bool baking;

	bool youStart = false;
	bool opponentStart = false;

	bool prepareDataRsv = false;
	float prepareTime = 0;

	int stage = 0;

	bool castleDataUploaded = false;
	bool castleDataDownloaded = false;
	BinaryReader opponentCastleData = null;

	bool youWannaFinish = false;
	bool opponentWannaFinish = false;
	bool canFinish = false;

	/// <summary>
	/// Marks a score change that has not been sent yet.
	/// </summary>
	bool dirtScore = false;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if(!active) return;

		//Finish battle
		if(canFinish)
		{
			// Our own leave is served before the opponent's in the same frame; each request is
			// served once and the frame ends there.
			if(youWannaFinish)
			{
				youFinish();
				youWannaFinish = false;
				return;
			}
			else if(opponentWannaFinish)
			{
				opponentFinish();
				opponentWannaFinish = false;
				return;
			}
		}


		if(stage == PREPARE_STAGE)
		{
			if(!castleDataDownloaded)
			{
				// The opponent castle is applied only after ours has gone out. canFinish is
				// cleared, so pending leave requests wait until startMap sets it again.
				if(castleDataUploaded && opponentCastleData != null)
				{
					Globals.castles.setSecCastle(1, opponentCastleData);
					baking = true;
					canFinish = false;
	
					castleDataDownloaded = true;
				}
				else
				{
					// Counted in unscaled seconds, so it runs even when Time.timeScale is 0;
					// beyond prepareTimeout (20 by default), the match is abandoned.
					prepareTime += Time.unscaledDeltaTime;
					if(prepareTime > prepareTimeout)
					{
						youWannaFinish = true;
						MsgManager.show(TextLang.get("multiplayer_failed"), true);
					}
				}
			}
			
			if(baking && Globals.castles.bakeFinished())
			{	
				MenuManager.instance.goMapMenu("MultiplayerMap");

				baking = false;
			}

			if(!castleDataUploaded)
				sendCastleData();
		}

		// Both sides must be ready, ours through ready() and theirs through START_MSG, before the
		// clock starts.
		if(stage == WAIT_STAGE && youStart && opponentStart)
		{
			isStart = true;
			t0 = Time.unscaledTime;

			waiting_start.SetActive(false);

			MapScreen.showButtons();

			stage = GAME_STAGE;
		}

		if(stage == GAME_STAGE)
		{
			// Example: maxTime 120 and 30.7 s since start gives 120 - 30 = 90; the cast truncates,
			// and Max holds time at 0 once it runs out.
			time = Mathf.Max(0, maxTime - (int)(Time.unscaledTime - t0));

			if(time == 0 && !isEnd)
			{
				sendEnd();
			}

			if(dirtScore)
			{
				sendScoreData();
			}
		}

		// From the info stage on, an empty list of connected participants is treated as our own
		// leave.
		if(stage >= INFO_STAGE)
		{
			List<Participant> tmp = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();

			if(tmp.Count == 0)
			{
				youWannaFinish = true;
			}
		}

	}

	public void StartBattle()
	{

		// Stage 0 is the only state in which a new match can start.
		if(stage != 0) return;//Ja ativo

		SocialController.instance.LoadSocial();
        

		resetVars();
        
		waitRoomScreen.gameObject.SetActive(true);
		waitRoomScreen.Find();

		stage = FINDING_STAGE;

		// Asks for exactly one opponent, passing the bit from Globals.weapons.getMax() as the
		// exclusive bit mask; StartBattleRandom makes the same call without a mask.
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, 0, (uint)(1<<Globals.weapons.getMax()), this);

		canFinish = true;

	}

	public void StartBattleRandom()
	{
		if(stage != 0) return;//Ja ativo
		
		SocialController.instance.LoadSocial();
		
		
		resetVars();
		
		waitRoomScreen.gameObject.SetActive(true);
		waitRoomScreen.Find();
		
		stage = FINDING_STAGE;
		
		//Random match automatic
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, 0, this);
		

		canFinish = true;
	}

	/// <summary>
	/// Clears per-match state; stage and canFinish are left for the callers to set.
	/// </summary>
	void resetVars()
	{
		active = true;

		youScore = 0;
		opponentScore = 0;

		time = maxTime;
		isEnd = false;

		isStart = false;

		youStart = false;
		opponentStart = false;

		prepareDataRsv = false;

		prepareTime = 0;


		castleDataUploaded = false;
		castleDataDownloaded = false;
		opponentCastleData = null;

		opponentWannaFinish = false;
		youWannaFinish = false;

		dirtScore = false;

		lastCount = -1;
	}

	/// <summary>
	/// Runs on a successful room connection. The participant whose id differs from ours becomes the
	/// opponent, and their id addresses every later send.
	/// </summary>
	void Prepare()
	{
		// The screen stays awake for the match; finish restores the system setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
		List<Participant> tmp = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();


		foreach(var item in tmp)
		{
			if(!item.ParticipantId.Equals(PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId))
			{
				opponentName = item.DisplayName;
				opponentID = item.ParticipantId;
			}
			else
			{
				youName = item.DisplayName;
			}
		}

		stage = PREPARE_STAGE;

		waitRoomScreen.Prepare();

		castleDataUploaded = false;
		sendCastleData();
	}

	void sendCastleData()
	{
		MemoryStream ms = new MemoryStream();

		ms.WriteByte(CASTLE_MSG);
        
		// Flush pushes the writer's bytes into ms before ToArray reads them.
		BinaryWriter w = new BinaryWriter(ms);
        
		Globals.castles.toBinary(w);
        
		w.Flush();
        
		PlayGamesPlatform.Instance.RealTime.SendMessage(true, opponentID, ms.ToArray());

		castleDataUploaded = true;
	}

	void sendScoreData()
	{
		// 5 bytes, the type then youScore little-endian; for example, 300 gives 02 2C 01 00 00.
		byte[] tmp = buildMsg(new byte[5], youScore, 1);
        
		tmp[0] = SCORE_MSG;
	
		PlayGamesPlatform.Instance.RealTime.SendMessage(true, opponentID, tmp);


		dirtScore = false;
	}
    
	public void OnRoomSetupProgress(float percent)
	{
		print("Multiplayer: room setup progress, " + percent + "%");
	}

	public void OnRoomConnected(bool success)
	{
		if(!success)
		{
			youWannaFinish = true;
			MsgManager.show(TextLang.get("multiplayer_failed"), true);
		}
		else
		{
			Prepare();
			print("Multiplayer: room connected success");
		}
	}

	public void OnLeftRoom()
	{
		print("Multiplayer: I left the room");
	}

	public void OnParticipantLeft(Participant participant)
	{
		print("Multiplayer: Opponent left the room, " + participant.ParticipantId);
		opponentWannaFinish = true;
	}

	public void OnPeersConnected(string[] participantIds)
	{
		print("Multiplayer: On Peers Connected, " + string.Join(", ", participantIds));
	}

	public void OnPeersDisconnected(string[] participantIds)
	{
		print("Multiplayer: On Peers Disconnected, " + string.Join(", ", participantIds));
		opponentWannaFinish = true;
	}


	/// <summary>
	/// When the opponent leaves mid-game, a lead or tie of theirs is cut to 0, so we win, or draw
	/// if our score is 0; before the start it only tears down.
	/// </summary>
	void opponentFinish()
	{
		print("Opponent Finish");
		if(isStart)
		{
			if(opponentScore >= youScore)
			{
				opponentScore = 0;
			}

			end();
		}
		else
		{
			finish();
		}
	}

	/// <summary>
	/// Leaving mid-game zeroes our own score, so we lose, or draw if the opponent also has 0.
	/// </summary>
	void youFinish()
	{
		print("You Finish");
		if(isStart)
		{
			youScore = 0;
			end();
		}
		else
		{
			finish();
		}
	}

	/// <summary>
	/// Messages that arrive while no match is active are dropped; unknown type bytes are ignored.
	/// </summary>
	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
	{
		if(!active) return;

		switch(data[0])
		{
			case START_MSG:
				opponentStart = true;
				print("Multiplayer: Start msg received");
				break;
			case SCORE_MSG:
				opponentScore = msgToInt(data, 1);
				print("Multiplayer: Score msg received, " + opponentScore);
				break;
			// The sender packs its own score at offset 1 and ours at 5. Our reply goes out before
			// the merge, and Max keeps whichever side saw the higher score.
			case END_MSG:
				if(!isEnd)
					sendEnd();
                
				opponentScore = Mathf.Max(opponentScore, msgToInt(data, 1));
				youScore = Mathf.Max(youScore, msgToInt(data, 5));
				end();
                
				print("Multiplayer: End msg received, " + youScore + ", " + opponentScore);
				break;
			case CASTLE_MSG:
				// The reader wraps the whole message, and ReadByte skips the type byte so the
				// castle data starts where setSecCastle reads it.
				opponentCastleData = new BinaryReader(new MemoryStream(data));
				opponentCastleData.ReadByte();
				print("Multiplayer: Castle msg received");

				break;
		}

	}

	/// <summary>
	/// Sends START_MSG and waits; if the opponent's start already arrived, the next Update begins
	/// the game.
	/// </summary>
	public void ready()
	{
		byte[] start = new byte[1]; 
		start[0] = START_MSG;
		PlayGamesPlatform.Instance.RealTime.SendMessage(true, opponentID, start);

		this.start.SetActive(false);
		waiting_start.SetActive(true);


		youStart = true;
		stage = WAIT_STAGE;
	}


	void sendEnd()
	{
		// 9 bytes: the type, youScore at 1 and opponentScore at 5, each little-endian.
		byte[] end = buildMsg(new byte[9], youScore, 1);
		buildMsg(end, opponentScore, 5);
		end[0] = END_MSG;
		PlayGamesPlatform.Instance.RealTime.SendMessage(true, opponentID, end);

		startEnd();
	}

	/// <summary>
	/// Enters INFO_STAGE, where disconnects are watched, and reopens leave requests held since the
	/// prepare stage.
	/// </summary>
	public void startMap()
	{
		waitRoomScreen.gameObject.SetActive(false);

		start.SetActive(true);

		stage = INFO_STAGE;
		canFinish = true;
	}

	public void endMap()
	{
		start.SetActive(false);
		waiting_start.SetActive(false);
		endScreen.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shared by every ending path: it marks the match ended, closes other dialogs and shuts the
	/// leave gate so no second request runs.
	/// </summary>
	void startEnd()
	{
		isEnd = true;

		MonsterCatchManager.forceExit();
		AskManager.forceHide();

		stage = END_STAGE;
		canFinish = false;
	}

	/// <summary>
	/// Only a win pays: money is the sum of both scores, so 40 against 25 pays 65, added when
	/// Money.canAdd allows it. Teardown follows after 5 seconds.
	/// </summary>
	void end()
	{
		startEnd();

		int val = youScore - opponentScore;

		if(val > 0)
		{
			int money = youScore + opponentScore;

			endScreen.showWin(money);

			if(Money.canAdd(money))
			{
				Money.add(money, null);
			}

		}
		else if(val < 0)
		{
			endScreen.showLose();
		}
		else 
		{
			endScreen.showDraw();
		}

		MapScreen.hideButtons();

		Invoke("finish", 5);
	}

	public void finish()
	{
		// The active check turns a second call, such as the delayed one from end after an earlier
		// finish, into a no-op.
		if(!active) return;//Ignora a solicitação se não estiver jogando
        
		print("finish battle");
		PlayGamesPlatform.Instance.RealTime.LeaveRoom();

		startEnd();

		waitRoomScreen.gameObject.SetActive(false);

		// Removes the opponent castle loaded during the prepare stage.
		Globals.castles.setSecCastle(1, null);

		Screen.sleepTimeout = SleepTimeout.SystemSetting;
        
		// A match that ends before the map opened is still on the main menu; going there again would hide its message.
		if(Transition.actual() != MenuManager.instance.mainMenu)
			MenuManager.instance.goMainMenu();
        
		canFinish = false;
        
		active = false;
        
		stage = 0;
	}

	/// <summary>
	/// Sets the same leave request as cancel(); Update acts on it once canFinish is true.
	/// </summary>
	void Yes()
	{
		youWannaFinish = true;
	}

	public void giveUp()
	{
		AskManager.show(TextLang.get("are_you_sure"), gameObject);
	}
    
	public void cancel()
	{
		youWannaFinish = true;
	}
        
	public void addMonsterValue(int value)
	{
        // Points scored after the match has ended are ignored, so they cannot change the result.
        if(isEnd) return;
        youScore +=value;
        dirtScore = true;
        sendScoreData();
	}

	/// <summary>
	/// Writes value little-endian into msg[i..i+3] and returns the same array so calls can be
	/// chained; for example, 258 becomes 02 01 00 00.
	/// </summary>
	byte[] buildMsg(byte[] msg, int value, int i)
	{
		msg[i] = (byte)(value & 0xFF);
		msg[i+1] = (byte)((value >> 8) & 0xFF);
		msg[i+2] = (byte)((value >> 16) & 0xFF);
		msg[i+3] = (byte)((value >> 24) & 0xFF);
		return msg;
	}

	/// <summary>
	/// Reverses buildMsg; the top byte shifted by 24 brings back the sign bit, so negative values
	/// round-trip.
	/// </summary>
	int msgToInt(byte[] msg, int i)
	{
		return (msg[i] | (msg[i+1]<<8) | (msg[i+2]<<16) | (msg[i+3]<<24));
	}
}
