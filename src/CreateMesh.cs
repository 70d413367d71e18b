using UnityEngine;
using System;

/*
 * The purpose of this class is to generate the components of each terrain tile 
 * and to continuously make new tiles as the level unfolds.
 * 
 * The code uses a somewhat obscure method for determining the next tile's z coordinates.  
 * It takes the the last tile's end point and adds the width of the next tile.
 * 
 * The next tile's x coordinates are taken from the camera minus a depth value.
 * 
 * The y coordinates are some other random varying values.
 * 
 */

public class CreateMesh : MonoBehaviour
{
    // flag prefab that can be enabled / disabled to activate when truck passes
    public GameObject flagPrefab;

    // rock prefab that is created at random heights
    public GameObject rockPrefab;

    // prefab of tile that is instantiated
    public GameObject tilePrefab;

    // width of tile - actual calculation is variable between x and y
    public Vector2 tileWidthRange;

    // depth of tile - actual calculation is variable between x and y
    public Vector2 tileDepthRange;

    // top of tile height 
    public Vector2 yTopRange;

    // bottom of tile height
    public float yBottom;
    
    // assigned in the Unity editor:  tolerance to make sure the terrain renders past the camera's range of view
    public float camHorizontalTolerance;
    
    // the right side of the camera's range of view
    private Vector3 camRightEdge;

    // the camera.. duh
    private Camera cam;

    // camera's transform shortcut
    private Transform camT;

    // last tile's end height -- necessary for y continuity
    private float lastTileEndHeight;
    
    // last tile's end width -- necessary to make next tile start at the right place
    private float lastHorizontalPoint;
    
    // running count of number of tiles
    private int numTiles;
    
    // Use this for initialization
    void Start() 
    {
        // get main camera, camera transform and initialize end points of terrain
        cam = Camera.main;
        camT = cam.transform;
        // Terrain runs along world z, so the viewport's left edge is taken at depth
        // camT.position.x and backed off by the tolerance so the first tile starts off screen.
        lastHorizontalPoint = cam.ViewportToWorldPoint(new Vector3(0f, 0f, camT.position.x)).z - camHorizontalTolerance;
        // Seeds the first tile's back height so that tile joins smoothly to the next one.
        lastTileEndHeight = UnityEngine.Random.Range(yTopRange.x, yTopRange.y);
    }

    // add a new tile to the terrain - this is the routine that draws stuff
    private void AddTile()
    {
        // get tile width
        float tileWidth = UnityEngine.Random.Range(tileWidthRange.x, tileWidthRange.y);
        
        // determine the bottom of the terrain to the left of the camera
        Vector3 v3Position = new Vector3(camT.position.x - tileDepthRange.x, yBottom, lastHorizontalPoint);
            
        // create a tile the the location specified
        GameObject tile = Instantiate(tilePrefab, v3Position, Quaternion.identity) as GameObject;

        // determine the heights of the tile's front and back ends
        float frontHeight = UnityEngine.Random.Range(yTopRange.x, yTopRange.y);
        // Reusing the previous tile's front height keeps the ground surface continuous from tile
        // to tile.
        float backHeight = lastTileEndHeight;

        // the code is derived just from the height values and the width to construct the vertices
        Vector3[] vertices = new Vector3[6];
        Vector2[] uv = new Vector2[vertices.Length];
        int vertIndex = 0;
        // Two quads, top (0,1,3,4) and side (1,2,4,5), each split into two triangles; the winding
        // sets which way the faces point, so reordering it flips them.
        int[] triangles = new int[]{0,3,1,1,3,4,1,4,2,2,4,5};
        Vector3 v = Vector3.zero;

        // Indices 0-2 are the back edge at z = 0 (top far, top near, bottom); indices 3-5 repeat
        // them at z = tileWidth.
        vertices[vertIndex++] = new Vector3(-(tileDepthRange.y - tileDepthRange.x), backHeight, 0);
        vertices[vertIndex++] = new Vector3(0, backHeight, 0);
        vertices[vertIndex++] = new Vector3(0, yBottom, 0);
        vertices[vertIndex++] = new Vector3(-(tileDepthRange.y - tileDepthRange.x), frontHeight, tileWidth);
        vertices[vertIndex++] = new Vector3(0, frontHeight, tileWidth);
        vertices[vertIndex++] = new Vector3(0, yBottom, tileWidth);

        // construct the mesh with the vertices and the triangle vertices indices
        Mesh theMesh = new Mesh();
        theMesh.vertices = vertices;
        theMesh.triangles = triangles;
        
        // create uv values on a per face basis
        for (int i = 0; i < vertices.Length; i++)
        {
            v = vertices[i];
            // UVs map world units at 1/100 scale, so a tile 50 wide spans 0.5 of the texture along
            // z.
            uv[i] = new Vector2(v.z / 100, v.y / 100);
        }
        theMesh.uv = uv;
        // Normals can only be computed after the triangles have been assigned.
        theMesh.RecalculateNormals();

        // assign the mesh to the mesh filter and mesh collider to make terrain visible and walkable
        MeshFilter meshFilter = tile.GetComponent<MeshFilter>();
        meshFilter.mesh = theMesh;
        MeshCollider meshCollider = tile.GetComponent<MeshCollider>();
        // The collider gets the same mesh so the truck drives on exactly what is drawn.
        meshCollider.sharedMesh = theMesh;

        // save this off as it affects where and how the next tile will be placed
        lastHorizontalPoint = v3Position.z + tileWidth;
        lastTileEndHeight = frontHeight;

        // keep track of number of tiles and use random number to determine when rock appears
        numTiles++;
        // The divisor is redrawn for every tile, so rocks come at irregular intervals and not on a
        // fixed period.
        if (numTiles % UnityEngine.Random.Range(15, 35) == 0)
        {
            Vector3 position = Vector3.zero;
            // place the rock in the middle of the tile
            position.x = v3Position.x - (tileDepthRange.y - tileDepthRange.x) + 4.9f;
            // Average of the two top heights, offset by yBottom.
            position.y = ((backHeight + frontHeight)/2) + yBottom;
            position.z = v3Position.z + tileWidth / 2 ;
            SpawnRock(position);
        }

    }

    // make sure we call AddTile enough times to replenish the terrain to the right as the car chugs along
    void Update() 
    {
        camRightEdge = cam.ViewportToWorldPoint(new Vector3(1, 0, camT.position.x));

        // Adds tiles in a loop, so a large jump in one frame is filled in completely; a tile width
        // range reaching down to zero or below would keep this loop from ending.
        while (lastHorizontalPoint - camHorizontalTolerance < camRightEdge.z )
        {
            AddTile();
        }
    }

    // create a rock at the given position
    void SpawnRock(Vector3 pos)
    {
        print("Rock spawned " + Time.time);

        Instantiate(rockPrefab, pos, rockPrefab.transform.rotation);
	} 
}
