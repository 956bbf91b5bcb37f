/*
 * Instantiates one copy of itemBase under group for each name and assigns its name and section. It
 * then sorts the copies with List.Sort and sets their sibling order to match. When multiple is
 * positive, empty "Space" objects pad the group to a multiple of that count. Awake runs this for
 * the configured names.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemGenerator : MonoBehaviour {
	public BaseItem itemBase;
	public Transform group;
	public string[] names;
	public string section;
	public int multiple = -1;

	void Awake() {
		generate(names);
	}

	public void generate(string[] names) {
		List<BaseItem> items = new List<BaseItem>();
		foreach(string name in names) {
			BaseItem item = Instantiate(itemBase).GetComponent<BaseItem>();
			item.transform.SetParent(group, true);
			item.transform.localScale = itemBase.transform.localScale;
			// The copy is activated only after name and section are set, since the item classes
			// read their attributes by name in OnEnable.
			item.name = name;
			item.section = section;
			item.gameObject.SetActive(true);
			items.Add(item);
		}
		// Sorting relies on BaseItem's own comparison; the loop below then mirrors the sorted
		// order in the hierarchy.
		items.Sort();
		for(int i = 0; i < items.Count; i++) {
			items[i].transform.SetSiblingIndex(i);
		}
		if(multiple > 0) {
			// With multiple 4 and 6 items, 6 % 4 = 2, so 2 spacers are added. With 8 items,
			// missing equals 4 and none are added.
			int missing = multiple - (items.Count % multiple);
			if(missing != multiple) {
				for(int i = 0; i < missing; i++) {
					GameObject go = new GameObject("Space");
					go.transform.SetParent(group);
					go.transform.localScale = Vector3.one;
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
