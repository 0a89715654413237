/*
 * Builds a flat grid mesh in the local XY plane at Awake, either on this object or on a new child.
 * It can add a BoxCollider and assigns either the given material or a Transparent/Diffuse material
 * made from a texture loaded from Resources by fileName. Vertices are laid out row by row, and
 * every grid cell becomes two triangles indexed into that layout.
 */
using UnityEngine;
//only one mat
public class TexturePlane : MonoBehaviour
{
    public bool addCollider;
    public bool createAtOrigin;
 
    public int widthSegments = 1;
    public int lengthSegments = 1;
 
    public float width = 1.0f;
    public float length = 1.0f;
   
    
    public string fileName;
    public Material mat;
 
    public bool createNewGameObject;
	
	public Vector3 offset;
	
	private GameObject plane;
	
	void Awake()
	{
	 		// Clamping keeps at least one segment per side and at most 255 vertices per side.
	 		// 255*255 gives 65025 vertices, which stays within the 16-bit index range of a default
	 		// Unity mesh.
	 		widthSegments = Mathf.Clamp(widthSegments, 1, 254);
	        lengthSegments = Mathf.Clamp(lengthSegments, 1, 254);
			
			if (createNewGameObject)
			{
				plane = new GameObject("Plane");
				plane.transform.parent = transform;
			}
			else
			{
				plane = gameObject;
			}
			
			MeshFilter meshFilter = (MeshFilter)plane.AddComponent(typeof(MeshFilter));
	        MeshRenderer renderer = (MeshRenderer)plane.AddComponent(typeof(MeshRenderer));
	       
	        Mesh mesh = new Mesh();
	        mesh.name = "Plane";
	       
	        // Calculate vertices and UVs
	        int hCount2 = widthSegments+1;
	        int vCount2 = lengthSegments+1;
	        int numTriangles = widthSegments * lengthSegments * 6;
	        // For example, 2 by 3 segments give a 3-by-4 vertex grid: 12 vertices and 36 triangle
	        // indices.
	        int numVertices = hCount2 * vCount2;
	       
	        Vector3[] vertices = new Vector3[numVertices];
	        Vector2[] uv = new Vector2[numVertices];
	        int[] triangles = new int[numTriangles];
	       
	        int index = 0;
	        float uvFactorX = 1.0f/widthSegments;
	        float uvFactorY = 1.0f/lengthSegments;
			
	        float scaleX = width/widthSegments;
	        float scaleY = length/lengthSegments;
	        for (float y = 0.0f; y < vCount2; y++)
	        {
	            for (float x = 0.0f; x < hCount2; x++)
	            {
	                // Subtracting 0.5 shifts the grid by half a segment. A single-segment plane
	                // spans -width/2 to width/2, while more segments extend further on the
	                // positive side.
	                vertices[index] = new Vector3((x-0.5f)*scaleX, (y-0.5f)*scaleY, 0.0f);
	                // UVs run from 0 to 1 across the whole grid whatever the segment count, so the
	                // texture stretches once over the plane.
	                uv[index++] = new Vector2(x*uvFactorX, y*uvFactorY);
	            }
	        }
	       
	        index = 0;
	        for (int y = 0; y < lengthSegments; y++)
	        {
	            for (int x = 0; x < widthSegments; x++)
	            {
	                // Row y starts at index y*hCount2. With hCount2 of 3, cell (0,0) becomes
	                // triangles (0,3,1) and (3,4,1).
	                triangles[index]   = (y     * hCount2) + x;
	                triangles[index+1] = ((y+1) * hCount2) + x;
	                triangles[index+2] = (y     * hCount2) + x + 1;
	               
	                triangles[index+3] = ((y+1) * hCount2) + x;
	                triangles[index+4] = ((y+1) * hCount2) + x + 1;
	                triangles[index+5] = (y     * hCount2) + x + 1;
	                index += 6;
	            }
	        }
	        
	        mesh.vertices = vertices;
	        mesh.uv = uv;
	        mesh.triangles = triangles;
	        // Normals come from the triangle winding, so the lit face depends on the index order
	        // above.
	        mesh.RecalculateNormals();
	        
	        meshFilter.mesh = mesh;
	        mesh.RecalculateBounds();
			
			if (addCollider)
			{
		        // The collider is added after the mesh is assigned, so it sizes itself to the mesh
		        // bounds.
		        plane.AddComponent(typeof(BoxCollider));
			}
			
			if (mat == null)
			{
				// If no texture is found at fileName, the cast yields null and the material has no
				// main texture.
				Texture2D tex = Resources.Load(fileName) as Texture2D;
				mat = new Material(Shader.Find("Transparent/Diffuse"));
				mat.SetColor("_Color", Color.white);
				mat.SetTexture("_MainTex", tex);
			}
			
			renderer.material = mat;
			if (createNewGameObject)
			{
				// offset is applied only to a newly created child, as its local position.
				plane.transform.localPosition = offset;
			}
	}
}
