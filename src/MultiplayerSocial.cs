/*
 * Connects the local save to a cloud account. It signs the player in anonymously and asks for a
 * nickname on first login. It then uploads preference data and map data to cloud storage at
 * intervals, searches other players by name prefix using a small local cache, and can load another
 * player's downloaded data in place of the local save. Login runs as a chain: login, startLogin,
 * loadNickName, then load, and save stays blocked until load has finished and auth is set.
 * SecurePrefs feeds changed values in through uploadData, which marks userData dirty for the next
 * save. Viewing another player switches SecurePrefs and MapsPersistenceManager into aux mode,
 * which also blocks save until stopViewUser switches them back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Firebase.Auth;
using Firebase.Database;
using Firebase.Storage;


public class MultiplayerSocial : MonoBehaviour{
    public static MultiplayerSocial instance;

    [HideInInspector]
    public string nickName;
    public GameObject nickScreen;
    public GameObject playersScreen;

    /// <summary>
    /// Set only at the end of load's callback; save does nothing until then.
    /// </summary>
    private bool loaded = false;
    /// <summary>
    /// Stops a second login chain from starting while one is still waiting on Firebase.
    /// </summary>
    private bool loading = false;
    /// <summary>
    /// Makes startViewUser ignore further requests until both downloads have finished or failed.
    /// </summary>
    private bool loadingView = false;
    /// <summary>
    /// Marks that the pending message came from startCreateNick, so Ok opens the nick screen only
    /// for that message.
    /// </summary>
    private bool startMsg = false;

    /// <summary>
    /// Becomes true only once a stored nickname has been read; load and save both require it.
    /// </summary>
    private bool auth = false;

    /// <summary>
    /// Set by uploadData; save uploads data.dat only while this is true.
    /// </summary>
    private bool dataDirt = false;

    /// <summary>
    /// Collects every key and value forwarded by SecurePrefs; it is serialized whole into data.dat.
    /// </summary>
    private DataHash userData = new DataHash();

    /// <summary>
    /// Decides whether the login chain shows the loading overlay and ends on the players menu, or
    /// runs silently, as it does from Start.
    /// </summary>
    private bool showPlayersAtLogin;

    /// <summary>
    /// Non-null while another player's data is loaded in place of the local save; isView reports
    /// this.
    /// </summary>
    private PlayerInfo viewUser;

    /// <summary>
    /// Stays null until the first findPlayers call, which loads it from SecurePrefs.
    /// </summary>
    private List<CacheItem> cache;

    /// <summary>
    /// Infinity keeps unscaledTime minus lastSave at minus infinity, so Update cannot trigger a
    /// save before load resets it.
    /// </summary>
    private float lastSave = Mathf.Infinity;
    public float autoSaveDelay = 60;

    /// <summary>
    /// Written to Users/&lt;uid&gt;/v on every save and compared with a viewed player's v, so this
    /// build refuses data saved by a higher version.
    /// </summary>
    private int version = 1;

    void Awake(){
        instance = this;
    }

    // Use this for initialization
    void Start(){
        // The flag is written after a successful nickname load, so later launches log in again
        // without any UI.
        if(SecurePrefs.instance.getInt("login_multiplayer") == 1){
            login(false);
        }
    }
	
	// Update is called once per frame
	void Update(){
        // Uses unscaled time so pausing or time scaling doesn't delay autosave. With the default
        // 60, a save starts at most once a minute. lastSave advances even when save returns early.
        if(Time.unscaledTime - lastSave > autoSaveDelay){
            save();
            lastSave = Time.unscaledTime;
        }
	}

    private string getUID(){
        // Requires a signed-in Firebase user, so it is only reached after startLogin has succeeded
        // or found an existing session.
        return FirebaseAuth.DefaultInstance.CurrentUser.UserId;
    }

    public void login(bool showPlayersAtLogin){
        if(loading)
            return;

        this.showPlayersAtLogin = showPlayersAtLogin;

        // If already authenticated, no new sign-in happens; the call only opens the players menu
        // when requested.
        if(!auth){
            print("start login");

            loading = true;

            if(showPlayersAtLogin){
                LoadingManager.instance.show();
            }

            Firebase.DependencyStatus deps = Firebase.FirebaseApp.CheckDependencies();
            if(deps == Firebase.DependencyStatus.Available){
                startLogin();
            }else{
                print("Firebase try resolve dependencies");

                // When Firebase reports missing dependencies, it tries to resolve them first and
                // continues the login only if that succeeds.
                Firebase.FirebaseApp.FixDependenciesAsync().ContinueWith(task =>{
                    if(task.IsCanceled || task.IsFaulted){
                        if(showPlayersAtLogin){
                            LoadingManager.instance.hide();
                        }

                        MsgManager.show(TextLang.get("login_failed"), true);
                        // Clearing loading on failure lets the player retry login.
                        loading = false;
                    }else{
                        startLogin();
                    }
                });
            }
        }else{
            if(showPlayersAtLogin){
                MenuManager.instance.goPlayersMenu();
            }
        }
    }

    private void startLogin(){
        // An existing Firebase session is reused; otherwise a new anonymous account is created.
        if(FirebaseAuth.DefaultInstance.CurrentUser == null){
            FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync().ContinueWith(task =>{
                if(task.IsFaulted || task.IsCanceled){
                    print(task.Exception);

                    if(showPlayersAtLogin){
                        LoadingManager.instance.hide();
                    }

                    MsgManager.show(TextLang.get("login_failed"), true);
                    loading = false;
                }else{
                    loadNickName();
                }
            });
        }else{
            loadNickName();
        }
    }

    private void loadNickName(){
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.RootReference.Child("Users");

        reference.Child(getUID()).GetValueAsync().ContinueWith(task =>{
            if(showPlayersAtLogin){
                LoadingManager.instance.hide();
            }

            if(task.IsFaulted || task.IsCanceled){
                print(task.Exception);
                MsgManager.show(TextLang.get("login_failed"), true);
            }else{
                // A missing record, an empty record, or one without a name is treated as a first
                // login and leads to nickname creation.
                if(task.Result == null || task.Result.ChildrenCount == 0 || !task.Result.HasChild("name")){
                    startCreateNick();
                }else{
                    print("login complete!");

                    nickName = (string)task.Result.Child("name").Value;
                    NickNameManager.instance.set(nickName);

                    auth = true;

                    SecurePrefs.instance.set("login_multiplayer", 1);

                    // Starts downloading the player's own cloud data, which must finish before
                    // save is allowed.
                    load();

                    if(showPlayersAtLogin){
                        MenuManager.instance.goPlayersMenu();
                    }
                }
            }

            // Cleared on every path. On the nickname-creation path auth stays false, and
            // createPlayer later runs loadNickName again.
            loading = false;
        });
    }

    private void startCreateNick(){
        // Back navigation stays disabled until createPlayer or cancelCreate turns it back on.
        MenuManager.instance.disableBack();

        startMsg = true;
        MsgManager.show(TextLang.get("social_desc"), gameObject);
    }

    void Ok(){
        if(startMsg){
            nickScreen.SetActive(true);
            startMsg = false;
        }
    }

    public void createPlayer(string name){
        // name is the display name; low_name holds the lowercase copy that findPlayers orders and
        // filters by.
        FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(getUID()).Child("name").SetValueAsync(name);
        FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(getUID()).Child("low_name").SetValueAsync(name.ToLower());

        // Reads the record again so the new nickname completes the login as a normal returning
        // user.
        loadNickName();

        MenuManager.instance.enableBack();
    }

    public void cancelCreate(){
        MenuManager.instance.enableBack();
    }

    /// <summary>
    /// players is filled in place, and finished[0] is set to true when the list is ready, because
    /// the remote path completes in an asynchronous callback.
    /// </summary>
    public void findPlayers(string name, List<PlayerInfo> players, bool[] finished){
        if(cache == null){
            loadCache();
        }

        // Matches the query text exactly as passed in.
        CacheItem item = cache.Find(x => x.key.Equals(name));

        if(item == null){
            Analytics.LogEvent("Multiplayer_Social", "Cache", "Miss", 0);

            print("cache miss: " + name);

            name = name.ToLower();
            // Builds a prefix range on low_name. For example, "ann" spans "ann" to "ann" plus
            // sixteen 'z's, so "anna" and "annie" fall inside, and at most 30 matches come back.
            string end = name + "zzzzzzzzzzzzzzzz";

            FirebaseDatabase.DefaultInstance.RootReference.Child("Users").OrderByChild("low_name").StartAt(name).EndAt(end).LimitToFirst(30).GetValueAsync().ContinueWith(task =>{
                if(task.IsCompleted && task.Result != null){
                    players.Clear();

                    foreach(DataSnapshot snap in task.Result.Children){
                        PlayerInfo info = new PlayerInfo();
                        info.uid = snap.Key;

                        foreach(DataSnapshot snap2 in snap.Children){
                            if(snap2.Key.Equals("name")){
                                info.name = (string)snap2.Value;
                            }

                            if(snap2.Key.Equals("v")){
                                // v is parsed from its string form, so it accepts either a numeric
                                // or a text value in the record.
                                info.version = int.Parse(snap2.Value.ToString());
                            }
                        }

                        players.Add(info);
                    }

                    item = new CacheItem();

                    // The entry is stored under the lowercased query.
                    item.key = name;
                    item.date = DateTime.Now;
                    item.data = new List<PlayerInfo>();

                    // Copies the results into a separate list, so the cache entry doesn't change
                    // when the caller later edits players.
                    foreach(var p in players){
                        item.data.Add(p);
                    }

                    cache.Add(item);

                    // Keeps at most 10 cached searches by dropping the oldest one when an eleventh
                    // is added.
                    if(cache.Count > 10){
                        cache.RemoveAt(0);
                    }

                    saveCache();

                    finished[0] = true;
                }
            });
        }else{
            Analytics.LogEvent("Multiplayer_Social", "Cache", "Hit", 0);

            print("cache hit: " + name);

            // On a hit, the cached entry is copied into the caller's list with no network request.
            players.Clear();

            foreach(var p in item.data){
                players.Add(p);
            }

            finished[0] = true;
        }
    }

    public void startViewUser(PlayerInfo info){
        if(loadingView)
            return;

        // Refuses data written by a newer build; for example, a player whose v is 2 cannot be
        // viewed while version is 1.
        if(version < info.version){
            MsgManager.show(TextLang.get("view_version"), true);
            return;
        }

        LoadingManager.instance.show();

        loadingView = true;

        StorageReference base_ref = FirebaseStorage.DefaultInstance.RootReference;

        StorageReference data_ref = base_ref.Child("users").Child(info.uid).Child("data.dat");
        
        // Each download is capped at 10 MiB (10 × 1024 × 1024 bytes).
        data_ref.GetBytesAsync(10 * 1024 * 1024).ContinueWith(task =>{
            if(task.IsFaulted || task.IsCanceled){
                print("Error at startViewUser: " + task.Exception);
                Analytics.LogEvent("Multiplayer_Social", "View_User", "Failed", 0);

                LoadingManager.instance.hide();

                MsgManager.show(TextLang.get("view_failed"), true);

                loadingView = false;
            }else{
                print("Finished loading view user data");

                Dictionary<string, object> viewUserData = new Dictionary<string, object>();

                // An empty or missing file leaves viewUserData as an empty dictionary.
                if(task.Result != null && task.Result.Length > 0){
                    var stream = new System.IO.MemoryStream(task.Result);
                    var reader = new System.IO.BinaryReader(stream);

                    viewUserData = DataHash.load(reader);
                }

                // map.dat is fetched only after data.dat succeeds, so the view switches over only
                // when both files have arrived.
                StorageReference map_ref = base_ref.Child("users").Child(info.uid).Child("map.dat");

                map_ref.GetBytesAsync(10 * 1024 * 1024).ContinueWith(task2 =>{
                    if(task2.IsFaulted || task2.IsCanceled){
                        print("Error at startViewUser: " + task2.Exception);
                        Analytics.LogEvent("Multiplayer_Social", "View_User", "Failed", 0);

                        LoadingManager.instance.hide();

                        MsgManager.show(TextLang.get("view_failed"), true);
                    }else{
                        Analytics.LogEvent("Multiplayer_Social", "View_User", "Sucess", 0);
                        print("Finished loading view user map data");

                        viewUser = info;

                        Dictionary<string, System.IO.MemoryStream> viewMapsData = new Dictionary<string, System.IO.MemoryStream>();

                        if(task2.Result != null && task2.Result.Length > 0){
                            var stream = new System.IO.MemoryStream(task2.Result);
                            var reader = new System.IO.BinaryReader(stream);

                            viewMapsData = MapsPersistenceManager.instance.loadMapsData(reader);
                        }

                        // Order matters here. The castle is cleared, and saveAll runs while both
                        // stores are still in normal mode, so the player's own progress is written
                        // first. Then both stores switch to aux mode, the downloaded maps are
                        // loaded, and reloadAll rebuilds the game from that data.
                        Globals.castles.clearCastle();

                        SaveLoad.saveAll();

                        SecurePrefs.instance.editAuxData(viewUserData);
                        MapsPersistenceManager.instance.editAuxData();

                        MapsPersistenceManager.instance.fromBinary(viewMapsData);

                        SaveLoad.reloadAll();

                        LoadingManager.instance.hide();

                        MenuManager.instance.goMainMenu();

                        NickNameManager.instance.set(viewUser.name);
                    }

                    // Reset whether or not the map download succeeded.
                    loadingView = false;
                });
            }
        });
    }

    public void stopViewUser(){
        // Does nothing unless a view is active.
        if(viewUser == null){
            return;
        }

        viewUser = null;

        Globals.castles.clearCastle();

        // Switching back to normal mode makes reloadAll read the player's own saved data, and it
        // lets save run again.
        SecurePrefs.instance.editNormalData();
        MapsPersistenceManager.instance.editNormalData();

        SaveLoad.reloadAll();

        NickNameManager.instance.set(nickName);
    }

    public bool isView(){
        return viewUser != null;
    }

    /// <summary>
    /// Called by SecurePrefs for each forwarded value; the value reaches the cloud on the next
    /// save.
    /// </summary>
    public void uploadData(string key, object value){
        dataDirt = true;
        userData.set(key, value);
    }

    public void save(){
        // Skipped before the first load, without a login, or while another player's data is being
        // viewed.
        if(!loaded || !auth || !SecurePrefs.instance.isNormalMode() || !MapsPersistenceManager.instance.isNormalMode())
            return;

        print("start save user data");

        StorageReference base_ref = FirebaseStorage.DefaultInstance.RootReference;
        
        if(dataDirt){
            var stream = userData.save();

            StorageReference data_ref = base_ref.Child("users").Child(getUID()).Child("data.dat");

            data_ref.PutBytesAsync(stream.ToArray()).ContinueWith(task =>{
                if(task.IsFaulted || task.IsCanceled){
                    print("Error at save: " + task.Exception);
                }else{
                    // Upload is suppressed around this write so setting ResetDataUpload doesn't
                    // mark userData dirty again.
                    SecurePrefs.instance.disableUpload();

                    SecurePrefs.instance.set("ResetDataUpload", 2);

                    SecurePrefs.instance.enableUpload();

                    print("Finished uploading user data");
                }
            });

            dataDirt = false;
        }

        // The map data is uploaded on every save, dirty or not.
        var mapsStrean = MapsPersistenceManager.instance.saveMapsData();
        StorageReference map_ref = base_ref.Child("users").Child(getUID()).Child("map.dat");

        map_ref.PutBytesAsync(mapsStrean.ToArray()).ContinueWith(task =>{
            if(task.IsFaulted || task.IsCanceled){
                print("Error at save: " + task.Exception);
            }else{
                print("Finished uploading map user data");
            }
        });

        // Records this build's version so other clients can compare it in startViewUser.
        FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(getUID()).Child("v").SetValueAsync(version);
    }

    public void load(){
        if(!auth)
            return;

        print("start load user data");
         
        StorageReference base_ref = FirebaseStorage.DefaultInstance.RootReference;

        StorageReference data_ref = base_ref.Child("users").Child(getUID()).Child("data.dat");
        
        data_ref.GetBytesAsync(10 * 1024 * 1024).ContinueWith(task =>{
            if(task.IsFaulted || task.IsCanceled){
                print("Error at load: " + task.Exception);
            }else{
                print("Finished loading user data");

                if(task.Result != null && task.Result.Length > 0){
                    SecurePrefs.instance.disableUpload();

                    // Remote data is merged only when the local prefs hold ResetDataUpload 2, a
                    // value written after a successful data.dat upload. Upload is suppressed so
                    // this read isn't forwarded back into userData.
                    if(SecurePrefs.instance.getInt("ResetDataUpload") == 2){
                        var stream = new System.IO.MemoryStream(task.Result);
                        var reader = new System.IO.BinaryReader(stream);

                        userData.concat(DataHash.load(reader));
                    }

                    SecurePrefs.instance.enableUpload();
                }else{
                    print("user data is null");
                }
            }

            // loaded becomes true on success and on failure alike.
            loaded = true;
            // Puts lastSave exactly one delay in the past, so the first Update after this starts a
            // save.
            lastSave = Time.unscaledTime - autoSaveDelay;
        });
    }

    /// <summary>
    /// Writes the cache as flat keys: the entry count, then key, date and player count per entry i,
    /// then uid, name and v per player j under "cache i,j". Upload is suppressed so none of these
    /// go to the cloud.
    /// </summary>
    private void saveCache(){
        SecurePrefs.instance.disableUpload();

        SecurePrefs.instance.set("cache.n=", cache.Count);

        for(int i = 0; i < cache.Count; i++){
            CacheItem item = cache[i];

            SecurePrefs.instance.set("cache " + i + ".key=", item.key);
            SecurePrefs.instance.set("cache " + i + ".date=", item.date.ToBinary().ToString());
            SecurePrefs.instance.set("cache " + i + ".n=", item.data.Count);

            for(int j = 0; j < item.data.Count; j++){
                PlayerInfo info = item.data[j];

                SecurePrefs.instance.set("cache " + i + "," + j + ".uid=", info.uid);
                SecurePrefs.instance.set("cache " + i + "," + j + ".name=", info.name);
                SecurePrefs.instance.set("cache " + i + "," + j + ".v=", info.version);
            }
        }

        SecurePrefs.instance.enableUpload();
    }

    /// <summary>
    /// Reads back the layout written by saveCache. Upload is suppressed because SecurePrefs reads
    /// would otherwise forward each value to uploadData.
    /// </summary>
    private void loadCache(){
        cache = new List<CacheItem>();

        SecurePrefs.instance.disableUpload();

        int size = SecurePrefs.instance.getInt("cache.n=");

        for(int i = 0; i < size; i++){
            CacheItem item = new CacheItem();

            item.key = SecurePrefs.instance.getString("cache " + i + ".key=");
            // Dates are stored as the string form of DateTime.ToBinary and restored with
            // FromBinary.
            item.date = DateTime.FromBinary(long.Parse(SecurePrefs.instance.getString("cache " + i + ".date=")));

            item.data = new List<PlayerInfo>();

            int playerCount = SecurePrefs.instance.getInt("cache " + i + ".n=");

            for(int j = 0; j < playerCount; j++){
                PlayerInfo info = new PlayerInfo();

                info.uid = SecurePrefs.instance.getString("cache " + i + "," + j + ".uid=");
                info.name = SecurePrefs.instance.getString("cache " + i + "," + j + ".name=");
                info.version = SecurePrefs.instance.getInt("cache " + i + "," + j + ".v=");

                item.data.Add(info);
            }

            cache.Add(item);
        }

        SecurePrefs.instance.enableUpload();
    }
}
