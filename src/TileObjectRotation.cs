/*
 * Handles one rotation's visuals of a TileObject. On first use it gathers all child renderers and
 * may swap their sprites for ones requested from ImageRequestManager. It then applies sorting
 * order, colour, alpha, material properties and pixel hit tests to those renderers. A
 * TileObjectSprite on a renderer can exclude it from order or material changes. Update copies
 * finished sprites in and tracks whether any request is still pending, for loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileObjectRotation : MonoBehaviour {

	public SpriteRenderer[] colorSprites;

	/// <summary>
	/// Sorting slots reserved per draw position; a fourth unlocked renderer takes the first slot of
	/// the next position.
	/// </summary>
	static int maxSprites = 3;

	List<Renderer> renderers;

	public bool loadSprite = true;

	bool isLoaded = true;

	ImageRequest[] loadings;

	/// <summary>
	/// isLoaded is recomputed every frame, so it turns true only once every request reports isDone.
	/// </summary>
	void Update () {
		isLoaded = true;
		if (loadings != null) {
			for (int i = 0; i < loadings.Length; i++) {
				if (loadings[i] != null) {
					if (loadings[i].isDone) {
						((SpriteRenderer)renderers[i]).sprite = loadings[i].sprite;
					} else {
						// Loading
						isLoaded = false;
					}
				}
			}
		}
	}

	public void hide () {
		gameObject.SetActive(false);
	}

	public void show () {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// The first call of any method here builds the list, including inactive children, and starts
	/// the loads. Each SpriteRenderer with a sprite gets a request under "Dynamic/" by its sprite
	/// name and shows nothing until Update assigns the result.
	/// </summary>
	public List<Renderer> getSprites () {
		if (renderers == null) {
			renderers = new List<Renderer>();
			renderers.AddRange(GetComponentsInChildren<Renderer>(true));

			loadings = new ImageRequest[renderers.Count];

			if (loadSprite) {
				for (int i = 0; i < renderers.Count; i++) {
					if (renderers[i] is SpriteRenderer)
					if (((SpriteRenderer)renderers[i]).sprite != null) {

						loadings[i] = ImageRequestManager.instance.Load("Dynamic/" + ((SpriteRenderer)renderers[i]).sprite.name);
						((SpriteRenderer)renderers[i]).sprite = null;
					}
				}
				// Set false even when no request was started; the next Update corrects it.
				isLoaded = false;
			}
		}
		return renderers;
	}

	public void setLayer (int baseLayer, int layerOffset, int layer) {
		List<Renderer> renderers = getSprites();
		int count = 0;
		foreach (Renderer r in renderers) {
			TileObjectSprite props = r.GetComponent<TileObjectSprite>();
			if (props == null || !props.lockOrder) {
				r.sortingLayerID = baseLayer;
				// Example: layerOffset 100 and layer 5 give 115, 116 and 117 to the first three
				// unlocked renderers.
				r.sortingOrder = layerOffset + layer * maxSprites + count;
				count++;
			}
		}
	}

	public bool pointInside (Vector2 p) {
		List<Renderer> renderers = getSprites();
		foreach (Renderer r in renderers) {
			if (r is SpriteRenderer) {
				SpriteRenderer sr = (SpriteRenderer)r;
				Sprite s = sr.sprite;
				// The point's offset within the bounds is scaled to 0..1 per axis. It is mirrored
				// when the world scale on that axis is negative, then mapped onto the whole
				// texture.
				Vector2 rp = p - (Vector2)sr.bounds.min;

				float k = (sr.transform.lossyScale.x > 0) ? rp.x / sr.bounds.size.x : (1 - rp.x / sr.bounds.size.x);
				float j = (sr.transform.lossyScale.y > 0) ? rp.y / sr.bounds.size.y : (1 - rp.y / sr.bounds.size.y);
				if (k < 0 || k > 1 || j < 0 || j > 1) {
					continue;
				}

				float i = k * s.texture.width;
				float y = j * s.texture.height;
				try {
					// GetPixel throws UnityException on textures not readable from script; such
					// renderers are skipped.
					if (s.texture.GetPixel((int)i, (int)y).a > 0.1f) {
						return true;
					}
				} catch (UnityException) {

				}
			}
		}
		return false;
	}

	public void setAlpha (float a) {
		List<Renderer> renderers = getSprites();
		foreach (Renderer r in renderers) {
			if (r is SpriteRenderer) {
				Color c = ((SpriteRenderer)r).color;
				c.a = a;
				((SpriteRenderer)r).color = c;
			}
		}
	}

	public void setColor (Color c) {
		// Tints only colorSprites when any are listed, otherwise every sprite renderer.
		if (colorSprites.Length > 0) {
			foreach (Renderer r in colorSprites) {
				if (r is SpriteRenderer) {
					((SpriteRenderer)r).color = c;
				}
			}
		} else {
			List<Renderer> renderers = getSprites();
			foreach (Renderer r in renderers) {
				if (r is SpriteRenderer) {
					((SpriteRenderer)r).color = c;
				}
			}
		}
	}

	public void setOverColor (Color c) {
		List<Renderer> renderers = getSprites();
		foreach (Renderer r in renderers) {
			if (r is SpriteRenderer) {
				TileObjectSprite props = r.GetComponent<TileObjectSprite>();
				if (props == null || !props.lockMaterial) {
					// Renderer.material gives each renderer its own material instance, so these
					// writes do not reach other objects.
					r.material.SetColor("_OverColor", c);
				}
			}
		}
	}

	public void setBorder (float size) {
		List<Renderer> renderers = getSprites();
		foreach (Renderer r in renderers) {
			if (r is SpriteRenderer) {
				TileObjectSprite props = r.GetComponent<TileObjectSprite>();
				if (props == null || !props.lockMaterial) {
					r.material.SetFloat("_BorderSize", size);
				}
			}
		}
	}

	public void setMaterial (Material m) {
		// A null material keeps the current ones.
		if (m == null) {
			return;
		}
		List<Renderer> renderers = getSprites();
		foreach (Renderer r in renderers) {
			if (r is SpriteRenderer) {
				TileObjectSprite props = r.GetComponent<TileObjectSprite>();
				if (props == null || !props.lockMaterial) {
					r.material = m;
				}
			}
		}
	}

	public bool loaded () {
		// An inactive rotation counts as loaded.
		return isLoaded || !gameObject.activeSelf;
	}
}
