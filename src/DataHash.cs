/*
 * Holds string-keyed values and serializes them as an entry count followed by key, one-byte type
 * tag (0 int, 1 float, 2 string) and value for each entry. load reads that layout back into a new
 * dictionary, and concat merges another dictionary without overwriting keys already present.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class DataHash
{
    public Dictionary<string, System.Object> data = new Dictionary<string, object>();

    public void set(string key, System.Object value)
    {
        data[key] = value;
    }

    public void concat(Dictionary<string, System.Object> data)
    {
        foreach (KeyValuePair<string, System.Object> p in data)
        {
            if (!this.data.ContainsKey(p.Key))
            {
                this.data[p.Key] = p.Value;
            }
        }
    }

    /// <summary>
    /// Rewinds the stream to its start so the caller can read the written bytes straight away.
    /// </summary>
    public MemoryStream save()
    {
        MemoryStream f = new MemoryStream();
        BinaryWriter w = new BinaryWriter(f);

        save(w);

        f.Seek(0, SeekOrigin.Begin);
        return f;
    }

    public void save(BinaryWriter f)
    {
        f.Write(data.Count);
        foreach (KeyValuePair<string, System.Object> d in data)
        {
            f.Write(d.Key);
            // Anything that is not int or float goes through the string branch, so stored values
            // must be int, float or string.
            if (d.Value is int)
            {
                f.Write((byte)0);
                f.Write((int)d.Value);
            }
            else if (d.Value is float)
            {
                f.Write((byte)1);
                f.Write((float)d.Value);
            }
            else
            {
                f.Write((byte)2);
                f.Write((string)d.Value);
            }
        }
    }

    public static Dictionary<string, System.Object> load(BinaryReader f)
    {
        Dictionary<string, System.Object> d = new Dictionary<string, object>();

        try
        {
            int l = f.ReadInt32();
            for (int i = 0; i < l; i++)
            {
                string key = f.ReadString();
                byte type = f.ReadByte();
                System.Object obj = null;

                // Tags other than 0 and 1 are read as strings, mirroring the fallback in save.
                if (type == 0)
                {
                    obj = f.ReadInt32();
                }
                else if (type == 1)
                {
                    obj = f.ReadSingle();
                }
                else
                {
                    obj = f.ReadString();
                }

                // If a key repeats in the stream, the later value wins.
                d[key] = obj;
            }
        }
        catch (EndOfStreamException) { }

        return d;
    }

    /// <summary>
    /// Logs the dictionary passed in, which need not be this instance's data.
    /// </summary>
    public void print(Dictionary<string, System.Object> data)
    {
        MonoBehaviour.print("Data: ");
        foreach (KeyValuePair<string, System.Object> p in data)
        {
            MonoBehaviour.print(p.Key + ": " + p.Value);
        }
    }
}
