/*
 * Builds a playable stage from a JSON level file. It picks the file and sprite folder from the
 * level and stage numbers, then creates background sprites, terrain meshes with matching 2D
 * colliders, foreground sprites and checkpoint markers. Level coordinates are read as screen
 * pixels and mapped into world space through the main camera, so Start must size the orthographic
 * camera before loadStage runs. Every loader reads the same parsed object, and loadObject depends
 * on baseResourcesDir, which loadStage sets first. Created objects are parented under the parent
 * objects assigned in the inspector.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Stage : MonoBehaviour {
	
	public GameObject sprite2DPrefab;
	public GameObject terrainPrefab;

    public int level;           // starts at 1
    public int stage;           // starts at 1
    protected string baseResourcesDir;

    public Material[] terrainMaterials;

    /// <summary>
    /// Multiplies terrain coordinates in loadTerrain only; sprites and checkpoints use the raw
    /// values.
    /// </summary>
    protected float _scale = 1;
    public float pixelSize = 32f;

    public GameObject checkpointPrefab;
    public GameObject terrainParent;
    public GameObject stageParent;
    public GameObject checkpointsParent;

	// Use this for initialization
	void Awake () {
		
	}

	void Start() {
        float width = Screen.width;
        float height = Screen.height;
        // This reduces to height / (2 * pixelSize), so pixelSize screen pixels span one world
        // unit; a 640-pixel-high screen with pixelSize 32 gives 10.
        Camera.main.orthographicSize = (width / (width/height * 2.0f * pixelSize));
        Debug.Log("Calculated ortographic size is " + Camera.main.orthographicSize);

        loadStage();
	}

    /// <summary>
    /// Waits one second before building the stage, for callers that start it as a coroutine.
    /// </summary>
    IEnumerator loadStageCoroutine () {
        yield return new WaitForSeconds(1);
        loadStage();
    }

    void loadStage () {
        Debug.Log("loadStage");
        string filename=null;
        // Only levels 1 to 5 are known; any other value leaves filename null and stops loading.
        switch (level) {
        case 1:
            filename = "mountains";
            baseResourcesDir = "Mountains";
            break;
        case 2:
            filename = "suburbia";
            baseResourcesDir = "Suburbia";
            break;
        case 3:
            filename = "florida";
            baseResourcesDir = "Florida";
            break;
        case 4: 
            filename = "desert";
            baseResourcesDir = "Desert";
            break;
        case 5:
            filename = "las_vegas";
            baseResourcesDir = "LasVegas";
            break;
        }
        if (filename==null) {
            Debug.Log("Empty baseFilename. Aborting");
            return;
        }
		
		// For level 2, stage 3 this loads the resource at Levels_JSON/suburbia_3.
		string fullFilename = "Levels_JSON/"+filename+"_"+stage;
        Debug.Log("Filename is "+fullFilename);
		TextAsset jsonFile = Resources.Load(fullFilename) as TextAsset;
		Debug.Log ("json file contents are: " + jsonFile.text);

		JSONObject jsonObj = new JSONObject(jsonFile.text, -2, false, false);
		Debug.Log ("jsonObj: " + jsonObj);

        loadBgObjects(jsonObj);
        loadTerrain(jsonObj);
        loadFgObjects(jsonObj);
        loadCheckpoints(jsonObj);

        // Turns the stage root half a turn about both Y and Z after everything is placed; terrain
        // pieces get the same rotation in loadTerrain.
        transform.localRotation=Quaternion.Euler(0, 180, 180);
    }

    void loadTerrain (JSONObject data) {
        Debug.Log("loadTerrain");
        // The terrain field is an array of parts, each an array of {x, y} points forming one
        // outline.
        JSONObject terrainArray = data.GetField("terrain");
        List<List<Vector2>> terrainParts = new List<List<Vector2>>();
        foreach (JSONObject terrainItem in terrainArray.list) {
            List<Vector2> terrainPart = new List<Vector2>();
            foreach (JSONObject pos in terrainItem.list) {
                Vector2 terrainPos = new Vector2(pos.GetField("x").n*_scale, pos.GetField("y").n*_scale);
                terrainPart.Add(terrainPos);
            }
            terrainParts.Add(terrainPart);
        }

        Debug.Log("num of terrain parts: "+terrainParts.Count);
        foreach (List<Vector2> terrainPartVertices in terrainParts) {
            GameObject go = (GameObject)Object.Instantiate (terrainPrefab);
            MeshFilter meshFilter = go.GetComponent<MeshFilter>();
            Mesh terrainPartMesh = meshFilter.mesh;
            terrainPartMesh.Clear();
            // The returned indices refer to positions in terrainPartVertices, so vertices and uvs
            // below are filled in that same order.
            Triangulator tr = new Triangulator(terrainPartVertices.ToArray());
            int[] triangles = tr.Triangulate();


            Vector3[] vertices = new Vector3[terrainPartVertices.Count];
            Vector2[] uvs = new Vector2[terrainPartVertices.Count];
            int idx=0;

            foreach (Vector2 position in terrainPartVertices) {
                // Points are read as screen pixels and converted through the main camera, which is
                // why the camera must already be sized by Start.
                Vector3 pWorld = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
                vertices[idx] = new Vector3(pWorld.x, pWorld.y, 1);
                float uvScale = 5.0f;
                // UVs come from the raw pixel coordinates times five rather than from world
                // positions, so texture tiling does not change with screen size.
                uvs[idx] = new Vector2(position.x*uvScale, position.y*uvScale);
                
                Debug.Log("vertices["+idx+"] = "+vertices[idx].x+","+vertices[idx].y+" (2d was "+position.x+";"+position.y+")");
                idx++;
            }
            // Vertices are assigned before triangles, since Unity rejects triangle indices that
            // point past the current vertex count.
            terrainPartMesh.vertices = vertices;
            Debug.Log("num of vertices: "+terrainPartVertices.Count);
            Debug.Log("num of tris: "+triangles.Length/3);

            terrainPartMesh.uv = uvs;
            
            terrainPartMesh.triangles = triangles;
            
            terrainPartMesh.RecalculateNormals();
            terrainPartMesh.RecalculateBounds();

            go.transform.parent = terrainParent.transform;
            go.transform.localScale = new Vector3(1, 1, -1);
			go.transform.localRotation = Quaternion.Euler(0, 180, 180); 
			
			
			// Materials are indexed by level - 1, so terrainMaterials needs at least as many
			// entries as the highest level used.
			go.GetComponent<Renderer>().material = terrainMaterials[level-1];
			
			
			
			// The collider receives the same world-space outline as the mesh, so physics matches
			// the drawn shape.
			createTerrain2DPhysics(go, vertices);
			
            Debug.Log("after creating terrain part mesh");
        }
    }
	
	/// <summary>
	/// Drops the z of each vertex and sets the outline as the collider's path; the terrain prefab
	/// must carry a PolygonCollider2D.
	/// </summary>
	void createTerrain2DPhysics(GameObject terrainObj, Vector3[] vertices) {
		Debug.Log("createTerrain2DPhysics");
		
		PolygonCollider2D collider = terrainObj.GetComponent<PolygonCollider2D>();
		Vector2[] vertices2d = new Vector2[vertices.Length];
		int i=0;
		foreach(Vector3 v in vertices) {
			vertices2d[i++] = new Vector2(v.x, v.y);
		}
		
		collider.points = vertices2d;
		
		
	}

    void loadBgObjects (JSONObject data) {
        Debug.Log("loadBgObjects");
        JSONObject backObjects = data.GetField("backObjects");

        foreach (JSONObject objData in backObjects.list) {
            loadObject(objData, -1);
        }
    }

    void loadFgObjects (JSONObject data) {
        Debug.Log("loadFgObjects");
        JSONObject frontObjects = data.GetField("frontObjects");

        foreach (JSONObject objData in frontObjects.list) {
            loadObject(objData, 1);
        }
    }

    void loadObject (JSONObject objData, int order) {
        // Each object entry gives a sprite name f, a screen position x and y, and a rotation r in
        // radians.
        string imageName = objData.GetField("f").str;
        float multiplier=1.0f;
        float assetX = objData.GetField("x").n*multiplier;
        float assetY = objData.GetField("y").n*multiplier;
        float assetRotation = objData.GetField("r").n*multiplier;
        float assetAnchorX = objData.GetField("cX").n*multiplier;
        float assetAnchorY = objData.GetField("cY").n*multiplier;


        GameObject newObj = (GameObject)Instantiate(sprite2DPrefab);

        Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(assetX, assetY, 0));
        newObj.transform.position = new Vector3(p.x, p.y, 0);
        SpriteRenderer newObjSpriteRenderer = newObj.GetComponent<SpriteRenderer>();
        // Back objects get -1 and front objects 1, which puts them behind and in front of sprites
        // left at the default order 0.
        newObjSpriteRenderer.sortingOrder = order;
        // With pixelSize 32 the scale is 3.125; the negative y scale mirrors the sprite
        // vertically.
        float scale = 100.0f/pixelSize;
        newObj.transform.localScale= new Vector3(scale, -scale, scale);

        if (assetRotation!=0) {
            newObj.transform.rotation = Quaternion.Euler(0, 0, Mathf.Rad2Deg*assetRotation);
        } else {
            newObj.transform.rotation = Quaternion.identity;
        }


        // Sprites are looked up in the folder chosen by loadStage, for example Suburbia/name for
        // level 2.
        imageName = baseResourcesDir + "/"+imageName;
        Debug.Log("trying to load "+imageName);
        Sprite sprite = Resources.Load<Sprite>(imageName);
        Debug.Log("sprite is "+sprite);
        newObjSpriteRenderer.sprite = sprite;

        newObj.transform.parent = stageParent.transform;
    }
    
    /// <summary>
    /// PolyUtils.Triangulate returns a flat point list in which every three points form a triangle,
    /// so the indices below simply run 0, 1, 2 and so on, and 12 points give 4 triangles. This
    /// builder sets no UVs, material, parent or collider.
    /// </summary>
    void loadTerrain2 (JSONObject data) {
        Debug.Log("loadTerrain");
        JSONObject terrainArray = data.GetField("terrain");

        List<List<Vector2>> terrainParts = new List<List<Vector2>>();

        foreach (JSONObject terrainItem in terrainArray.list) {
            List<Vector2> terrainPart = new List<Vector2>();
            foreach (JSONObject pos in terrainItem.list) {
                Vector2 terrainPos = new Vector2(pos.GetField("x").n, pos.GetField("y").n);
                terrainPart.Add(terrainPos);
            }

            List<Vector2> terrainTriangulated = PolyUtils.Triangulate(terrainPart);
            Debug.Log("terrain triangulated length: "+terrainTriangulated.Count);

            terrainParts.Add(terrainTriangulated);
        }


        Debug.Log("num of terrain parts: "+terrainParts.Count);
        foreach (List<Vector2> terrainPartVertices in terrainParts) {
            GameObject go = (GameObject)Object.Instantiate (terrainPrefab);
            MeshFilter meshFilter = go.GetComponent<MeshFilter>();
            Mesh terrainPartMesh = meshFilter.mesh;
            terrainPartMesh.Clear();


            Vector3[] vertices = new Vector3[terrainPartVertices.Count];
            int idx=0;

            foreach (Vector2 position in terrainPartVertices) {
                Vector3 pWorld = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
                vertices[idx] = new Vector3(pWorld.x, pWorld.y, 0);
                Debug.Log("vertices["+idx+"] = "+vertices[idx].x+","+vertices[idx].y);
                idx++;
            }
            terrainPartMesh.vertices = vertices;
            Debug.Log("num of vertices: "+terrainPartVertices.Count);
            int numberOfTris = terrainPartVertices.Count/3;
            Debug.Log("num of tris: "+numberOfTris);



            int[] indices = new int[vertices.Length];

            idx=0;
            for (;idx<vertices.Length;idx++) {
                indices[idx]=idx;
                Debug.Log("indices["+idx+"] = "+idx);
            }
            terrainPartMesh.triangles = indices;


            Debug.Log("after creating terrain part mesh");
        }
    }

    /// <summary>
    /// Every checkpoint entry plus the final endPos becomes one marker, so a file with three
    /// checkpoints yields four objects, with the end marker created last.
    /// </summary>
    void loadCheckpoints (JSONObject data) {
        Debug.Log("loadCheckpoints");
        List<Vector2> checkpointPositions = new List<Vector2>();

        JSONObject checkpointsArray = data.GetField("checkpoints");
        foreach (JSONObject checkpointData in checkpointsArray.list) {

            Vector2 checkpointPos = new Vector2(checkpointData.GetField("x").n, checkpointData.GetField("y").n);

            checkpointPositions.Add(checkpointPos);
        }

        JSONObject endPos = data.GetField("endPos");
        checkpointPositions.Add(new Vector2(endPos.GetField("x").n, endPos.GetField("y").n));

        foreach (Vector2 position in checkpointPositions) {
            GameObject checkpointObj = (GameObject)Instantiate(checkpointPrefab);
            Vector3 p = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0));
            checkpointObj.transform.position = new Vector3(p.x, p.y, 0);
            checkpointObj.transform.parent = checkpointsParent.transform;
            // Names come from the raw pixel coordinates, for example checkpoint_120_300, so two
            // markers at the same point share a name.
            checkpointObj.name = "checkpoint_"+position.x+"_"+position.y;
        }
    }
}
