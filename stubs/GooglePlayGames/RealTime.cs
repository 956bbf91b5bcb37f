// Stand-in for the Google Play Games plugin's real-time multiplayer client: a loopback match whose opponent sends back every message, written for this game's scripts.
using System.Collections.Generic;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.OurUtils;
using UnityEngine;

namespace GooglePlayGames
{
    // A quick game sets up over the next frames and connects two participants: this player and an
    // opponent. Every message sent to the opponent comes back one frame later as sent by the
    // opponent. Leaving ends the room; callbacks of a room already left are dropped.
    class LoopbackRealTimeClient : IRealTimeMultiplayerClient
    {
        const string selfId = "p_self";
        const string opponentId = "p_opponent";

        readonly PlayGamesPlatform platform;
        RealTimeMultiplayerListener listener;
        int room;
        bool connected;
        Participant self, opponent;

        internal LoopbackRealTimeClient(PlayGamesPlatform platform) { this.platform = platform; }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            CreateQuickGame(minOpponents, maxOpponents, variant, 0, listener);
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, ulong exclusiveBitMask, RealTimeMultiplayerListener listener)
        {
            Debug.Log("PlayGames: quick game for " + minOpponents + "-" + maxOpponents + " opponents, variant " + variant + ", bitmask " + exclusiveBitMask);
            int r = ++room;
            connected = false;
            this.listener = listener;
            later(1, r, () => listener.OnRoomSetupProgress(20f));
            later(2, r, () => listener.OnRoomSetupProgress(60f));
            later(3, r, () =>
            {
                if (!platform.IsAuthenticated())
                {
                    room++;
                    this.listener = null;
                    listener.OnRoomConnected(false);
                    return;
                }
                self = new Participant(platform.localUser.userName, selfId, true);
                opponent = new Participant("Opponent", opponentId, true);
                connected = true;
                listener.OnRoomConnected(true);
            });
        }

        public void SendMessage(bool reliable, string participantId, byte[] data)
        {
            if (!connected || participantId != opponentId)
            {
                Debug.Log("PlayGames: no connected participant " + participantId);
                return;
            }
            byte[] copy = (byte[])data.Clone();
            RealTimeMultiplayerListener l = listener;
            later(1, room, () => l.OnRealTimeMessageReceived(reliable, opponentId, copy));
        }

        public List<Participant> GetConnectedParticipants()
        {
            List<Participant> list = connected ? new List<Participant> { self, opponent } : new List<Participant>();
            list.Sort();
            return list;
        }

        public Participant GetSelf()
        {
            return connected ? self : null;
        }

        public void LeaveRoom()
        {
            if (listener == null) return;
            RealTimeMultiplayerListener l = listener;
            room++;
            connected = false;
            listener = null;
            PlayGamesHelperObject.RunOnGameThread(() => l.OnLeftRoom());
        }

        void later(int frames, int r, System.Action action)
        {
            PlayGamesHelperObject.RunLater(frames, () => { if (room == r) action(); });
        }
    }
}
