/*
 * Groups loadable prefabs into pages, where each page is one asset bundle and each item a named
 * GameObject inside it, and hands items to a CatalogListener. FindAsset or NextAsset picks the
 * page and item. If that item's asset is not cached, the page's bundle is requested from
 * GenericAssetBundleLoader; AssetBundleFound stores it, GetItem starts an asynchronous load, and
 * Update polls that request and passes the result and idx to the listener. CatalogIndex and
 * CatalogIndexArray turn page/item positions into text and back.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AssetBundleItem {
	public string name;
	public GameObject asset;
	public string productName;
}

[System.Serializable]
public class AssetBundlePage {
	public string name;
	public AssetBundle bundle;
	public AssetBundleItem[] items;
	public bool preload;
}

[System.Serializable]
public class CatalogIndex {
	public int page;
	public int item;

	/// <summary>
	/// Encodes as "page,item", so page 2, item 5 gives "2,5".
	/// </summary>
	public string ToString() {
		return page+","+item;
	}

	/// <summary>
	/// Expects two comma-separated integers; non-numeric text makes int.Parse throw, and a string
	/// without a comma fails on the missing second part.
	/// </summary>
	public static CatalogIndex FromString(string decode) {
		CatalogIndex decoded = new CatalogIndex();
		string[] recon = decode.Split(new char[]{','});
		decoded.page = int.Parse(recon[0]);
		decoded.item = int.Parse(recon[1]);

		return decoded;
	}
}

[System.Serializable]
public class CatalogIndexArray {

	public CatalogIndex[] index;

	public void Create(int size) {
		index = new CatalogIndex[size];
		for (int i = 0; i < size; i++) {
			index[i] = new CatalogIndex();
		}
	}

	/// <summary>
	/// Writes the count, a colon, then the entries joined by dots, so entries (0,1) and (2,3) give
	/// "2:0,1.2,3".
	/// </summary>
	public string ToString() {
		string result = index.Length+":";
		for (int i = 0; i < index.Length; i++) {
			result += index[i].ToString();
			if (i < index.Length - 1) {
				result += ".";
			}
		}
		return result;
	}
	
	/// <summary>
	/// The number before the colon sizes the array and that many dot-separated entries are parsed,
	/// so fewer entries than the count throws.
	/// </summary>
	public static CatalogIndexArray FromString(string decode) {

		string[] layer1 = decode.Split(new char[]{':'});
		CatalogIndexArray decoded = new CatalogIndexArray();
		decoded.Create(int.Parse(layer1[0]));

		string[] layer2 = layer1[1].Split(new char[]{'.'});
		for (int i = 0; i < decoded.index.Length; i++) {
			decoded.index[i] = CatalogIndex.FromString(layer2[i]);
		}

		return decoded;
	}
}

public class AssetBundleCatalog : MonoBehaviour, GenericAssetBundleListener {

	public AssetBundlePage[] pages;
	public int page;
	public int item;
	CatalogListener listener;

	GenericAssetBundleLoader bundleLoader;
	AssetBundleRequest request;

	public bool wait;
	
	public int idx;
	
	void Awake() {
		bundleLoader = FindObjectOfType(typeof(GenericAssetBundleLoader)) as GenericAssetBundleLoader;
	}
	
	/// <summary>
	/// Answers at once from the cached asset; otherwise the listener is kept so that the
	/// LoadBundle, AssetBundleFound, GetItem and Update chain can reply later.
	/// </summary>
	public void FindAsset(CatalogListener listenerIn, int pageIdx, int itemIdx) {
		Debug.Log("FindAsset "+name);
		listener = listenerIn;
		page = pageIdx;
		item = itemIdx;
		if (pages[page].items[item].asset != null) {
			listenerIn.GotItem(pages[page].items[item].asset, idx, pages[page].items[item].productName);
		} else {
			LoadBundle();
		}
	}

	public void NextAsset(CatalogListener listenerIn, int dir) {
		if (listenerIn == null) {
			Debug.Log("AB-Request LISTENER INPUT NULL!");
		}
		Debug.Log(name + " item = "+item+" dir = "+dir);

		// Moves within the page while the step stays inside its items; otherwise it unloads the
		// current bundle with Unload(false), which keeps objects already loaded from it, and moves
		// to the neighbouring page.
		if ((item < pages[page].items.Length - 1 && dir > 0) || (item > 0 && dir < 0)) {
			Debug.Log("Next Item" );
			listener = listenerIn;
			item += dir;
			GetItem(listener);
		} else {
			Debug.Log("Next Page" );
			// Time to unload current page and go to next
			listener = listenerIn;

			if (pages[page].bundle != null) {
				pages[page].bundle.Unload(false);
			}
			item = 0;
			// Adding pages.Length keeps the modulo non-negative for dir -1, so page 0 of 4 goes to
			// 3, and stepping backward starts on that page's last item.
			page = (page + dir + pages.Length) % pages.Length;
			if (dir < 0) {
				item = pages[page].items.Length - 1;
			}

			LoadBundle();
		}
	}
	// Listens to AssetBundlesListener
	public void TextFound(string text, string fileName) {}

	public void Error(string bundleName) {}

	/// <summary>
	/// Reached from the loader or directly from LoadBundle; the bundle is stored on whichever page
	/// is current now and the item load continues.
	/// </summary>
	public void AssetBundleFound(AssetBundle bundle, string bundleName, int listeners) {
		pages[page].bundle = bundle;
		Debug.Log("AB-Load DING! ");
		GetItem(listener);
	}

	public void LoadBundle() {
		if (pages[page].bundle == null) {
			Debug.Log("AB-Load LoadingNow");
			bundleLoader.StartLoad(pages[page].name, this);
		} else {
			Debug.Log("AB-Load Start AlreadyLoaded "+pages[page].bundle.name);
			// A bundle that is already loaded skips the loader and continues as if it had just
			// arrived.
			AssetBundleFound(pages[page].bundle, pages[page].bundle.name, 1);
		}
	}

	/// <summary>
	/// Preloads use the loader's default listener, which unloads the bundle again when no other
	/// listener requested it, and pages[i].bundle is not set here.
	/// </summary>
	public void PreLoadBundles() {
		for (int i = 0; i < pages.Length; i++) {
			if (pages[i].preload) {
				bundleLoader.StartLoad(pages[i].name);
			}
		}
	}

	/// <summary>
	/// Does nothing without a loaded bundle; otherwise it returns the cached asset, or starts
	/// LoadAsync and sets wait so that Update polls the request.
	/// </summary>
	public void GetItem(CatalogListener listenerIn) {
		if (pages[page].bundle == null) {
			Debug.Log("Null Bundle: WTF "+pages[page].name);
			return;
		}
		if (pages[page].items[item].asset == null) {
			listener = listenerIn;
			wait = true;

			Debug.Log("AB-Request SENT "+name+" "+pages[page].bundle.Contains(pages[page].items[item].name));
			request = pages[page].bundle.LoadAsync(pages[page].items[item].name, typeof(GameObject));
		} else {
			listenerIn.GotItem(pages[page].items[item].asset, idx, pages[page].items[item].productName);
		}
	}

	void Update() {
		if (!wait) {
			return;
		}

		// The result is cached on the current item so later requests answer synchronously; when
		// the load produced nothing, no listener is called.
		if (request != null && request.isDone) {
			pages[page].items[item].asset = (request.asset as GameObject);

			if (request.asset == null) {
				Debug.Log("AB-Request NULL "+pages[page].bundle.mainAsset.name);
			} else {
				Debug.Log("AB-Request RECIEVED "+request.asset);
				if (listener == null) {
					Debug.Log("AB-Request LISTENER NULL!");
				}
				listener.GotItem(pages[page].items[item].asset, idx, pages[page].items[item].productName);
			}
			wait = false;
			request = null;
		}
	}


}
