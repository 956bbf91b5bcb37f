/*
 * Base class for components that persist state: load runs in Start, and save runs every 60 seconds
 * of unscaled time as well as on disable and destroy. Subclasses that override Start or Update
 * must call base to keep this behavior.
 */
using UnityEngine;

public abstract class SaveLoad : MonoBehaviour
{
    float lastSave;

    public virtual void Start()
    {
        load();
    }

    public virtual void Update()
    {
        // lastSave starts at 0, so the first periodic save comes about a minute after startup.
        if (Time.unscaledTime - lastSave > 60)
        {
            save();
            lastSave = Time.unscaledTime;
        }
    }

    public abstract void save();

    public abstract void load();

    public virtual void saveRaw(DataHash data)
    {
    }

    void OnDestroy()
    {
        save();
    }

    void OnDisable()
    {
        save();
    }

    public static void reloadAll()
    {
        // Only active objects are found, so disabled savers are skipped.
        SaveLoad[] loads = Object.FindObjectsOfType<SaveLoad>();
        foreach (SaveLoad load in loads)
        {
            load.load();
        }
    }

    public static void saveAll()
    {
        SaveLoad[] loads = Object.FindObjectsOfType<SaveLoad>();
        foreach (SaveLoad load in loads)
        {
            load.save();
        }
    }
}
