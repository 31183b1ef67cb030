/*
 * Lays a grid of background tiles under this object when CreateBackground is called.
 */
using UnityEngine;

public class MapBackgroundTile : MonoBehaviour
{
    public static MapBackgroundTile instance;

    public GameObject tilePrefab;

    private void Awake() 
    {
        instance = this;
    }

    public void CreateBackground(int mapSizeX, int mapSizeY){
        int tileSizeX = 512;
        int tileSizeY = -512;
        float tileSizeZ = 0;

        // Integer division sets the grid: mapSizeX/4 rows and mapSizeY/2 columns, 512 units apart
        // with rows going down. Example: mapSizeX 10 and mapSizeY 6 give 2 rows of 3, and row 1,
        // column 2 sits at (1024, -512, 0).
        for(int row = 0; row < mapSizeX/4; row++){
            for(int col = 0; col < mapSizeY/2; col++){
                GameObject tile = Instantiate(tilePrefab);
                tile.transform.parent = transform;
                tile.transform.localScale = new Vector3(1, 1, 1);
                tile.name = "[" + row + "," + col + "]Tile";
                int parallaxOffset = 00;
                tile.transform.localPosition = new Vector3(tileSizeX*col + parallaxOffset, tileSizeY*row , tileSizeZ*row);
            }
        }
    }

}
