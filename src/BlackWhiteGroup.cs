/*
 * Swaps the material of every Image and Text under this object, inactive ones included, for the
 * shared material mat, and later puts the saved materials back. set caches the components and
 * their current materials in parallel arrays, and reset restores from those arrays and clears the
 * cache, so the two calls are meant to alternate.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackWhiteGroup : MonoBehaviour
{
    public Material mat;

    Image[] imgs;
    Text[] ts;

    public void set()
    {
        // A second set before reset does nothing because the cache is non-null, which keeps the
        // backup from being overwritten with mat.
        if (imgs == null)
        {
            imgs = GetComponentsInChildren<Image>(true);
            matImgBackup = new Material[imgs.Length];
            for (int i = 0; i < imgs.Length; i++)
            {
                matImgBackup[i] = imgs[i].material;
                // Children carrying IgnoreBlackWhite are still backed up, so reset writes back the
                // material they already had.
                if (imgs[i].GetComponent<IgnoreBlackWhite>() == null)
                {
                    imgs[i].material = mat;
                }
            }
        }
        if (ts == null)
        {
            ts = GetComponentsInChildren<Text>(true);
            matTextBackup = new Material[ts.Length];
            for (int i = 0; i < ts.Length; i++)
            {
                matTextBackup[i] = ts[i].material;
                if (ts[i].GetComponent<IgnoreBlackWhite>() == null)
                {
                    ts[i].material = mat;
                }
            }
        }
    }

    Material[] matImgBackup;
    Material[] matTextBackup;

    public void reset()
    {
        if (imgs != null)
        {
            for (int i = 0; i < imgs.Length; i++)
            {
                imgs[i].material = matImgBackup[i];
            }
            // Clearing the cache lets the next set rescan children and take a fresh backup.
            imgs = null;
        }
        if (ts != null)
        {
            for (int i = 0; i < ts.Length; i++)
            {
                ts[i].material = matTextBackup[i];
            }
            ts = null;
        }
    }
}
