/*
 * Stores ints, floats and strings in PlayerPrefs, passing keys and values through a fixed
 * character substitution. In aux mode it stores them in an in-memory dictionary instead. In normal
 * mode every set and get also forwards the key and value to MultiplayerSocial.uploadData, unless
 * uploads are suppressed by the disableUpload/enableUpload counter. The substitution table is
 * built lazily from a fixed seed, so the same text maps to the same stored text on every run.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecurePrefs : MonoBehaviour {

    public static SecurePrefs instance;

    /// <summary>
    /// Only characters 32 through 125 are substituted; any other character is stored unchanged.
    /// </summary>
    private static int firstChar = 32, chars = 94;

    /// <summary>
    /// pack maps a character's offset to its substitute offset, and unpack is its inverse.
    /// </summary>
    private static byte[] pack, unpack;

    /// <summary>
    /// 0 means PlayerPrefs storage; 1 means the auxData dictionary.
    /// </summary>
    private int mode = 0;

    private Dictionary<string, object> auxData = new Dictionary<string, object>();

    /// <summary>
    /// Values are forwarded for upload only while this is 0. Each disableUpload must be paired with
    /// an enableUpload, so nested suppressions work.
    /// </summary>
    private int upload = 0;

	// Use this for initialization
    void Awake(){
        instance = this;
    }

	void Start (){
		
	}

    static void updatePack(){
        int key = 305781309;

        pack = new byte[chars];
        unpack = new byte[chars];

        for(int i = 0; i < chars; i++){
            pack[i] = (byte)i;
        }

        // Reseeds the global UnityEngine.Random, so the random sequence restarts from this seed
        // whenever the table is built.
        UnityEngine.Random.seed = key;

        // Swaps each position with a random one. Because the seed is fixed, the resulting
        // permutation is identical on every run and device.
        for(int i = 0; i < chars; i++){
            int j = UnityEngine.Random.Range(0, chars);

            byte t = pack[i];
            pack[i] = pack[j];
            pack[j] = t;
        }

        // Builds the inverse so that unpack[pack[i]] equals i.
        for(int i = 0; i < chars; i++){
            unpack[pack[i]] = (byte)i;
        }
    }

    // generic

    public void set(string name, int n){
        if(mode == 1){
            auxData[name] = n;
            return;
        }

        // The stored key is the packed form of the name plus 'C'; hasKey and deleteKey derive it
        // the same way.
        string finalName = packString(name + 'C');
        PlayerPrefs.SetString(finalName, packString(n.ToString()));

        // Writes in normal mode are also queued for the cloud save unless upload is suppressed.
        if(upload == 0){
            MultiplayerSocial.instance.uploadData(name, n);
        }
    }

    public void set(string name, float n){
        if(mode == 1){
            auxData[name] = n;
            return;
        }

        string finalName = packString(name + 'C');
        PlayerPrefs.SetString(finalName, packString(n.ToString()));

        if(upload == 0){
            MultiplayerSocial.instance.uploadData(name, n);
        }
    }

    public void set(string name, string s){
        if(mode == 1){
            auxData[name] = s;
            return;
        }

        string finalName = packString(name + 'C');
        PlayerPrefs.SetString(finalName, packString(s));

        if(upload == 0){
            MultiplayerSocial.instance.uploadData(name, s);
        }
    }

    public int getInt(string name, int n){
        if(mode == 1){
            if(auxData.ContainsKey(name)){
                return (int)auxData[name];
            }else{
                return n;
            }
        }

        string finalName = packString(name + 'C');
        // The default is packed before it is passed to PlayerPrefs, so unpacking a missing key
        // yields n as text. For example, n = 5 returns 5.
        int r = int.Parse(unpackString(PlayerPrefs.GetString(finalName, packString(n.ToString()))));

        // Reads are forwarded too, so reading a value queues it for the next upload.
        if(upload == 0){
            MultiplayerSocial.instance.uploadData(name, r);
        }

        return r;
    }

    public float getFloat(string name, float n){
        if(mode == 1){
            if(auxData.ContainsKey(name)){
                return (float)auxData[name];
            }else{
                return n;
            }
        }

        string finalName = packString(name + 'C');
        float r = float.Parse(unpackString(PlayerPrefs.GetString(finalName, packString(n.ToString()))));

        if(upload == 0){
            MultiplayerSocial.instance.uploadData(name, r);
        }

        return r;
    }

    public string getString(string name, string s){
        if(mode == 1){
            if(auxData.ContainsKey(name)){
                return (string)auxData[name];
            }else{
                return s;
            }
        }

        string finalName = packString(name + 'C');
        string r = unpackString(PlayerPrefs.GetString(finalName, packString(s)));

        if(upload == 0){
            MultiplayerSocial.instance.uploadData(name, r);
        }

        return r;
    }

    // wrappers

    public int getInt(string name){
        return getInt(name, 0);
    }

    public float getFloat(string name){
        return getFloat(name, 0);
    }

    public string getString(string name){
        return getString(name, "");
    }

    // extras

    public bool hasKey(string name){
        if(mode == 1){
            return auxData.ContainsKey(name);
        }

        string finalName = packString(name + 'C');
        return PlayerPrefs.HasKey(finalName);
    }

    public void deleteKey(string name){
        if(mode == 1){
            auxData.Remove(name);
            return;
        }

        string finalName = packString(name + 'C');
        PlayerPrefs.DeleteKey(finalName);
    }

    // special functions

    private static string packString(string str){
        if(pack == null){
            updatePack();
        }

        char[] r = new char[str.Length];

        for(int i = 0; i < str.Length; i++){
            char c = str[i];
            int cc = c;

            // For example, 'A' (65) has offset 33 and becomes the character 32 + pack[33], while
            // '~' (126) is outside the range and passes through.
            if(cc >= firstChar && cc < firstChar + chars){
                c = (char)(firstChar + pack[cc - firstChar]);
            }

            r[i] = c;
        }

        return new string(r);
    }

    private static string unpackString(string str){
        if(unpack == null){
            updatePack();
        }

        char[] r = new char[str.Length];

        for(int i = 0; i < str.Length; i++){
            char c = str[i];
            int cc = c;

            if(cc >= firstChar && cc < firstChar + chars){
                c = (char)(firstChar + unpack[cc - firstChar]);
            }

            r[i] = c;
        }

        return new string(r);
    }

    /// <summary>
    /// Switches to aux mode using the given dictionary, or an empty one if data is null. Calling it
    /// while already in aux mode changes nothing.
    /// </summary>
    public void editAuxData(Dictionary<string, object> data = null){
        if(mode != 1){
            if(data == null){
                auxData = new Dictionary<string, object>();
            }else{
                auxData = data;
            }

            mode = 1;
        }
    }

    public void editNormalData(){
        // auxData is kept when switching back, but it is replaced on the next editAuxData.
        if(mode != 0){
            mode = 0;
        }
    }

    /// <summary>
    /// Adds only keys that are missing; values already in auxData win.
    /// </summary>
    public void concatAuxData(Dictionary<string, object> data){
        foreach(var entry in data){
            if(!auxData.ContainsKey(entry.Key)){
                auxData[entry.Key] = entry.Value;
            }
        }
    }

    public bool isNormalMode(){
        return mode == 0;
    }

    public void enableUpload(){
        upload--;
    }

    public void disableUpload(){
        upload++;
    }

    public void printAuxData(){
        print("Aux Data: ");

        foreach(var entry in auxData){
            print(entry.Key + ": " + entry.Value);
        }
    }
}
