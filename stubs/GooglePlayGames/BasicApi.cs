// Stand-in for GooglePlayGames.BasicApi (Google Play Games plugin for Unity): configuration, events and real-time multiplayer types, written for this game's scripts.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public class Builder
        {
            /// <summary>
            /// The builder has no settings here, so every configuration it builds is the same empty
            /// value. The plugin's builder records options such as saved games and extra permission
            /// requests.
            /// </summary>
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEventsClient
    {
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant : IComparable<Participant>
    {
        internal Participant(string displayName, string participantId, bool connectedToRoom)
        {
            DisplayName = displayName;
            ParticipantId = participantId;
            IsConnectedToRoom = connectedToRoom;
        }

        public string DisplayName { get; private set; }
        public string ParticipantId { get; private set; }
        public bool IsConnectedToRoom { get; private set; }

        public int CompareTo(Participant other)
        {
            return string.CompareOrdinal(ParticipantId, other.ParticipantId);
        }
    }

    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, ulong exclusiveBitMask, RealTimeMultiplayerListener listener);
        void SendMessage(bool reliable, string participantId, byte[] data);
        List<Participant> GetConnectedParticipants();
        Participant GetSelf();
        void LeaveRoom();
    }
}
