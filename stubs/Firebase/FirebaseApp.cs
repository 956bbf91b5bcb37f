// Stand-in for Firebase (Firebase Unity SDK): FirebaseApp and DependencyStatus, written for this game's scripts.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        static string cloud;

        // Feed member: the folder standing in for the Firebase project (database.json and storage/).
        // Two data folders sharing one cloud folder are two players of one server.
        public static string cloudFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(cloud)) return cloud;
                string env = Environment.GetEnvironmentVariable("GAME_CLOUD");
                if (!string.IsNullOrEmpty(env)) return env;
                return Path.GetFullPath(Path.Combine(UnityEngine.Player.dataFolder, "..", "cloud"));
            }
            set { cloud = value; }
        }

        // Google Play services are always present on the stand-in device.
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static Task FixDependenciesAsync()
        {
            return Task.CompletedTask;
        }

        // The cloud folder (or a folder under it), created if missing.
        internal static string folder(params string[] parts)
        {
            string path = Path.Combine(cloudFolder, Path.Combine(parts));
            Directory.CreateDirectory(path);
            return path;
        }

        // Firebase reports every error through the returned task, never by throwing.
        internal static Task<T> run<T>(Func<T> work)
        {
            try
            {
                return Task.FromResult(work());
            }
            catch (Exception e)
            {
                return Task.FromException<T>(e);
            }
        }

        // Writes a whole file at once, so a player sharing the cloud folder never reads half of it.
        internal static void writeAll(string path, byte[] bytes)
        {
            string tmp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllBytes(tmp, bytes);
            File.Move(tmp, path, true);
        }
    }
}
