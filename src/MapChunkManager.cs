using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the chunks the world map is made of; they stay off until the game has started up.
/// </summary>
public class MapChunkManager : MonoBehaviour {
	public static MapChunkManager Instance;

	public List<GameObject> MapChunks = new List<GameObject>();

	void Awake(){
		Instance = this;
	}

	public void Init(){
		foreach(GameObject Chunk in MapChunks){
			if(Chunk != null){
				Chunk.SetActive(true);
			}
			else{
				Debug.LogWarning("Null object in MapChunks list (May have been deleted from scene)");
			}
		}
	}
}
