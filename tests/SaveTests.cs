/*
 * Exercises three storage layers: the SecurePrefs key store, the DataHash binary dictionary, and
 * MapPersistence, which turns map records kept as prefix-keyed prefs into a binary stream and back
 * under another prefix. The map test seeds one record under prefix f. Each later step then reads
 * what the step before it wrote (f to g, g to h, then h deleted), so the order of the steps
 * matters.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The save formats the jobs rest on: SecurePrefs, DataHash, MapPersistence's binary records.</summary>
public class SaveTests
{
    [Fact]
    public void SecurePrefsScramblesWhatItStoresAndReadsItBack()
    {
        Game.Start();
        SecurePrefs p = SecurePrefs.instance;
        Game.Do(() =>
        {
            p.set("gold", 42);
            p.set("ratio", 0.5f);
            p.set("nick", "Alice_Knight");
        });
        Assert.Equal(42, p.getInt("gold"));
        Assert.Equal(0.5f, p.getFloat("ratio"));
        Assert.Equal("Alice_Knight", p.getString("nick"));
        Assert.True(p.hasKey("gold"));
        // The stored value must not sit in plain PlayerPrefs under the key goldC. Only this one
        // name is checked.
        Assert.False(PlayerPrefs.HasKey("goldC"));


        p.deleteKey("gold");
        // After deletion the default argument comes back, so 3 rather than 42.
        Assert.Equal(3, p.getInt("gold", 3));
    }

    [Fact]
    public void DataHashRoundTripKeepsTypesAndConcatKeepsOwnValues()
    {
        DataHash h = new DataHash();
        h.set("a", 1);
        h.set("b", 2.5f);
        h.set("c", "x");
        // The round trip must keep int, float and string apart. A boxed long or double would fail
        // these Equal checks.
        Dictionary<string, object> back = DataHash.load(new BinaryReader(h.save()));
        Assert.Equal(1, back["a"]);
        Assert.Equal(2.5f, back["b"]);
        Assert.Equal("x", back["c"]);

        // Keys already present keep their own value: a stays 1, while the new key d is added.
        h.concat(new Dictionary<string, object> { { "a", 5 }, { "d", 6 } });
        Assert.Equal(1, h.data["a"]);
        Assert.Equal(6, h.data["d"]);
        // Two zero bytes load as an empty dictionary, not as an error.
        Assert.Empty(DataHash.load(new BinaryReader(new MemoryStream(new byte[2]))));
    }

    [Fact]
    public void MapPersistenceBinaryRoundTripAndCopyDelete()
    {
        Game.Start();
        SecurePrefs p = SecurePrefs.instance;
        // Record layout: prefix.n= holds the object count, and prefix,index.field= holds each
        // field.
        p.set("f.n=", 1);
        p.set("f,0.name=", "Bed");
        p.set("f,0.x=", 3);
        p.set("f,0.y=", 2);
        p.set("f,0.rotation=", 1);
        p.set("f,0.r=", 1f);
        p.set("f,0.g=", 0.5f);
        p.set("f,0.b=", 0f);
        MemoryStream ms = new MemoryStream();
        MapPersistence.toBinary(new BinaryWriter(ms), "f");
        ms.Seek(0, SeekOrigin.Begin);
        // The bytes are read back under prefix g, so every key must be renamed from f to g.
        MapPersistence.fromBinary(new BinaryReader(ms), "g");
        Assert.Equal(1, p.getInt("g.n="));
        Assert.Equal("Bed", p.getString("g,0.name="));
        Assert.Equal(3, p.getInt("g,0.x="));
        Assert.Equal(2, p.getInt("g,0.y="));
        Assert.Equal(1, p.getInt("g,0.rotation="));
        // Green was written as 0.5 and is expected back as 128/255. 0.5 × 255 = 127.5 lands on
        // 128, so colour channels pass through a byte.
        Assert.Equal(128 / 255f, p.getFloat("g,0.g="), 3);

        MapPersistence.copy("g", "h");
        Assert.Equal("Bed", p.getString("h,0.name="));
        // delete must drop both the count key and the per-object keys.
        MapPersistence.delete("h");
        Assert.False(p.hasKey("h.n="));
        Assert.False(p.hasKey("h,0.name="));
    }
}
