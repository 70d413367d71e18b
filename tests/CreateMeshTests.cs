/*
 * Drives CreateMesh with a camera that moves 5 units along +z a frame for 100 frames, then checks
 * the tiles it left in the scene. The last tile must reach past the camera's right edge plus the
 * tolerance. Each tile must start where the one before ends and at the height where that one's top
 * ends. Each tile needs 6 vertices, 12 triangle indices and 6 UVs in a mesh its collider shares.
 * Rocks must have been spawned and logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CreateMeshTests : SceneTest
{
    static GameObject Prefab(string name)
    {
        GameObject prefab = Player.NewPrefab(name);
        prefab.AddComponent<MeshFilter>();
        prefab.AddComponent<MeshCollider>();
        return prefab;
    }

    static MeshFilter[] Named(string name)
    {
        return Object.FindObjectsOfType(typeof(MeshFilter)).Cast<MeshFilter>().Where(filter => filter.gameObject.name == name).ToArray();
    }

    [Fact]
    public void TilesFollowTheCameraEndToEndWithRocksOnTheWay()
    {
        Screen.SetResolution(800, 600, false);
        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        cam.transform.position = new Vector3(30f, 5f, 0f);
        cam.transform.rotation = Quaternion.AngleAxis(-90f, new Vector3(0f, 1f, 0f));
        CreateMesh terrain = new GameObject("Terrain").AddComponent<CreateMesh>();
        terrain.tilePrefab = Prefab("Tile");
        terrain.rockPrefab = Prefab("Rock");
        terrain.tileWidthRange = new Vector2(1f, 2f);
        terrain.tileDepthRange = new Vector2(5f, 15f);
        terrain.yTopRange = new Vector2(0f, 2f);
        terrain.yBottom = -5f;
        terrain.camHorizontalTolerance = 10f;

        for (int i = 0; i < 100; i++)
        {
            cam.transform.position = cam.transform.position + new Vector3(0f, 0f, 5f);
            Frames(1);
        }

        MeshFilter[] tiles = Named("Tile(Clone)");
        MeshFilter last = tiles[tiles.Length - 1];
        // With the camera at z = 500, the half width at distance 30 is 30 × tan 30° × 800/600 ≈
        // 23.09, so the far end must be at least about 533.09.
        Assert.True(last.transform.position.z + last.mesh.vertices[5].z >= cam.ViewportToWorldPoint(new Vector3(1f, 0f, 30f)).z + 10f);
        for (int i = 1; i < tiles.Length; i++)
        {
            Mesh mesh = tiles[i].mesh, previous = tiles[i - 1].mesh;
            // The exact equality needs each start to be computed as the previous position plus the
            // z of vertex 5, with nothing rounded in between.
            Assert.Equal(tiles[i - 1].transform.position.z + previous.vertices[5].z, tiles[i].transform.position.z);
            Assert.Equal(previous.vertices[3].y, mesh.vertices[0].y);
            Assert.Equal((6, 12, 6), (mesh.vertices.Length, mesh.triangles.Length, mesh.uv.Length));
            Assert.Same(mesh, tiles[i].GetComponent<MeshCollider>().sharedMesh);
            // top faces up, side toward the camera
            Assert.True(mesh.normals[0].y > 0f && mesh.normals[2].x > 0.99f);
        }
        Assert.NotEmpty(Named("Rock(Clone)"));
        Assert.Contains("Rock spawned", log.ToString());
    }
}
