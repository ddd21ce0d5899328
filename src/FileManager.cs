/*
 * Loads the names text resource at Start, splits it on newlines, and returns a random entry on
 * request.
 */
using UnityEngine;

public class FileManager : MonoBehaviour {
	string[] names;

	void Start () {
		Load_Names();
	}

	void Load_Names() {
		string fileName = "names";
		TextAsset txt = Resources.Load (fileName) as TextAsset;	
		names = txt.text.Split('\n');
	}

	public string Get_aRandomName()  {
		return names[Random.Range(0, names.Length)];
	}
}
