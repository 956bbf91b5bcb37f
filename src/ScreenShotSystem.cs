/*
 * Captures the whole screen as a PNG and writes it to the stream held in f. ScreenShotOption
 * carries a name and a size for inspector-configured entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;

[Serializable]
public class ScreenShotOption{
    public string name;
    public int width;
    public int height;
}

public class ScreenShotSystem : MonoBehaviour{
    public ScreenShotOption[] options;

    private bool mode = false;

    private FileStream f;

    private int i = -1;

    // Use this for initialization
    void Start(){
        
	}
	
	// Update is called once per frame
	void Update(){
        
	}

    private IEnumerator TakeScreenshot(){
        // Waiting for the end of the frame ensures rendering is complete before ReadPixels copies
        // the screen.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] screenshot = tex.EncodeToPNG();
        // Destroying the texture right after encoding releases its memory, since only the PNG
        // bytes are needed.
        Destroy(tex);

        // Requires f to be open for writing; the stream is closed after one screenshot.
        f.Write(screenshot, 0, screenshot.Length);
        f.Close();
    }

    private void share(){
        StartCoroutine(TakeScreenshot());
    }
}
