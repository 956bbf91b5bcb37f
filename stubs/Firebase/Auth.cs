// Stand-in for Firebase.Auth (Firebase Unity SDK): anonymous sign-in with one user id per device, written for this game's scripts.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public sealed class FirebaseUser
    {
        internal FirebaseUser(string userId) { UserId = userId; }

        public string UserId { get; private set; }
    }

    // The signed-in user is kept in the device's data folder, so it survives restarts as Firebase's
    // persisted auth state does.
    public sealed class FirebaseAuth
    {
        static readonly FirebaseAuth instance = new FirebaseAuth();
        public static FirebaseAuth DefaultInstance { get { return instance; } }

        static string file { get { return Path.Combine(UnityEngine.Player.dataFolder, "firebase_auth_user"); } }

        public FirebaseUser CurrentUser
        {
            get
            {
                if (!File.Exists(file)) return null;
                string id = File.ReadAllText(file).Trim();
                return id.Length == 0 ? null : new FirebaseUser(id);
            }
        }

        // Signing in again on the same device answers the same user.
        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            return FirebaseApp.run(() =>
            {
                if (CurrentUser == null) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return CurrentUser;
            });
        }
    }
}
