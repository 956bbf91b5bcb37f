// Stand-in for GooglePlayGames.OurUtils (Google Play Games plugin for Unity): the hidden object that runs the plugin's callbacks on the game thread, written for this game's scripts.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
    // As in the plugin, callbacks run in this object's Update; here each one runs on a later frame
    // than the one it was queued in, in the order queued. Destroying the object (a player reset)
    // drops what was pending.
    public class PlayGamesHelperObject : MonoBehaviour
    {
        static PlayGamesHelperObject instance;
        readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

        public static void RunOnGameThread(Action action)
        {
            RunLater(1, action);
        }

        internal static void RunLater(int frames, Action action)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("PlayGames_QueueRunner");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PlayGamesHelperObject>();
            }
            instance.queue.Add(new KeyValuePair<int, Action>(Time.frameCount + frames, action));
        }

        void Update()
        {
            List<Action> due = new List<Action>();
            queue.RemoveAll(item =>
            {
                if (item.Key > Time.frameCount) return false;
                due.Add(item.Value);
                return true;
            });
            foreach (Action action in due)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
