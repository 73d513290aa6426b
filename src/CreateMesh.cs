/*
 * Builds 11 filled ground meshes, one from each line of 31 points held in Line. UpdateLine writes
 * single points, and the mesh methods turn each line into a polygon closed by two base points at y
 * = -30. Each polygon is triangulated and its UVs are set from position. Start builds all meshes
 * once, and UpdateMeshOnce or UpdateMeshOncebyIndex rebuild them after points change, destroying
 * the old mesh first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreateMesh : MonoBehaviour {
    public static CreateMesh instance;
    private MeshFilter mf;
    public GameObject[] MeshObject;
    private MeshFilter[] meshFilterObject;
    private Mesh mesh;

    private Triangulator tr;
    private int[] indices;

    private Vector3[] normals;
    private Vector2[] uv;

    /// <summary>
    /// The 31 line points plus the two base corners, shared scratch space reused for every mesh
    /// built.
    /// </summary>
    public Vector2[] vertices2D = new Vector2[33];
    public Vector3[] vertices = new Vector3[33];
    int n, i, x;

    public List<List<Vector2>> Line = new List<List<Vector2>>();

    /// <summary>
    /// Sets up 11 lines of 31 zero points so UpdateLine can index any slot before real points
    /// arrive.
    /// </summary>
    private void Awake(){
        instance = this;
        for(int i = 0; i < 11; i++){
            Line.Add(new List<Vector2>());
            for(int j = 0; j < 31; j++){
                Line[i].Add(new Vector2(0,0));
            }
        }
    }

    public void UpdateLine(int index, int oIndex, Vector2 path){
        Line[index][oIndex] = path;
    }

	// Use this for initialization
	void Start () {
        // MeshObject needs 11 or more entries, since the loop below fills meshes 0 to 10.
        meshFilterObject = new MeshFilter[MeshObject.Length];
        for(n = 0; n < MeshObject.Length; n++){
            meshFilterObject[n] = MeshObject[n].GetComponent<MeshFilter>();
        }
        for(n = 0; n < 11; n++){
            mesh = new Mesh();
            meshFilterObject[n].mesh = mesh;
            mesh.Clear();

            // The outline starts and ends with base points at y = -30 under the first and last
            // line points, so the triangulated polygon fills the ground under the line.
            vertices2D[0] = new Vector2(Line[n][0].x, -30);
            for(x = 0; x < 31; x++){
                vertices2D[x+1] = Line[n][x];
            }
            vertices2D[32] = new Vector2(Line[n][30].x, -30);

            tr = new Triangulator(vertices2D);
            indices = tr.Triangulate();

            for(i = 0; i < vertices.Length; i++) {
                vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
            }

            normals = new Vector3[33];
            for (int i = 0; i < 33; i++)
                normals[i] = -Vector3.forward;

            uv = new Vector2[33];
            // u is the x fraction between the first and last base points, and v is (y+30)/45.
            // Example: y = 15 gives v = 1, and the base at y = -30 gives v = 0.
            for (int i = 0; i < 31; i++)
                uv[i+1] = new Vector2((vertices[i+1].x-vertices[0].x)/(vertices[vertices.Length-1].x-vertices[0].x), (vertices[i+1].y+30)/45);

            uv[0] = new Vector2(0f, 0f);
            uv[32] = new Vector2(1f, 0f);

            mesh.vertices = vertices;
            mesh.triangles = indices;
            mesh.normals = normals;
            mesh.uv = uv;

            mesh.RecalculateBounds();
            mesh.Optimize();
        }
	}

    public void UpdateMeshOnce(){
        for(n = 0; n < 11; n++){
            // The previous mesh is destroyed before the new one is assigned, so repeated rebuilds
            // do not leak meshes.
            Destroy(meshFilterObject[n].sharedMesh);
            mesh = new Mesh();
            meshFilterObject[n].mesh = mesh;
            mesh.Clear();

            vertices2D[0] = new Vector2(Line[n][0].x, -30);
            for(x = 0; x < 31; x++){
                vertices2D[x+1] = Line[n][x];
            }
            vertices2D[32] = new Vector2(Line[n][30].x, -30);

            tr = new Triangulator(vertices2D);
            int[] indices = tr.Triangulate();

            for(i = 0; i < vertices.Length; i++) {
                vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
            }

            normals = new Vector3[33];
            for (int i = 0; i < 33; i++)
                normals[i] = -Vector3.forward;

            uv = new Vector2[33];
            for (int i = 0; i < 31; i++)
                uv[i+1] = new Vector2((vertices[i+1].x-vertices[0].x)/(vertices[vertices.Length-1].x-vertices[0].x), (vertices[i+1].y+30)/45);

            uv[0] = new Vector2(0f, 0f);
            uv[32] = new Vector2(1f, 0f);


            mesh.vertices = vertices;
            mesh.triangles = indices;
            mesh.normals = normals;
            mesh.uv = uv;

            mesh.Optimize();
        }
    }

    /// <summary>
    /// Rebuilds only the mesh for one line, in the same steps as UpdateMeshOnce.
    /// </summary>
    public void UpdateMeshOncebyIndex(int index){
        Destroy(meshFilterObject[index].sharedMesh);
        mesh = new Mesh();
        meshFilterObject[index].mesh = mesh;
        mesh.Clear();

        vertices2D[0] = new Vector2(Line[index][0].x, -30);
        for(x = 0; x < 31; x++){
            vertices2D[x+1] = Line[index][x];
        }
        vertices2D[32] = new Vector2(Line[index][30].x, -30);

        tr = new Triangulator(vertices2D);
        indices = tr.Triangulate();

        for(i = 0; i < vertices.Length; i++) {
            vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
        }

        normals = new Vector3[33];
        for (int i = 0; i < 33; i++)
            normals[i] = -Vector3.forward;

        uv = new Vector2[33];
        for (int i = 0; i < 31; i++)
            uv[i+1] = new Vector2((vertices[i+1].x-vertices[0].x)/(vertices[vertices.Length-1].x-vertices[0].x), (vertices[i+1].y+30)/45);

        uv[0] = new Vector2(0f, 0f);
        uv[32] = new Vector2(1f, 0f);

        mesh.vertices = vertices;
        mesh.triangles = indices;
        mesh.normals = normals;
        mesh.uv = uv;

        mesh.Optimize();
    }

    IEnumerator UpdateMesh(){
        while(true){
            for(n = 0; n < 11; n++){
                Destroy(meshFilterObject[n].sharedMesh);
                mesh = new Mesh();
                meshFilterObject[n].mesh = mesh;
                mesh.Clear();

                vertices2D[0] = new Vector2(Line[n][0].x, -30);
                for(x = 0; x < 31; x++){
                    vertices2D[x+1] = Line[n][x];
                }
                vertices2D[32] = new Vector2(Line[n][30].x, -30);

                tr = new Triangulator(vertices2D);
                indices = tr.Triangulate();

                for(i = 0; i < vertices.Length; i++) {
                    vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y, 0);
                }

                normals = new Vector3[33];
                for (int i = 0; i < 33; i++)
                    normals[i] = -Vector3.forward;

                uv = new Vector2[33];
                for (int i = 0; i < 31; i++)
                    uv[i+1] = new Vector2((vertices[i+1].x-vertices[0].x)/(vertices[vertices.Length-1].x-vertices[0].x), (vertices[i+1].y+30)/45);

                uv[0] = new Vector2(0f, 0f);
                uv[32] = new Vector2(1f, 0f);


                mesh.vertices = vertices;
                mesh.triangles = indices;
                mesh.normals = normals;
                mesh.uv = uv;

                mesh.Optimize();
            }
            yield return new WaitForSeconds(1);
        }
    }
}
