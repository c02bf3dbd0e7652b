/*
 * Fetches a game's details once, caches them in MenuITS.csd_global and passes them to listeners of
 * comingSoonDataEvent. Start launches loadData, which downloads text for server_id only while the
 * cache is empty, splits it on ';' and reads labelled fields from the first segment through
 * getDataValue. Once the cache is set, later runs send the cached object without a request.
 */
using UnityEngine;
using System.Collections;

public class ComingSoonFeature : MonoBehaviour {
	public string[] details;
	public int server_id = 2;

	public delegate void ComingSoonDelegate(ComingSoonData _csd);
	public event ComingSoonDelegate comingSoonDataEvent;

	void Start(){
		StartCoroutine(loadData());
	}

	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator loadData(){
		// With the cache already set and no listener subscribed, the coroutine ends without doing
		// anything.
		if(MenuITS.csd_global ==  null){
			WWW GameDetails = new WWW("http://peldano.in/ServerCom/TestApplication/GameDetailFetch.php?id="+server_id);
			while(!GameDetails.isDone){
				yield return null;
			}

			if (GameDetails.error == null) {
				ComingSoonData csd = new ComingSoonData();
				yield return GameDetails;

				details = GameDetails.text.Split(';');

				csd.id = getDataValue(details[0], "ID:");
				csd.name = getDataValue(details[0], "NAME:");
				csd.version = getDataValue(details[0], "VersionNumber:");
				csd.feature = getDataValue(details[0], "Feature:");
				csd.releasingDate = getDataValue(details[0], "ExpectedReleaseDate:");
				csd.credits = getDataValue(details[0], "Credits:");

				MenuITS.csd_global = csd;

				if(comingSoonDataEvent != null){
					Debug.Log("log downloaded");
					comingSoonDataEvent.Invoke(csd);
				}
			} else
				// The listeners destroy this component when data comes; after a failed request it
				// goes too, so the next request's listener is not added to this spent one.
				Destroy(this);
		}else if(comingSoonDataEvent != null){
			Debug.Log("logged global data");
			comingSoonDataEvent.Invoke(MenuITS.csd_global);
		}

	}

	/// <summary>
	/// Returns the text after the first occurrence of index, up to the next '|' or the end. For
	/// example, data "ID:7|NAME:X" with "NAME:" gives "X", and a label that is not present gives an
	/// empty string.
	/// </summary>
	string getDataValue(string data, string index){
		if (!data.Contains(index)) return string.Empty;
		string value = data.Substring(data.IndexOf(index)+index.Length);
		if (value.Contains("|")){
			value = value.Remove(value.IndexOf("|"));
		}
		return value;
	}
}

public class ComingSoonData{
	public string name;
	public string id;
	public string version;
	public string feature;
	public string releasingDate;
	public string credits;
}
