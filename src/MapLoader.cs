/*
 * Builds a level from a texture in Awake by turning each pixel into a world position centred on
 * this object. A white pixel sets the player spawn, and each ColorTile whose colour matches the
 * pixel spawns its prefab. Tiles tagged "HOS" are counted, and the total is sent to the HUD as the
 * hostage count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ColorTile {
	public Color color;
	public GameObject obj;
	public string specialTag = "";
}

public class MapLoader : MonoBehaviour {

	public float scale = 2.0f;
	public Texture2D mapTex;
	[SerializeField]
	public List<ColorTile> colorTiles;
	void Awake () {
		uint hosCount = 0;
		for ( int x = 0; x < mapTex.width; x++ ) {
			for ( int y = 0; y < mapTex.height; y++ ) {
				// Integer halves centre the grid; with a 64-wide map and a scale of 2, x 0 lands
				// 64 units left of this object.
				Vector2 pos = (new Vector2( x, y ) - new Vector2( mapTex.width /2, mapTex.height /2 )) * scale + (Vector2) transform.position;
				if ( mapTex.GetPixel( x, y ) == Color.white ) {
					var player = GameObject.FindGameObjectWithTag( "Player" );
					if ( player )
						player.transform.position = pos;
					Singleton<GameManager>._.playerSpawnPos = pos;
				}
				foreach ( var tile in colorTiles ) {
					// Colours are matched exactly, and if several tiles share a colour, each of
					// them spawns.
					if ( mapTex.GetPixel( x, y ) == tile.color ) {
						Instantiate( tile.obj, pos, Quaternion.identity );
						if ( tile.specialTag == "HOS" )
							++hosCount;
					}
				}
			}
		}
		GameObject.FindGameObjectWithTag( "HUD" ).GetComponent<InGameUI>().SetHostageCount( hosCount );
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
