/*
 * At start, places one copy of obj for each heightmap pixel. Each copy is raised by the pixel's
 * grayscale and tinted with the pixel's colour. The whole grid is then shrunk and moved.
 */
using UnityEngine;


public class TerrainGrid : MonoBehaviour
{
    // Variables
    public Texture2D heightmap;
    public GameObject obj;
    public float layerHeights = 1;


    public GameObject[] objList;
    int objIndex = 0;

    // Start is called before the first frame update
    void Start()
    {
        Color[] pixels = heightmap.GetPixels(0, 0, heightmap.width, heightmap.height);
        objList = new GameObject[heightmap.width * heightmap.height];
        for (int i = 0; i < heightmap.width; i++) {
            for (int j = 0; j < heightmap.height; j++) {
                GameObject instance = Instantiate(obj);
                instance.transform.parent = this.gameObject.transform;
                instance.name = "obj " + objIndex;
                // GetPixels orders pixels left to right and from the bottom row up, so a width of
                // 4 with i = 1 and j = 2 gives index 9.
                Color pixel = pixels[(j * heightmap.width) + i];
                // Grayscale runs from 0 to 1, so layerHeights is the tallest possible height.
                instance.transform.position = new Vector3(i, pixel.grayscale * layerHeights, j);
                // Reading material gives each tile its own material instance, so tints don't
                // affect the other tiles.
                instance.GetComponent<Renderer>().material.color = pixel;
                objList[objIndex] = instance;
                objIndex++;
            }
        }
        this.gameObject.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        this.gameObject.transform.position = new Vector3(-3.3f, -6.0f, 13.1f);
    }
}
