using System;
using System.Security.Cryptography;
using UnityEngine;
using System.Collections.Generic;
using Firebase.Database;


public class PlayerInfo
{
    public string uid;
    public string name;
    public int version;
}

public class CacheItem
{
    public string key;
    public List<PlayerInfo> data;
    public DateTime date;
}
