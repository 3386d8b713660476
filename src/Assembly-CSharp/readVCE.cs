using UnityEngine;
using System.IO;

public class readVCE : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Logs the file as consecutive 32-bit integers; Isaca.vce must exist in
		// persistentDataPath.
		using(BinaryReader b = new BinaryReader(File.Open(Application.persistentDataPath+ "/Isaca.vce",FileMode.Open))){
			int pos = 0;
			int length = (int) b.BaseStream.Length;
			while(pos < length){
				int v = b.ReadInt32(); 
				Debug.Log(v);
				pos+=sizeof(int);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
